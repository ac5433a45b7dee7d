/*
 * Holds the shared state behind the terminal and bag screens and builds their item lists from the
 * player's pack in DATA_PlayerInfo. AwakeCallback creates the collections, and InitBagKindDic
 * fills in six bag kinds and six empty slots. ClassifyPackBag later fills and sorts those slots by
 * item kind, and GetNumByType totals them. GetItemsForChose filters pack items with a tbId above
 * 1000000 by the chosen terminal type, first taking a snapshot of the equipped keys that its two
 * helpers read. CheckCanLevelUp checks the level, experience and three item costs, and leaves the
 * held counts and per-cost flags in fields for the screens.
 */
using UnityEngine;
using System.Collections.Generic;
using Table;

public class DATA_TerminalInfo : PCompSingleTon<DATA_TerminalInfo>
{
    public ETerminalWindowType mCurTerminalPanel;                                   // 当前显示界面
    public EStrengthenWindowTpye mCurStrengthenPanel = EStrengthenWindowTpye.TerminalEquipWindow;

    public ETermianlItemType mChosedTermianlItemType = ETermianlItemType.AllTermianlItem;
    public int mCurChoseBox;                                                                // 穿脱后当前主武器所在格子

    #region 属性界面
    public int mBoxUnlockNum;                                           // 解锁格子数
    public bool mBox1Unlock;
    public bool mBox2Unlock;
    public bool mBox3Unlock;
    public bool mBox4Unlock;
    public bool mBox5Unlock;
    #endregion

    #region 选择装备界面
    public List<PackItem> mEquipItemDataList;               // （选择装备界面）可装备的穿戴戒指的装备列表
    public List<List<PackItem>> mBagClassifyList;           // 背包装备分类列表 0绑定道具 1消耗品 2建筑 3钥匙 4其他 5终端
    public Dictionary<EItemBagKind, string> mBagKindDic;    // 背包分类类型、默认字典
    public List<EItemBagKind> mBagKindList;                 // 背包分类类型 有序
    /// <summary>
    /// Snapshot of the keys of DATA_PlayerInfo.mTEquipedDic. GetItemsForChose rebuilds it on each
    /// call, and the helper loops index it up to the dictionary's live count, so the helpers must
    /// run only after that rebuild.
    /// </summary>
    List<int> mTEquipedDicKeyList = new List<int>();        // 终端内已装备物品的dickey   int为tbd  为物品的tId
    #endregion

    #region 选择改装装备界面
    public UI_EquipChoseItem mChosedEquipItem;              // 点击选择的当前装备
    public EItemBagKind mChosedBagKind;                     // 当前选择的分类
    #endregion

    #region 选择终端界面
    public Equip mMyMainWeaponTbInfo;
    public bool mIsTerminalCanUp;
    public bool mIsNeed0;
    public bool mIsNeed1;
    public bool mIsNeed2;
    public int mHaveNum0;
    public int mHaveNum1;
    public int mHaveNum2;
    #endregion

    #region 选择改装终端界面
    public int mChooseTEquipUniqID;
    #endregion

    /// <summary>
    /// The dictionary must be new here because Dictionary.Add throws on a key that is already
    /// present, and InitBagKindDic adds every kind with Add.
    /// </summary>
    protected override void AwakeCallback ()
    {
        mEquipItemDataList = new List<PackItem>();
        mChosedEquipItem = null;
        mBagClassifyList = new List<List<PackItem>>();
        mBagKindDic = new Dictionary<EItemBagKind, string>();
        mBagKindList = new List<EItemBagKind>();

        InitBagKindDic();

        mChosedTermianlItemType = ETermianlItemType.AllTermianlItem;

    }

    void InitBagKindDic()
    {
        // The display names come from string table entries 317 to 322, one per kind, and only the
        // text is stored.
        mBagKindDic.Add(EItemBagKind.ALL, Singleton<StrDicManager>.Instance.GetItem(317).Str);    // 全部
        mBagKindDic.Add(EItemBagKind.Consume, Singleton<StrDicManager>.Instance.GetItem(318).Str);    // 消耗品
        mBagKindDic.Add(EItemBagKind.Build, Singleton<StrDicManager>.Instance.GetItem(319).Str);    // 建筑
        mBagKindDic.Add(EItemBagKind.Equip, Singleton<StrDicManager>.Instance.GetItem(320).Str);    // 装备
        mBagKindDic.Add(EItemBagKind.Key, Singleton<StrDicManager>.Instance.GetItem(321).Str);    // 钥匙
        mBagKindDic.Add(EItemBagKind.Other, Singleton<StrDicManager>.Instance.GetItem(322).Str);    // 其他

        // The kinds are produced by casting 0 to 5, so mBagKindList follows the enum's numeric
        // order rather than the insertion order of the dictionary above.
        for (int i = 0; i < 6; i++)
        {
            EItemBagKind kind = (EItemBagKind)i;
            mBagKindList.Add(kind);
        }

        // Six empty slots are created so that ClassifyPackBag can index slots 0 to 5 directly.
        for (int i = 0; i < 6; i++)
        {
            List<PackItem> itemList = new List<PackItem>();
            mBagClassifyList.Add(itemList);
        }
    }

    /// <summary>
    /// 获取终端列表  isTChange-装备改造界面三方传参
    /// </summary>
    public void GetItemsForChose(bool isTChange = false)
    {
        // Copying the keys into a list lets isAddEquipItemDataList and isTEquiped read them by
        // index.
        mTEquipedDicKeyList = new List<int>(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTEquipedDic.Keys);
        // The list is rebuilt from scratch on each call, so an item dropped by a new filter does
        // not linger.
        mEquipItemDataList.Clear();
        for (int i = 0; i < PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList.Count; i++)
        {
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i].type == EBagType.PackItemItem) //道具类型
            {
                if (mChosedTermianlItemType == ETermianlItemType.AllTermianlItem) // 全部
                {
                    // In every branch, only item-type entries whose tbId exceeds 1000000 are
                    // candidates; for example, a tbId of 1000001 passes and 999999 is skipped.
                    if ((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i].tbId > 1000000) // 始发枪筛选
                    {
                        mEquipItemDataList.Add(PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i]);
                    }
                }
                else if ((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i].tbId > 1000000) // 筛选后 始发枪筛选
                {
                    if (mChosedTermianlItemType == ETermianlItemType.CopyMainWeapon) // 副本主怪重武器
                    {
                        // Each filtered branch looks up the equipment table row by tbId and keeps
                        // the item only when that row's Type matches the chosen filter.
                        if (EquipManager.Instance.GetItem((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i].tbId).Type == ETableEquipKind.CopyMainWeapon)
                        {
                            mEquipItemDataList.Add(PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i]);
                        }
                    }
                    else if (mChosedTermianlItemType == ETermianlItemType.CopyBomn) // 副本工蜂炸弹塔另配终端
                    {
                        if (EquipManager.Instance.GetItem((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i].tbId).Type == ETableEquipKind.CopyBomn)
                        {
                            mEquipItemDataList.Add(PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i]);
                        }
                    }
                    else if (mChosedTermianlItemType == ETermianlItemType.CopyCure) // 副本治疗塔另配终端
                    {
                        if (EquipManager.Instance.GetItem((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i].tbId).Type == ETableEquipKind.CopyCure)
                        {
                            mEquipItemDataList.Add(PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i]);
                        }
                    }
                    else if (mChosedTermianlItemType == ETermianlItemType.ARRemoteMain) // 远程主武器
                    {
                        if (EquipManager.Instance.GetItem((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i].tbId).Type == ETableEquipKind.ARRemoteMain)
                        {
                            mEquipItemDataList.Add(PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i]);
                        }
                    }
                    else if (mChosedTermianlItemType == ETermianlItemType.ARRemoteSecondary) // 远程次武器
                    {
                        if (EquipManager.Instance.GetItem((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i].tbId).Type == ETableEquipKind.ARRemoteSecondary)
                        {
                            mEquipItemDataList.Add(PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i]);
                        }
                    }
                    else if (mChosedTermianlItemType == ETermianlItemType.ARCloseWeapon) // 近战
                    {
                        if (EquipManager.Instance.GetItem((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i].tbId).Type == ETableEquipKind.ARCloseWeapon)
                        {
                            mEquipItemDataList.Add(PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i]);
                        }
                    }
                    else if (mChosedTermianlItemType == ETermianlItemType.ARSpecialWeapon) // 特殊武器
                    {
                        if (EquipManager.Instance.GetItem((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i].tbId).Type == ETableEquipKind.ARSpecialWeapon)
                        {
                            mEquipItemDataList.Add(PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i]);
                        }
                    }
                    else if (mChosedTermianlItemType == ETermianlItemType.ARSpecialMissile) // 特殊弹药
                    {
                        if (EquipManager.Instance.GetItem((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i].tbId).Type == ETableEquipKind.ARSpecialMissile)
                        {
                            mEquipItemDataList.Add(PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i]);
                        }
                    }
                    else if (mChosedTermianlItemType == ETermianlItemType.ARCure) // 治疗
                    {
                        if (EquipManager.Instance.GetItem((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i].tbId).Type == ETableEquipKind.ARCure)
                        {
                            mEquipItemDataList.Add(PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i]);
                        }
                    }
                    else if (mChosedTermianlItemType == ETermianlItemType.ARBuff) // Buff
                    {
                        if (EquipManager.Instance.GetItem((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i].tbId).Type == ETableEquipKind.ARBuff)
                        {
                            mEquipItemDataList.Add(PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i]);
                        }
                    }
                    else if (mChosedTermianlItemType == ETermianlItemType.TermianBuff) // 终端强化
                    {
                        if (EquipManager.Instance.GetItem((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i].tbId).Type == ETableEquipKind.TermianBuff)
                        {
                            // On the modification screen, an item whose tbId is among the equipped
                            // keys is never added. Any other item must still pass the UniqueID
                            // check, in which the currently chosen mChooseTEquipUniqID is let
                            // through.
                            if (isTChange)  // 装备改造界面
                            {
                                if (isTEquiped(i))
                                {
                                    if (isAddEquipItemDataList(i, true)) // 已装备是否可以添加
                                    {
                                        mEquipItemDataList.Add(PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i]);
                                    }
                                }
                                else
                                {
                                    // 未装备无论怎样都可以添加 只需把已装备放进来就可以
                                }
                            }
                            else
                            {
                                // Outside the modification screen, an item is kept only if no
                                // equipped entry shares its UniqueID.
                                if (isAddEquipItemDataList(i))
                                {
                                    mEquipItemDataList.Add(PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i]);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 是否可选择装配
    /// </summary>
    bool isAddEquipItemDataList(int index, bool isChange = false)
    {
        // Returns false when any equipped key maps to a table row with the same UniqueID as this
        // item's row, and true otherwise. With isChange set, an item whose UniqueID equals
        // mChooseTEquipUniqID returns true before that comparison is made. This check sits inside
        // the loop, but with no equipped entries the method returns true anyway.
        int key = (int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[index].tbId;
        for (int i = 0; i < PCompSingleTon<DATA_PlayerInfo>.GetIns.mTEquipedDic.Count; i++)
        {
            if (isChange && mChooseTEquipUniqID == EquipManager.Instance.GetItem(key).UniqueID)
            {
                return true;
            }

            if (EquipManager.Instance.GetItem(mTEquipedDicKeyList[i]).UniqueID == EquipManager.Instance.GetItem(key).UniqueID) // 通过uniqId进行判断
            {
                return false;
            }
        }
        return true;
    }

    bool isTEquiped(int index)
    {
        // Returns false as soon as the item's tbId equals one of the snapshotted equipped keys,
        // and true when none match.
        int key = (int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[index].tbId;
        for (int i = 0; i < PCompSingleTon<DATA_PlayerInfo>.GetIns.mTEquipedDic.Count; i++)
        {
            if (mTEquipedDicKeyList[i] == key)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// 背包的各项分类
    /// </summary>
    public void ClassifyPackBag()
    {
        // Slot 0 is assigned below as a reference to the player's own pack list, which is why
        // ClearClassifyList starts at 1: clearing slot 0 would empty the player's pack.
        ClearClassifyList();
        // 全部
        mBagClassifyList[0] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList;
        for (int i = 0; i < PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList.Count; i++)
        {
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i].type == EBagType.PackItemItem) //道具类型
            {
                // The tbId test runs before the item table lookup, so terminal items go to slot 5
                // and are never looked up in ItemManager. Item-type entries of other bag kinds,
                // such as Equip, appear only in slot 0.
                if ((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i].tbId > 1000000) // 始发枪 终端单独分类
                {
                    mBagClassifyList[5].Add(PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i]);  // 终端
                }
                else if (ItemManager.Instance.GetItem((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i].tbId).BagKind == EItemBagKind.Build)    // 建筑
                {
                    mBagClassifyList[2].Add(PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i]);
                }
                else if (ItemManager.Instance.GetItem((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i].tbId).BagKind == EItemBagKind.Consume)    // 消耗品
                {
                    mBagClassifyList[1].Add(PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i]);
                }
                else if (ItemManager.Instance.GetItem((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i].tbId).BagKind == EItemBagKind.Other)    // 其他
                {
                    mBagClassifyList[4].Add(PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i]);
                }
            }
            else if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i].type == EBagType.PackItemKey) //钥匙
            {
                // Key entries go straight to slot 3 without a table lookup, while entries of any
                // other bag type remain only in slot 0.
                mBagClassifyList[3].Add(PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i]);        // 钥匙
            }
        }
        //按建筑种类排序
        mBagClassifyList[2].Sort(BuildListSort);
        // 钥匙 距离排序
        KeyListSort();
    }
    /// <summary>
    /// 清除原有分类
    /// </summary>
    void ClearClassifyList()
    {
        for (int i = 1; i < mBagClassifyList.Count; i++)
        {
            mBagClassifyList[i].Clear();
        }
    }

    /// <summary>
    /// 获取背包某一项数量
    /// </summary>
    public int GetNumByType(EItemBagKind kind)
    {
        int sum = 0;
        // Indexes the slots by the kind's numeric value, so the total is right only where that
        // value matches the slot ClassifyPackBag fills. It sums stack sizes rather than entries,
        // so stacks of 3 and 4 give 7, not 2.
        for (int i = 0; i < mBagClassifyList[(int)kind].Count; i++)
        {
            sum += (int)mBagClassifyList[(int)kind][i].num;
        }
        return sum;
    }
    /// <summary>
    /// 检测终端是否可升级
    /// </summary>
    public bool CheckCanLevelUp()
    {
        // When all three costs are 0 or less, only the level cap and experience decide the result,
        // and the count and flag fields keep their previous values.
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.CostNo0 <= 0 &&  // 需求全为0
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.CostNo1 <= 0 &&
             PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.CostNo2 <= 0)
        {
            // A level at or above the global maximum blocks the upgrade whatever the experience.
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level >= PGlobalSetting.GetIns.mTerminalMaxLevel)   // 终端已经最高级
            {
                return false;
            }

            // Experience must reach the current table row's Exp; for example, 80 against 100
            // returns false.
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.currentExperience < PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.Exp)    // 经验不够升级
            {
                return false;
            }

            return true;
        }
        else
        {
            // The held counts and flags are computed before the level and experience checks, so
            // the screen has them even when those checks fail.
            mIsNeed0 = false;
            mIsNeed1 = false;
            mIsNeed2 = false;
            mHaveNum0 = PCompSingleTon<DATA_PlayerInfo>.GetIns.GetPackItemNumByTid(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.CostID0, 0);
            // Each flag is set when the held count covers its cost. With a CostNo0 of 5, holding 3
            // leaves mIsNeed0 false, and the method then returns false.
            if (mHaveNum0 >= PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.CostNo0)
            {
                mIsNeed0 = true;
            }
            mHaveNum1 = PCompSingleTon<DATA_PlayerInfo>.GetIns.GetPackItemNumByTid(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.CostID1, 0);
            if (mHaveNum1 >= PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.CostNo1)
            {
                mIsNeed1 = true;
            }
            mHaveNum2 = PCompSingleTon<DATA_PlayerInfo>.GetIns.GetPackItemNumByTid(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.CostID2, 0);
            if (mHaveNum2 >= PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.CostNo2)
            {
                mIsNeed2 = true;
            }

            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level >= PGlobalSetting.GetIns.mTerminalMaxLevel)   // 终端已经最高级
            {
                return false;
            }

            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.currentExperience < PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.Exp)    // 经验不够升级
            {
                return false;
            }

            // The upgrade passes only when all three costs are covered.
            if (mIsNeed0 && mIsNeed1 && mIsNeed2)
            {
                return true;
            }
            else
            {
                return false;
            }

        }
    }

    /// <summary>
    /// 建筑排序
    /// </summary>
    int BuildListSort(PackItem itemA, PackItem itemB)
    {
        // Items whose table KindValue is 50 sort ahead of all others, and every other pair
        // compares equal. Because List.Sort is not stable, the relative order within each group
        // may change.
        bool isA50 = ItemManager.Instance.GetItem((int)itemA.tbId).KindValue == 50;
        bool isB50 = ItemManager.Instance.GetItem((int)itemB.tbId).KindValue == 50;
        if (isA50 && !isB50)
        {
            return -1;
        }
        else if (isB50 && !isA50)
        {
            return 1;
        }
        return 0;
    }
    /// <summary>
    /// 钥匙排序
    /// </summary>
    public void KeyListSort()
    {
        // Each comparison reads the MainRole singleton's position, so that object must exist when
        // this runs.
        mBagClassifyList[3].Sort((PackItem keyA, PackItem keyB) =>
        {
            // Measures the distance from the main role to each key's GPS position converted into
            // game space, truncates both to ints and subtracts them, so nearer keys come first.
            // For example, 12.7 and 30.2 give 12 minus 30, or -18, which places A first.
            int distanceA = (int)(PCompSingleTon<MainRole>.GetIns.transform.position - Common.GamePosOfGps(keyA.latitude, keyA.longitude, 0f)).magnitude;
            int distanceB = (int)(PCompSingleTon<MainRole>.GetIns.transform.position - Common.GamePosOfGps(keyB.latitude, keyB.longitude, 0f)).magnitude;
            return distanceA - distanceB;
        });
    }
}
