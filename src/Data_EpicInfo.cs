/*
 * Builds two lists for showing epic entries: a list of rows that each hold up to two names from
 * the EpicDataManager table, and one UI_EpicElement per row. AwakeCallback creates the empty
 * lists, and InitData fills them the first time it is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class DATA_EpicInfo : PCompSingleTon<DATA_EpicInfo>
{
    public int mEpicMaxCount = 40;//最大数为40
    public int mMaxCount = 15;  //允许最大的加载数改为15个

    public List<EpicItem> mEpicItemDataList;//显示列表中所用到的战神数据
    public List<UI_EpicElement> mEpicElementList;//显示列表战神

    protected override void AwakeCallback()
    {
        mEpicItemDataList = new List<EpicItem>();
        mEpicElementList = new List<UI_EpicElement>();
    }

    /// <summary>
    /// Set on the first InitData call, so later calls leave both lists as they are and do not add
    /// duplicate rows.
    /// </summary>
    bool isInit = false;
    public void InitData()
    {
        if (!isInit)
        {
            isInit = true;
            InitElement();
        }

    }

    private void InitElement()
    {
        int count = Singleton<Table.EpicDataManager>.Instance.GetAllEpicData().Count;
        // The row count is count divided by two, rounded up. For example, 5 entries give 2 + 1 = 3
        // rows, and the last row has only nameA set.
        int listCount = count / 2;

        if (count % 2 != 0)           //奇数个
        {
            listCount += 1;
        }
        for (int i = 0; i < listCount; i++)
        {
            EpicItem info = new EpicItem();
            if (i * 2 < count)
            {
                info.nameA = Singleton<Table.EpicDataManager>.Instance.GetAllEpicData()[i * 2].NAME;
            }
            if (i * 2 + 1 < count)
            {
                info.nameB = Singleton<Table.EpicDataManager>.Instance.GetAllEpicData()[i * 2 + 1].NAME;
            }
            mEpicItemDataList.Add(info);
        }

        // Creates one element per row, so both lists end up the same length.
        for (int i = 0; i < mEpicItemDataList.Count; i++)
        {
            UI_EpicElement temp = new UI_EpicElement();
            mEpicElementList.Add(temp);
        }
    }

}
