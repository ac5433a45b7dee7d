/*
 * Two data holders, each built on PCompSingleTon. DATA_SceneData keeps the scene's roles, copy
 * roles, lines and areas in lists. It looks them up by linear scans over string keys, and it
 * builds those keys so the order of the ids does not matter. DATA_StationCopyInfo keeps the state
 * of a fortress copy and a square grid centred on the fortress. It maps world positions to cell
 * indices and back, and tests cells against the circular AttackRange and against build occupancy
 * in mCopyBlockDic. InitData must run after mChoseStationTbData is set, because it sizes the grid
 * from that table, and conversions need mCenterPos from it.
 */
using UnityEngine;
using System.Collections.Generic;

public class DATA_SceneData: PCompSingleTon<DATA_SceneData>
{
    public List<SceneRole> mSceneObjList;
    //关键区域混淆信息数据集合
    public List<ARCopyRole> mARCopyObjList;

    //场景中的航线数据集合
    public List<ConnectLine> mLinesList;

    //场景中的联防数据集合 
    public List<ConnectArea> mAreasList;

    //是否是自己势力的联防区域 
    public bool misSelfArea;
    protected override void AwakeCallback()
    {
        // These lists start empty here, and every lookup below indexes them directly, so nothing
        // may query this object before AwakeCallback has run.
        mSceneObjList = new List<SceneRole>();
        mARCopyObjList = new List<ARCopyRole>();
        mLinesList = new List<ConnectLine>();
        mAreasList = new List<ConnectArea>();
    }

    /// <summary>
    /// Linear scan comparing mLineDate.strKey for string equality, returning at the first match;
    /// keys are expected in the form MakeLineKey produces.
    /// </summary>
    public bool IsHaveLine(string strkey) 
    {
        for (int i = 0; i < mLinesList.Count; i++) 
        {
            if (mLinesList[i].mLineDate.strKey == strkey)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Same scan, but it hands back the first matching line; tarLine is null whenever the result is
    /// false, so callers must test the return value first.
    /// </summary>
    public bool IsHaveLine(string strkey,out ConnectLine tarLine)
    {
        for (int i = 0; i < mLinesList.Count; i++)
        {
            if (mLinesList[i].mLineDate.strKey == strkey)
            {
                tarLine = mLinesList[i];
                return true;
            }
        }
        tarLine = null;
        return false;
    }

    /// <summary>
    /// Area lookup by mAreaInfo.strKey, keys normally built by MakeAreaKey.
    /// </summary>
    public bool IsHaveArea(string strkey)
    {
        for (int i = 0; i < mAreasList.Count; i++)
        {
            if (mAreasList[i].mAreaInfo.strKey == strkey)
            {
                return true;
            }
        }
        return false;
    }
    public bool IsHaveArea(string strkey, out ConnectArea tarArea)
    {
        for (int i = 0; i < mAreasList.Count; i++)
        {
            if (mAreasList[i].mAreaInfo.strKey == strkey)
            {
                tarArea = mAreasList[i];
                return true;
            }
        }
        tarArea = null;
        return false;
    }
    /// <summary>
    /// Targets scene roles whose id, detectionIndex and posIndex all match; each one found has
    /// RemoveRole called on it before it is taken out of mSceneObjList.
    /// </summary>
    public void RemoveNpcById(int id,int dindex,int posindex)
    {
        for (int i = 0; i < mSceneObjList.Count; i++)
        {
            if (mSceneObjList[i].mEntityInfo.id == id && mSceneObjList[i].mEntityInfo.detectionIndex == dindex && mSceneObjList[i].mEntityInfo.posIndex == posindex)
            {
                mSceneObjList[i].RemoveRole();
                mSceneObjList.RemoveAt(i);
            }
        }
    }
    
    /// <summary>
    /// Sorts three ids in descending order so that any permutation gives the same key. Example:
    /// (3,9,5) gives max 9, min 3, mid 17-9-3=5, so the key is "9_5_3". Duplicates also work:
    /// (4,4,1) gives "4_4_1".
    /// </summary>
    public string MakeAreaKey(int a,int b,int c)
    {
        int max = Mathf.Max(new int[] { a, b,c });
        int min = Mathf.Min(new int[] { a, b,c });
        int mid = a + b + c - max - min;
        return max + "_" + mid + "_" + min;
    }
    /// <summary>
    /// Larger id first, so (2,7) and (7,2) both give "7_2".
    /// </summary>
    public string MakeLineKey(int a, int b)
    {
        int max = Mathf.Max(a, b);
        int min = Mathf.Min(a, b);
        return max + "_" + min;
    }
    //场景中是否包含此类线Id的数据 
    public bool IsContainByID(int idValue)
    {
        // Only mAreasList is scanned. Wrapping both the key and the id in underscores matches
        // whole segments only: "_12_5_3_" contains "_5_" but not "_2_", so id 2 does not match the
        // 12.
        for (int i = 0; i < mAreasList.Count; i++)
        {
            if (("_" + mAreasList[i].mAreaInfo.strKey + "_").IndexOf("_" + idValue.ToString() + "_") > -1)
            {
                return true;
            }
        }
        return false;
    }
}


public class DATA_StationCopyInfo : PCompSingleTon<DATA_StationCopyInfo>
{
    /// <summary>
    /// Defaults for a 21×21 grid of 5-unit cells; SetMapIndex overwrites the sizes and mCenterIndex
    /// from the fortress's AttackRange.
    /// </summary>
    public float mMapCellSize = 5f;
    public int mMapSizeX = 21;
    public int mMapSizeY = 21;
    public int mCenterSize = 3;


    /// <summary>
    /// Matches the SetMapIndex formula for 21 cells: 21/2+1 = 11.
    /// </summary>
    public Vector2 mCenterIndex = new Vector2(11, 11);
    public Vector3 mCenterPos = Vector3.zero;

    public StationData mChoseStationData;
    public Table.Fortress mChoseStationTbData;
    public long mFortressBattleFlag;

    public StationAVData mStationCopyAVData;

    //要塞副本的类型 自己 、 敌人 、 中立 、 无 
    public EStationCopyType mCurCopyType;

    //要塞副本的状态 
    public EStationCopyState mCurCopyState;

    public List<PackItem> mRewardList;

    //要塞内部建筑物的集合 
    public List<CopyBuildBase> mCopyBuildList;

    public List<StationCopyRole> mStationCopyRoleList;

    //战斗中建筑物 玩家军机
    public List<BattleRoleBase> mCopyBattleRoleList;

    public List<stStationBuildInfo> mCopyBuildInfoList;

    public List<stCreateBuildInfo> mBagBuildInfoList;
    public List<stCreateBuildInfo> mBagBuildUseList;

    //要塞内部 空间块的数据与块集合
    public Dictionary<Vector2, CopyBlock> mCopyBlockDic;
    public UI_BuildItem mCurChoseUI;

    public stStationBuildInfo mTempBuildInfo;
    public CopyBuildBase mChosedCopyBuild;


    //放置建筑使用的自己要塞范围的所有空间块 
    public List<CopyBlock> mCopyBlockList;


    public bool mIsBattleWin = false;
    public bool mIsInBattle = false;
    public bool mIsPreUseBoom = false;
    public Table.Equip mCurMainWeaponTbInfo;
    public Table.Equip mUseBoomTbInfo;
    public Vector3 mUseBoomPos;

    public ECreateBuildState mCreateBuildState;
    //当前鼠标正在移动的建筑位置 网格坐标  
    public Vector2 mCurCreateIndex;

    //获取半径  
    public float mMapCellRadius;

    //进入要塞的开始时间时间 
    public float mStartTime;
    public string mStartTimeString = string.Empty;

    /// <summary>
    /// Scratch vector reused by GetCellIndexByPos; Vector2 is a struct, so the value returned is a
    /// copy.
    /// </summary>
    private Vector2 mTempV2;

    protected override void AwakeCallback()
    {
        mRewardList = new List<PackItem>();
        mCopyBuildList = new List<CopyBuildBase>();
        mCopyBuildInfoList = new List<stStationBuildInfo>();
        mBagBuildInfoList = new List<stCreateBuildInfo>();
        mBagBuildUseList = new List<stCreateBuildInfo>();
        mCopyBattleRoleList = new List<BattleRoleBase>();

        mCopyBlockDic = new Dictionary<Vector2, CopyBlock>();
        // Full diagonal of a cell (about 7.07 for size 5). It is larger than the centre-to-corner
        // distance, so CheckBlockAvailable can use it as a sure margin for accepting a cell.
        mMapCellRadius = mMapCellSize * Mathf.Sqrt(2f);
        mCopyBlockList = new List<CopyBlock>();
        mStationCopyRoleList = new List<StationCopyRole>();
    }

    /// <summary>
    /// True if any copy role carries this id, whether or not it is closing.
    /// </summary>
    public bool IsHaveCopyRole(int fortressid)
    {
        for (int i = 0; i < mStationCopyRoleList.Count; i++)
        {
            if (mStationCopyRoleList[i].mCopyRoleID == fortressid)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Only the first role with this id decides: if it is closing, the result is false even if a
    /// later entry with the same id is open.
    /// </summary>
    public bool IsHaveCopyRoleAlive(int fortressid)
    {
        for (int i = 0; i < mStationCopyRoleList.Count; i++)
        {
            if (mStationCopyRoleList[i].mCopyRoleID == fortressid)
            {
                if (!mStationCopyRoleList[i].mIsCopyClosing)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Calls LeaveCopy on the first matching role only; the role stays in mStationCopyRoleList.
    /// </summary>
    public void ClearCopyRole(int id)
    {
        for (int i = 0; i < mStationCopyRoleList.Count; i++)
        {
            if (mStationCopyRoleList[i].mCopyRoleID == id)
            {
                mStationCopyRoleList[i].LeaveCopy();
                break;
            }
        }
    }


    private void SetMapIndex()
    {
        // Integer arithmetic. With AttackRange 52 and cell size 5: 52/5=10, 10*2+1=21 cells, and
        // the centre index is 21/2+1=11.
        mMapSizeX = mChoseStationTbData.AttackRange / (int)mMapCellSize * 2+1;
        mMapSizeY = mMapSizeX;
        mCenterIndex = new Vector2(mMapSizeX / 2+1, mMapSizeY / 2+1);
    }

    public void SetCopyType()
    {
        // The order of the tests matters. Neutral wins first. A fortress controlled by the player
        // is SelfFortress whatever its camp. A Red camp is EnemyFortress even if the player is in
        // Red. Only after that is a shared camp treated as CampFortress.
        mCurCopyState = EStationCopyState.Normal;
        if (mChoseStationData.camp == StationData.ECamp.Neutral)
        {
            mCurCopyType = EStationCopyType.NoneFortress;
        }
        else if( mChoseStationData.controller == PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.playerId )
        {
            mCurCopyType = EStationCopyType.SelfFortress;
        }
        else if (mChoseStationData.camp == StationData.ECamp.Red)
        {
            mCurCopyType = EStationCopyType.EnemyFortress;
        }
        else if (mChoseStationData.camp == PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp)
        {
            mCurCopyType = EStationCopyType.CampFortress;
        }
        else
        {
            mCurCopyType = EStationCopyType.EnemyFortress;
        }
    }
    public void InitData()
    {
        mRewardList.Clear();
        // The grid is anchored on the fortress role currently entered, with the height fixed at 1.
        mCenterPos = PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressRole.transform.position;
        mCenterPos.y = 1;
        SetMapIndex();
    }
    public Vector3 GetPosByMouse(Vector3 mpos)
    {
        // Side effect: the cell under the cursor is stored in mCurCreateIndex.
        mCurCreateIndex = GetCellIndexByPos(mpos);
        return GetPosByCellIndex(mCurCreateIndex);
    }
    public Vector3 GetPosByMouse(Vector3 mpos,int size)
    {
        mCurCreateIndex = GetCellIndexByPos(mpos);
        if (size == 1)
        {
            return GetPosByCellIndex(mCurCreateIndex);
        }
        else
        {
            // Shifts back by size/2 so that the footprint is roughly centred on the cursor, and
            // mCurCreateIndex becomes the footprint's lowest corner. Example: size 3 at cell
            // (11,11) gives (10,10), covering 10..12, and GetCenterPos returns cell 11's position.
            mCurCreateIndex = mCurCreateIndex - new Vector2(size / 2, size / 2);
            return GetCenterPos(mCurCreateIndex, size, 0f);
        }
    }

    public Vector3 GetPosByCellIndex(Vector2 index,float hight = 0)
    {
        // World x/z = (index − mCenterIndex) × cell size + mCenterPos. Example: index (13,10),
        // centre (11,11), size 5, mCenterPos (100,1,200) gives (110, hight, 195).
        index -= mCenterIndex;
        return new Vector3(index.x * mMapCellSize + mCenterPos.x, hight, index.y * mMapCellSize + mCenterPos.z);
    }
    public Vector2 GetCellIndexByPos(Vector3 pos)
    {
        // The offset from the grid centre is taken on the x/z plane; the grid's y axis is world z.
        mTempV2 = new Vector2(pos.x - mCenterPos.x, pos.z - mCenterPos.z);
        if (mTempV2.x >= 0)
        {
            // Rounds to the nearest cell. Within half a cell of the centre the offset is 0;
            // otherwise half a cell is removed, the result truncated and one added. Example: x=12,
            // size 5 gives 9.5/5 → 1, +1 = 2, so cell 2 covers 7.5..12.5.
            mTempV2.x = mTempV2.x - mMapCellSize / 2f;
            if (mTempV2.x < 0)
            {
                mTempV2.x = 0;
            }
            else
            {                
                mTempV2.x = (int)(mTempV2.x / mMapCellSize) + 1;
            }
        }
        else
        {
            // Mirror of the case for positive x. Example: x=-3 gives -0.5, which is not above 0,
            // so the else branch runs: (int)(-0.1) = 0, then -1, giving cell -1.
            mTempV2.x = mTempV2.x + mMapCellSize / 2f;
            if (mTempV2.x > 0)
            {
                mTempV2.x = 0;
            }
            else
            {                
                mTempV2.x = (int)(mTempV2.x / mMapCellSize) - 1;
            }
        }
        if (mTempV2.y >= 0)
        {
            mTempV2.y = mTempV2.y - mMapCellSize / 2f;
            if (mTempV2.y < 0)
            {
                mTempV2.y = 0;
            }
            else
            {
                mTempV2.y = (int)(mTempV2.y / mMapCellSize) + 1;
            }
        }
        else
        {
            mTempV2.y = mTempV2.y + mMapCellSize / 2f;
            if (mTempV2.y > 0)
            {
                mTempV2.y = 0;
            }
            else 
            {
                mTempV2.y = (int)(mTempV2.y / mMapCellSize) - 1;
            }
        }
        // Turns the centre-relative cell into a grid index.
        return mTempV2 + mCenterIndex;
    }

    //判断某个格子是否可以使用
    public bool CheckBlockAvailable(Vector2 index)
    {
        index -= mCenterIndex;
        // Converts the index to a world-unit offset of the cell's centre from the fortress centre.
        index *= mMapCellSize;
        if (index.magnitude >= mChoseStationTbData.AttackRange)
        {
            return false;
        }
        else if (index.magnitude + mMapCellRadius <= mChoseStationTbData.AttackRange)
        {
            return true;
        }
        else if ((index + new Vector2(mMapCellSize / 2f, mMapCellSize / 2f)).magnitude >= mChoseStationTbData.AttackRange)
        {
            return false;
        }
        else if ((index + new Vector2(mMapCellSize / 2f, -mMapCellSize / 2f)).magnitude >= mChoseStationTbData.AttackRange)
        {
            return false;
        }
        else if ((index + new Vector2(-mMapCellSize / 2f, mMapCellSize / 2f)).magnitude >= mChoseStationTbData.AttackRange)
        {
            return false;
        }
        else if ((index + new Vector2(-mMapCellSize / 2f, -mMapCellSize / 2f)).magnitude >= mChoseStationTbData.AttackRange)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    //判断某个格子是否可以使用
    public bool CheckBlockAvailable(Vector2 index,int size)
    {
        if ( size == 1)
        {
            return CheckBlockAvailable(index);
        }
        else
        {
            // For size > 1, index is the lowest corner of a size×size square; the square fails at
            // the first unavailable cell.
            bool isAvailable = true;
            Vector2 mtempv;

            int ximax = (int)index.x + size;
            int yimax = (int)index.y + size;
            for (int i = (int)index.x; i < ximax; i++)
            {
                for (int j = (int)index.y; j < yimax; j++)
                {
                    mtempv = new Vector2(i, j);
                    isAvailable = CheckBlockAvailable(mtempv);
                    if (!isAvailable)
                    {
                        return false;
                    }
                }
            }
            return isAvailable;
        }
    }
    /// <summary>
    /// True means every cell of the footprint is free and available. A cell missing from
    /// mCopyBlockDic also gives false.
    /// </summary>
    public bool CheckIsConflict(Vector2 index, int size)
    {
        CopyBlock mtempblock;
        if (size == 1)
        {
            if( mCopyBlockDic.TryGetValue(index,out mtempblock) )
            {
                if( mtempblock.mIsHasBuild )
                {
                    return false;
                }
                if( !mtempblock.mIsAvailable )
                {
                    return false;
                }
                return true;
            }
            return false;
        }
        else
        {
            Vector2 mtempv;

            int ximax = (int)index.x + size;
            int yimax = (int)index.y + size;
            for (int i = (int)index.x; i < ximax; i++)
            {
                for (int j = (int)index.y; j < yimax; j++)
                {
                    mtempv = new Vector2(i, j);
                    if (mCopyBlockDic.TryGetValue(mtempv, out mtempblock))
                    {
                        if (mtempblock.mIsHasBuild)
                        {
                            return false;
                        }
                        if (!mtempblock.mIsAvailable)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
    public bool CheckIndexAvailable(Vector2 tempv)
    {
        // Bounds are inclusive of mMapSizeX and mMapSizeY, and negatives are rejected.
        if (tempv.x < 0 || tempv.y < 0 || tempv.x > mMapSizeX || tempv.y > mMapSizeY )
        {
            return false;
        }
        return true;
    }
    


    //要塞建造 
    public void SetBagBuildsInfo()
    {
        // Entries are appended without clearing mBagBuildInfoList first, so each call adds every
        // qualifying pack item again.
        Table.Item mtempTbItem = new Table.Item();
        for (int i = 0; i < PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList.Count; i++)
        {
           
            // Items with tbId above 1000000 are skipped before any item table lookup.
            if ((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i].tbId > 1000000)
            {
                continue;
            }
            mtempTbItem = Singleton<Table.ItemManager>.Instance.GetItem( (int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i].tbId );

            if (mtempTbItem.Kind == Table.ETableItemKind.Build)
            {
                if (mtempTbItem.ID == 7131)
                {
                    continue;
                }
                stCreateBuildInfo mtempinfo;
                mtempinfo = new stCreateBuildInfo();
                mtempinfo.tbInfo = Singleton<Table.BuildingManager>.Instance.GetItem(mtempTbItem.KindValue,mtempTbItem.Level);
                mtempinfo.count = (int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i].num;
                mtempinfo.modelname = mtempTbItem.Model;
                // BuildId picks the category: below 10 is Defend, 10–29 is Res, and 30 or more is
                // Support.
                if (mtempinfo.tbInfo.BuildId < 10)
                {
                    mtempinfo.type = ECreateBuildType.Defend;
                }
                else if (mtempinfo.tbInfo.BuildId < 30)
                {
                    mtempinfo.type = ECreateBuildType.Res;
                }
                else
                {
                    mtempinfo.type = ECreateBuildType.Support;
                }
                mBagBuildInfoList.Add(mtempinfo);
            }
        }
    }

    //返回时钟  
    public string GetClockStr()
    {
        mStartTimeString = string.Empty;
        float mtemps = 0f;
        // A start time of 0 is treated as "not started" and shows the full countdown of
        // mCopyBaseCD minutes. Example: CD 5, started at 100, now 230 gives 300+100−230 = 170 s,
        // shown as "02:50".
        if( mStartTime == 0)
        {
            mtemps = PGlobalSetting.GetIns.mCopyBaseCD * 60;
        }
        else
        {
            mtemps = PGlobalSetting.GetIns.mCopyBaseCD * 60 + mStartTime - Time.time;
        }

        // The cast to int comes before the division, so fractional seconds are dropped.
        int mtempmm = (int)mtemps / 60;
        int mtempss = (int)mtemps % 60;

        // Zero or negative parts are printed as "00", and single digits get a leading zero.
        if(mtempmm <= 0)
        {
            mStartTimeString += "00:";
        }
        else if( mtempmm < 10 )
        {
            mStartTimeString += "0" + mtempmm.ToString() + ":";
        }
        else
        {
            mStartTimeString += mtempmm.ToString() + ":";
        }

        if (mtempss <= 0)
        {
            mStartTimeString += "00";
        }
        else if (mtempss < 10)
        {
            mStartTimeString += "0" + mtempss.ToString();
        }
        else
        {
            mStartTimeString += mtempss.ToString();
        }

        return mStartTimeString;
    }

    public void AddBuildReward(int id ,int num)
    {
        bool mhave = false;
        for (int i = 0; i < mRewardList.Count; i++)
        {
            if (mRewardList[i].tbId == id)
            {
                PackItem mtempItem = mRewardList[i];
                mtempItem.num = mtempItem.num + num;
                mhave = true;
                break;
            }
        }
        // A new PackItem is appended only when no existing entry has this tbId.
        if (!mhave)
        {
            PackItem mPackItem = new PackItem();
            mPackItem.tbId = id;
            mPackItem.num = num;
            mRewardList.Add(mPackItem);
        }
    }

    /// <summary>
    /// Marks every cell of the footprint, starting at the lowest corner, as built. Cells missing
    /// from mCopyBlockDic are skipped silently here, whereas CheckIsConflict rejects them.
    /// </summary>
    public void SetBlockHasBuild(Vector2 index, int size)
    {
        CopyBlock mtempblock;
        if( size == 1 )
        {
            if (mCopyBlockDic.TryGetValue(index,out mtempblock))
            {
                mtempblock.SetBuild();
            }
        }
        else
        {
            Vector2 mtempv;
            int ximax = (int)index.x + size;
            int yimax = (int)index.y + size;
            for (int i = (int)index.x; i < ximax; i++)
            {
                for (int j =(int)index.y;j < yimax ; j++)
                {
                    mtempv = new Vector2(i,j);
                    if (mCopyBlockDic.TryGetValue(mtempv,out mtempblock))
                    {
                        mtempblock.SetBuild();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Mirror of SetBlockHasBuild, freeing the same square footprint.
    /// </summary>
    public void SetBlockNoBuild(Vector2 index, int size)
    {
        CopyBlock mtempblock;
        if (size == 1)
        {
            if (mCopyBlockDic.TryGetValue(index, out mtempblock))
            {
                mtempblock.SetNoBuild();
            }
        }
        else
        {
            Vector2 mtempv;
            int ximax = (int)index.x + size;
            int yimax = (int)index.y + size;
            for (int i = (int)index.x; i < ximax; i++)
            {
                for (int j = (int)index.y; j < yimax; j++)
                {
                    mtempv = new Vector2( i, j );
                    if (mCopyBlockDic.TryGetValue(mtempv, out mtempblock))
                    {
                        mtempblock.SetNoBuild();
                    }
                }
            }
        }
    }

    //返回指定地址和建筑物大小的中心坐标  
    public Vector3 GetCenterPos(Vector2 index, int size,float height)
    {
        if (size == 1)
        {
            return GetPosByCellIndex(index,height);
        }
        // The centre is the midpoint of the first and last cells of the footprint. Example: size 2
        // at (10,10) averages cells (10,10) and (11,11), landing on their shared corner.
        Vector3 mpos = GetPosByCellIndex(index, height);
        Vector3 mmpos = GetPosByCellIndex(index + new Vector2(size - 1,size - 1), height);
        return (mpos + mmpos) / 2f;
    }

    //转换坐标到服务器 
    public Vector2 ClientIndexToServer(Vector2 val)
    {
        // Server indices are relative to the grid centre: client (11,11) is server (0,0), and
        // ServerIndexToClient adds the centre back.
        return val - mCenterIndex;
    }
    public Vector2 ServerIndexToClient(Vector2 val)
    {
        return val + mCenterIndex;
    }
}
