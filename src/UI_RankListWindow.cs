/*
 * Builds a ranking window with one collapsible group per entry in DATA_RankInfo.mRankInfoDic, plus
 * a shared pool of row items. UpdateUI creates any missing groups, then refreshes the data, opens
 * the first group by default and stacks the groups vertically inside the scroll grid. A group
 * changing its length calls back into ResetGridChild, which recomputes positions and the grid
 * height. Choosing a group through UpdateChoseList deactivates all pooled rows, opens only the
 * chosen group and closes the rest.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class UI_RankListWindow : PUISingleTon<UI_RankListWindow>
{
    GameObject mGridRoot;
    RectTransform mGridRect;
    ScrollRect mScrollRect;

    Button mBackBtn;

    public List<UI_RankListGroup> mListGroups; 
    /// <summary>
    /// The row pool, which InitUI parents to mUIRoot as inactive objects.
    /// </summary>
    public List<UI_RankListItem> mListItemsPool;

    /// <summary>
    /// Running y offset while the groups are stacked. Its final value, negated, becomes the grid
    /// height.
    /// </summary>
    float mGroupSpace = -60f;
    public int mCurChoseListIndex;

    protected override void AwakeCallback()
    {
        mUIType = EUIType.RankPanel;
        mListGroups = new List<UI_RankListGroup>();
        mListItemsPool = new List<UI_RankListItem>();

        SetNotDestroy();
        SetUILayer(EUIlayer.UIWindowLayer);

        mUIRoot = PResMgr.GetObj("uipanel__paihang");
        mUIRoot.transform.SetParent(this.transform, false);
        
        FindObj();
    }

    void FindObj()
    {
        mGridRoot = this.PGetChild(gameObject, "lieGrid", true);
        mGridRect = mGridRoot.GetComponent<RectTransform>();

        mScrollRect = this.PGetChild(gameObject, "lieScroll", true).GetComponent<ScrollRect>();
        mScrollRect.scrollSensitivity = 10;

        mBackBtn = this.PGetChild(gameObject, "ButtonBack", true).GetComponent<Button>();
        mBackBtn.onClick.AddListener(OnBackBtnClk);
    }

    void OnBackBtnClk()
    {
        SoundCtrl.GetIns.PlayAudio("sound__yx_button", false, false);

        // The rank data is cleared on close, so the next UpdateUI works from data loaded again.
        // mCurChoseListIndex must be a valid index into mListGroups.
        DATA_RankInfo.GetIns.mRankInfoDic.Clear();

        mListGroups[mCurChoseListIndex].CloseItemUIList();
        CloseUI();
    }


    //UI显示
    public void UpdateUI()
    {
        // Groups are created only when there are fewer of them than rank types. They are never
        // removed.
        if (mListGroups.Count < DATA_RankInfo.GetIns.mRankInfoDic.Count)
        {
            StartCoroutine(InitUI());
            return;
        }

        RefreshData();
        DefaultOpenColumn();
        ResetGridChild();
    }

    //初始化UI
    IEnumerator InitUI()
    {
        int tempcount = DATA_RankInfo.GetIns.mRankInfoDic.Count - mListGroups.Count;

        for (int i = 0; i < tempcount; i++)
        {
            GameObject obj = PResMgr.GetObj("uiwidget__ph_lie");
            obj.transform.SetParent(mGridRoot.transform, false);

            UI_RankListGroup tempcomp = obj.AddComponent<UI_RankListGroup>();
            tempcomp.mListShowCallBack = ResetGridChild;

            mListGroups.Add(tempcomp);
        }

        // Each run of InitUI adds mRankMaxCount pooled rows, however many groups it created.
        for (int i = 0; i < DATA_RankInfo.GetIns.mRankMaxCount; i++)
        {
            GameObject obj1 = PResMgr.GetObj("uiwidget__ph_xiao_lie");
            obj1.transform.SetParent(mUIRoot.transform, false);

            UI_RankListItem tempcomp1 = obj1.AddComponent<UI_RankListItem>();
            mListItemsPool.Add(tempcomp1);
            tempcomp1.gameObject.SetActive(false);
        }

        // RefreshData, DefaultOpenColumn and ResetGridChild run only after this end-of-frame wait.
        yield return new WaitForEndOfFrame();

        RefreshData();
        DefaultOpenColumn();
        ResetGridChild();
    }

    //重置Grid之类的空间
    //根据上面的Button扩展列表
    public void ResetGridChild()
    {
        // Example: two groups with mCurWholeLength 100 and 80 are placed at y = -60 and y = -160.
        // The offset ends at -240, so the grid height becomes 240.
        mGroupSpace = -60f;

        for (int a = 0; a < mListGroups.Count; a++)
        {
            mListGroups[a].transform.localPosition = new Vector3(0, mGroupSpace, 0);

            mGroupSpace = -(mListGroups[a].mCurWholeLength) + mGroupSpace;
        }

        mGridRect.sizeDelta = new Vector2(mGridRect.sizeDelta.x, -mGroupSpace);
    }
    //刷新
    private void RefreshData()
    {
        // The index doubles as the ERankListType value, so groups 0 to n-1 map to enum values 0 to
        // n-1. mListGroups needs at least as many entries as the dictionary.
        for (int a = 0; a < DATA_RankInfo.GetIns.mRankInfoDic.Count; a++)
        {
            mListGroups[a].SetDate((ERankListType)a);
        }
    }
    //打开开始状态的extenditem
    private void DefaultOpenColumn()
    {
        // Needs at least one group to exist.
        mListGroups[0].DefaultShowList();
    }

    //上方点击后从新设置UI
    public void UpdateChoseList()
    {
        // Every pooled row is hidden first, so the chosen group starts from an empty pool when it
        // shows its list.
        for (int a = 0; a < mListItemsPool.Count; a++)
        {
            mListItemsPool[a].gameObject.SetActive(false);
        }

        for (int a = 0; a < mListGroups.Count; a++)
        {
            if (a == mCurChoseListIndex)
            {
                mListGroups[a].ShowList();
            }
            else
            {
                mListGroups[a].CloseList();
            }
        }

        ResetGridChild();
    }

    protected override void OnOpenUI()
    {
        if (!WindowManager.GetIns.mWindowLayerUIList.Contains(this))
        {
            WindowManager.GetIns.mWindowLayerUIList.Add(this);
        }
    }

    protected override void OnDestroyCallback()
    {
        if (WindowManager.GetIns.mWindowLayerUIList.Contains(this))
        {
            WindowManager.GetIns.mWindowLayerUIList.Remove(this);
        }
    }
}
