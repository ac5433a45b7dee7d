/*
 * Holds one station copy laid out around a center point. SetData picks the table row, sizes a
 * square cell grid from the attack range and classifies the fortress relative to the local player.
 * CreateCopy then turns the pending build infos into CopyBuildShow children, converting server
 * cell indexes to client ones, and marks the copy built one frame later. From then on FixedUpdate
 * closes the copy when the main role moves more than 10 units beyond the attack range; LeaveCopy
 * and OnLeaveCopy play hide effects, clear the builds and destroy the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StationCopyRole : PMonoBase
{
    public int mCopyRoleID;
    public StationData mCopyRoleData;
    public Table.Fortress mCopyRoleTbData;
    private Table.FortressMiracle mMiracleTbData;
    public StationAVData mCopyRoleAVData;
    public EStationCopyType mCopyRoleType;
    public EStationCopyState mCopyRoleState;
    public GameObject mBuildRoot;
    public GameObject mBuildObjRoot;
    public List<CopyBuildShow> mCopyBuildList;
    public List<stStationBuildInfo> mCopyBuildInfoList;

    /// <summary>
    /// Diagonal length of one cell, about 7.07 for the default cell size of 5.
    /// </summary>
    public float mMapCellRadius;

    public float mMapCellSize = 5f;
    public int mMapSizeX = 21;
    public int mMapSizeY = 21;
    /// <summary>
    /// Defaults match a 21 by 21 grid; SetMapIndex recomputes size and center from the table.
    /// </summary>
    public Vector2 mCenterIndex = new Vector2(11f, 11f);

    public Vector2 mCopyRoleCreateIndex;
    public Vector3 mPosOffset;
    public Vector3 mCenterPos = Vector3.zero;

    private Vector2 mTempV2;
    public bool mIsCopyBuildDone = false;
    public bool mIsCopyClosing = false;

    protected override void AwakeCallback()
    {
        mCopyBuildList = new List<CopyBuildShow>();
        mCopyBuildInfoList = new List<stStationBuildInfo>();
        mMapCellRadius = mMapCellSize * Mathf.Sqrt(2);
        mBuildRoot = new GameObject();
        mBuildRoot.name = "BuildRoot";
        mBuildRoot.transform.SetParent(transform, false);
        mBuildRoot.transform.localPosition = Vector3.zero;

        mBuildObjRoot = new GameObject();
        mBuildObjRoot.name = "BuildObjRoot";
        mBuildObjRoot.transform.SetParent(transform, false);
        mBuildObjRoot.transform.localPosition = Vector3.zero;

        mIsCopyBuildDone = false;
        mIsCopyClosing = false;
    }

    private void FixedUpdate()
    {
        // Nothing is checked until CreateCopyElements finishes, and nothing once LeaveCopy has
        // started closing.
        if (!mIsCopyBuildDone)
        {
            return;
        }

        if (mIsCopyClosing)
        {
            return;
        }

        mPosOffset = transform.position - PCompSingleTon<MainRole>.GetIns.transform.position;
        // Distance beyond the attack range: with AttackRange 50 and the main role 61 units away
        // the value is 11, more than 10, so the copy is left.
        float PosOffset = mPosOffset.magnitude - mCopyRoleTbData.AttackRange;
        if (PosOffset > 10f)
        {
            LeaveCopy();
        }
    }

    public void SetData(StationData fortressdata)
    {
        mCopyRoleData = fortressdata;
        mCopyRoleID = (int)fortressdata.id;
        gameObject.name = "CopyRole" + fortressdata.id;
        mCenterPos = transform.position;
        // The center is pinned to height 1; cell positions take their height from the caller
        // instead.
        mCenterPos.y = 1f;
        // Ids below 100000 come from the miracle table and are turned into a fortress row; other
        // ids use fortress row 1 at the station's level.
        if (fortressdata.id < 100000)
        {
            mMiracleTbData = Table.FortressMiracleManager.Instance.GetItem((int)fortressdata.id);
            mCopyRoleTbData = Table.FortressMiracleManager.Instance.MakeTempFortressTbInfo(mMiracleTbData);
        }
        else
        {
            mCopyRoleTbData = Table.FortressManager.Instance.GetItem(1, (int)fortressdata.level);
        }

        SetMapIndex();
        SetCopyType();
    }


    private void SetMapIndex()
    {
        // Integer arithmetic: AttackRange 50 with cells of 5 gives 50/5*2+1 = 21 cells per side
        // and a center index of 21/2+1 = 11.
        mMapSizeX = mCopyRoleTbData.AttackRange / (int)mMapCellSize * 2 + 1;
        mMapSizeY = mMapSizeX;
        mCenterIndex = new Vector2(mMapSizeX / 2 + 1, mMapSizeY / 2 + 1);
    }

    private void SetCopyType()
    {
        // Order matters: a fortress the local player controls is SelfFortress before any camp
        // check, and a grey camp is always an enemy.
        if (mCopyRoleData.camp == ECampType.CampNone)
        {
            mCopyRoleType = EStationCopyType.NoneFortress;
        }
        else
        {
            if (mCopyRoleData.controller == PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.playerId)
            {
                mCopyRoleType = EStationCopyType.SelfFortress;
            }
            else if (mCopyRoleData.camp == ECampType.CampGrey)
            {
                mCopyRoleType = EStationCopyType.EnemyFortress;
            }
            else if (mCopyRoleData.camp == PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp)
            {
                mCopyRoleType = EStationCopyType.CampFortress;
            }
            else
            {
                mCopyRoleType = EStationCopyType.EnemyFortress;
            }
        }
    }

    public void CreateCopy()
    {
        OnCreateCopy();
    }

    private void OnCreateCopy()
    {
        StartCoroutine(CreateCopyElements());
    }

    IEnumerator CreateCopyElements()
    {

        CreateBuilds();

        yield return new WaitForEndOfFrame();

        mIsCopyBuildDone = true;
    }


    public void CreateBuilds()
    {
        for (int i = 0; i < mCopyBuildInfoList.Count; i++)
        {
            GameObject tempobj = new GameObject();
            tempobj.name = "CopyBuild";
            tempobj.transform.SetParent(mBuildRoot.transform, false);
            CopyBuildShow tempcs = tempobj.AddComponent<CopyBuildShow>();
            stStationBuildInfo tempinfo = new stStationBuildInfo();
            tempinfo = mCopyBuildInfoList[i];
            // Server indexes are relative to the center, so each is shifted before the build
            // receives it.
            tempinfo.indexpos = ServerIndexToClient(tempinfo.indexpos);
            tempcs.mBuildInfo = tempinfo;
            tempcs.mCopyRole = this;
            mCopyBuildList.Add(tempcs);
        }
        // Clearing the pending list keeps a later CreateBuilds call from creating the same builds
        // twice.
        mCopyBuildInfoList.Clear();
    }

    public void ClearBuilds()
    {
        mCopyBuildInfoList.Clear();
        for (int i = 0; i < mCopyBuildList.Count; i++)
        {
            mCopyBuildList[i].DestorySelf();
        }
        mCopyBuildList.Clear();
    }

    public void LeaveCopy()
    {
        //清理所有数据，主要是Build。
        mIsCopyClosing = true;
        // Setting the closing flag first stops FixedUpdate from calling LeaveCopy again during the
        // 1-second delay.
        PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyRoleList.Remove(this);
        Invoke(OnLeaveCopy, 1f);
    }

    private void OnLeaveCopy()
    {
        for (int i = 0; i < mCopyBuildList.Count; i++)
        {
            // Hide effects are played at every build's position before the builds are destroyed.
            PCompSingleTon<StationCopyCtrl>.GetIns.PlayBuildHidePar(mCopyBuildList[i].transform.position);
        }
        StartCoroutine(ClearCopyElements());
    }

    private IEnumerator ClearCopyElements()
    {
        ClearBuilds();
        // The copy object is destroyed one frame after the builds are cleared.
        yield return new WaitForEndOfFrame();
        Destroy(gameObject);
    }

    public Vector3 GetPosByCellIndex(Vector2 index, float hight = 0)
    {
        // Cells are measured from mCenterIndex: with center (11,11) and cell size 5, index (13,11)
        // maps to center x plus 10 and center z, at the given height.
        index -= mCenterIndex;
        return new Vector3(index.x * mMapCellSize + mCenterPos.x, hight, index.y * mMapCellSize + mCenterPos.z);
    }

    public Vector3 GetCenterPos(Vector2 index, int size, float height)
    {
        // For a square footprint of size cells the midpoint of the first and last cell is
        // returned: index (11,11) with size 3 lands 5 units past the center on both x and z.
        if (size == 1)
        {
            return GetPosByCellIndex(index, height);
        }

        Vector3 startpos = GetPosByCellIndex(index, height);
        Vector3 endpos = GetPosByCellIndex(index + new Vector2(size - 1, size - 1), height);

        return (startpos + endpos) / 2f;
    }

    private Vector2 ServerIndexToClient(Vector2 val)
    {
        // Server index (0,0) becomes the center cell, (11,11) in the default grid.
        return val + mCenterIndex;
    }
}
