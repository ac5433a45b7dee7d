/*
 * A ranking section that folds between two states: the player's own rank row alone, or a scrolling
 * list of other players' entries. When it changes state, it resizes itself and moves its toggle
 * button and divider line to match. SetDate maps a rank type to a list name and index, loads the
 * player's own rank and shows the folded state. A click either folds the list and fires
 * mListShowCallBack, or sets mIsShowList and sends an HTTP request carrying mCurListName. ShowList
 * then fills the grid from DATA_RankInfo.CurOtherInfos, using items borrowed from
 * UI_RankListWindow.mListItemsPool. Every height and offset is a row count times mGridChildSpace,
 * added to the base sizes and positions that InitGroup records.
 */
using LitJson;
using System;
using System.Collections.Generic;
using Table;
using UnityEngine;
using UnityEngine.UI;

public class UI_RankListGroup : PMonoBase
{
    private RectTransform mScrollPanelRect;
    private ScrollRect mScrollRect;
    private RectTransform mGridRootRect;
    private GameObject mBottomLineLeft;

    /// <summary>
    /// Holds references to pooled items owned by UI_RankListWindow. ShowList clears and refills it,
    /// so it only ever points at the first Count pool entries.
    /// </summary>
    private List<UI_RankListItem> mItemUIList;

    /// <summary>
    /// Captured from the prefab in AwakeCallback and then replaced in InitGroup by the
    /// mInitChildCount-row sizes. ShowSelfRank restores the panel size from these.
    /// </summary>
    private Vector2 mGridInitSize;
    private Vector2 mPanelInitSize;

    /// <summary>
    /// Recorded after InitGroup's downward shift, so the offsets used when unfolding are measured
    /// from the folded layout.
    /// </summary>
    private Vector3 mShowBtnInitPos;
    private Vector3 mBottomLineLeftInitPos;

    private Text mTitleTxt;

    private Button mSelfShowBtn;   //整条排名
    private Button mShowBtn;     //整条排名中displaybutton

    public bool mIsShowList;

    public PAction mListShowCallBack;

    /// <summary>
    /// Added to every row position. With the defaults, row j sits at y = -j*60 - 30.
    /// </summary>
    public Vector3 mOffset = new Vector3(0, -30, 0);

    private int mThisListIndex;
    public string mCurListName;

    private stSelfRank mSelfrankinfo;
    private Vector3 mGridInitPos = Vector3.zero;

    public float mGridChildSpace = 60;
    public float mInitChildCount = 1;
    /// <summary>
    /// When unfolded, the visible height is capped at this many rows; extra rows are reached by
    /// scrolling.
    /// </summary>
    public float mMaxChildCount = 10;

    /// <summary>
    /// Total height of the section. With the defaults it is 170 when folded and grows 60 per extra
    /// row: 5 entries give (5-1)*60+170 = 410, and 10 or more give 710.
    /// </summary>
    public float mCurWholeLength = 170;
    public float mCurWholeLengthInit = 170;

    UI_RankListItem mSelfRankItem;

    /// <summary>
    /// The children must be looked up before InitGroup runs, because InitGroup sizes and moves
    /// them.
    /// </summary>
    protected override void AwakeCallback()
    {
        mItemUIList = new List<UI_RankListItem>();
        mGridRootRect = PGetChild(gameObject, "Grid").GetComponent<RectTransform>();
        mScrollPanelRect  = PGetChild(gameObject,"ScrollPanel").GetComponent<RectTransform>();
        // A top pivot makes changes to the sizeDelta height grow or shrink the panel downward from
        // a fixed top edge.
        mScrollPanelRect.pivot = new Vector2(0.5f, 1f);
        mScrollPanelRect.localPosition = new Vector3(0, -30, 0);
        mScrollRect = mScrollPanelRect.GetComponent<ScrollRect>();
        mGridInitSize = mGridRootRect.sizeDelta;
        mPanelInitSize = mScrollPanelRect.sizeDelta;
        mSelfShowBtn = gameObject.GetComponent<Button>();
        mShowBtn = PGetChild(gameObject,"Button_ShowList").GetComponent<Button>();
        mShowBtn.onClick.AddListener(OnShowListClk);
        mSelfShowBtn.onClick.AddListener(OnShowListClk);
        mBottomLineLeft = PGetChild(gameObject, "fengefu03");
        mTitleTxt = PGetChild(gameObject,"bt_Text").GetComponent<Text>();
        // Scrolling stays off while folded; ShowList turns it on.
        mScrollRect.enabled = false;
        // The own-rank row is a separate instance parented under the grid, not a pool item.
        GameObject rankitemobj = PResMgr.GetObj("uiwidget__ph_xiao_lie");
        rankitemobj.transform.SetParent(mGridRootRect.transform, false);
        mSelfRankItem = rankitemobj.AddComponent<UI_RankListItem>();

        InitGroup();
    }

    /// <summary>
    /// Sizes the grid and panel to mInitChildCount rows and re-records them as the base sizes. It
    /// moves the button and divider down by (n-1)*60+20; with n = 1 that is only the fixed 20.
    /// </summary>
    public void InitGroup()
    {
        mGridRootRect.sizeDelta = new Vector2(mGridInitSize.x, mInitChildCount * mGridChildSpace);
        mScrollPanelRect.sizeDelta = new Vector2(mPanelInitSize.x, mInitChildCount * mGridChildSpace);
        mGridInitSize = mGridRootRect.sizeDelta;
        mPanelInitSize = mScrollPanelRect.sizeDelta;
        mShowBtn.transform.localPosition += new Vector3(0, -(mInitChildCount - 1) * mGridChildSpace - 20, 0);
        mBottomLineLeft.transform.localPosition += new Vector3(0, -(mInitChildCount - 1) * mGridChildSpace - 20, 0);
        mCurWholeLength += (mInitChildCount - 1) * mGridChildSpace;
        mShowBtnInitPos = mShowBtn.transform.localPosition;
        mBottomLineLeftInitPos = mBottomLineLeft.transform.localPosition;
        mGridRootRect.localPosition = mGridInitPos;
    }
    //******************************************************
    //*--------------按键操作---------------------------------
    //***************************************************************
    //*****************打开排行榜***************************
    public void OnShowListClk()
    {
        // The window's chosen index is updated before either branch runs, so it tracks the last
        // clicked section.
        PUISingleTon<UI_RankListWindow>.GetIns.mCurChoseListIndex = mThisListIndex;
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);
        // Folding hides the pooled rows, restores the base layout, rewrites the own row and
        // notifies the parent.
        if (mIsShowList)
        {
            mIsShowList = false;
            for (int i = 0; i < mItemUIList.Count; i++)
            {
                mItemUIList[i].gameObject.SetActive(false);
            }
            ShowSelfRank();
            mSelfRankItem.SetRankInfo(mSelfrankinfo, (ERankListType)mThisListIndex);
            // 重置父Grid的大小,使其不受排行榜影响
            ResetFartherGrid();
        }
        else
        {
            // The flag is set before the request goes out, because ShowList draws nothing unless
            // it is true.
            mIsShowList = true;
            JsonData data = new JsonData();
            data["rankName"] = mCurListName;
            PCompSingleTon<GameClient>.GetIns.SendHttpReq(91, data, null);
        }
    }

    //***********************************************************
    //*-------关键内部方法--------------------------------------
    //**********************************************************

    // 显示或关闭组件排行
    public void ShowList()
    {
        // Does nothing while folded, for example after CloseList or a folding click has cleared
        // the flag.
        if (!mIsShowList)
        {
            return;
        }
        mSelfRankItem.gameObject.SetActive(false);
        mItemUIList.Clear();
        // Takes the first Count items of the shared pool. The pool must hold at least as many
        // items as there are entries.
        for (int i = 0; i < PCompSingleTon<DATA_RankInfo>.GetIns.CurOtherInfos.Count; i++)
        {
            mItemUIList.Add(PUISingleTon<UI_RankListWindow>.GetIns.mListItemsPool[i]);
        }

        for (int j = 0; j < PCompSingleTon<DATA_RankInfo>.GetIns.CurOtherInfos.Count; j++)
        {
            mItemUIList[j].gameObject.SetActive(true);
            mItemUIList[j].transform.SetParent(mGridRootRect.transform);
            // Rows stack downward 60 apart: row 0 at y -30 and row 2 at y -150.
            mItemUIList[j].transform.localPosition = new Vector3(0, -j * mGridChildSpace, 0) + mOffset;
            // 判断是否是自己
            if (PCompSingleTon<DATA_RankInfo>.GetIns.CurOtherInfos[j].rank == mSelfrankinfo.myRank)
            {
                mItemUIList[j].SetRankInfo(PCompSingleTon<DATA_RankInfo>.GetIns.CurOtherInfos[j], mThisListIndex, (ERankListType)mThisListIndex, true);
            }
            else
            {
                mItemUIList[j].SetRankInfo(PCompSingleTon<DATA_RankInfo>.GetIns.CurOtherInfos[j], mThisListIndex, (ERankListType)mThisListIndex, false);
            }
        }

        // Example: with 15 entries the panel is 600 tall, the grid 900, and the button and divider
        // drop 540 below their base positions. With 4 entries they drop 180 and the panel is 240
        // tall.
        if (PCompSingleTon<DATA_RankInfo>.GetIns.CurOtherInfos.Count >= mMaxChildCount)
        {
            mScrollPanelRect.sizeDelta = new Vector2(mPanelInitSize.x, mMaxChildCount * mGridChildSpace);
            mCurWholeLength = (mMaxChildCount - mInitChildCount) * mGridChildSpace + mCurWholeLengthInit;
            mShowBtn.transform.localPosition = new Vector3(0, -(mMaxChildCount - mInitChildCount) * mGridChildSpace, 0) + mShowBtnInitPos;
            mBottomLineLeft.transform.localPosition = new Vector3(0, -(mMaxChildCount - mInitChildCount) * mGridChildSpace, 0) + mBottomLineLeftInitPos;
        }
        else
        {
            mScrollPanelRect.sizeDelta = new Vector2(mPanelInitSize.x, PCompSingleTon<DATA_RankInfo>.GetIns.CurOtherInfos.Count * mGridChildSpace);
            mCurWholeLength = (PCompSingleTon<DATA_RankInfo>.GetIns.CurOtherInfos.Count - mInitChildCount) * mGridChildSpace + mCurWholeLengthInit;
            mShowBtn.transform.localPosition = new Vector3(0, -(PCompSingleTon<DATA_RankInfo>.GetIns.CurOtherInfos.Count - mInitChildCount) * mGridChildSpace, 0) + mShowBtnInitPos;
            mBottomLineLeft.transform.localPosition = new Vector3(0, -(PCompSingleTon<DATA_RankInfo>.GetIns.CurOtherInfos.Count - mInitChildCount) * mGridChildSpace, 0) + mBottomLineLeftInitPos;
        }
        mScrollRect.enabled = true;

        // The grid always spans every entry, so it is taller than the panel whenever the count
        // exceeds mMaxChildCount.
        mGridRootRect.sizeDelta = new Vector2(mGridInitSize.x, mGridChildSpace * PCompSingleTon<DATA_RankInfo>.GetIns.CurOtherInfos.Count);
        // The button is flipped 180 degrees while unfolded; ShowSelfRank turns it back to zero.
        mShowBtn.transform.localEulerAngles = new Vector3(0, 0, 180);
    }

    /// <summary>
    /// Does nothing when no callback is assigned.
    /// </summary>
    private void ResetFartherGrid()
    {
        if (mListShowCallBack != null)
            mListShowCallBack();
    }

    // 数据设置
    public void SetDate(ERankListType ranktype)
    {
        // Fixes the server list name and mThisListIndex. Other methods later cast the index back
        // to ERankListType. A type not listed here leaves the previous name and index in place.
        if (ranktype == ERankListType.PersonalTerminalLevel)
        {
            mCurListName = "TerminalLevel";
            mThisListIndex = 1;
        }
        else if (ranktype == ERankListType.PersonalControlFortressNum)
        {
            mCurListName = "ControlFortressNum";
            mThisListIndex = 2;
        }
        else if (ranktype == ERankListType.PersonalControlAreaSize)
        {
            mCurListName = "ControlAreaSize";
            mThisListIndex = 3;
        }
        else if (ranktype == ERankListType.PersonalApproveStationNum)
        {
            mCurListName = "ApplyFortressNum";
            mThisListIndex = 0;
        }
        // The own-rank data and title are looked up by the enum's name string, then the section
        // starts folded.
        mSelfrankinfo = PCompSingleTon<DATA_RankInfo>.GetIns.GetRankInfo(ranktype.ToString());
        mTitleTxt.text = PCompSingleTon<DATA_RankInfo>.GetIns.GetRankName(ranktype.ToString());
        mIsShowList = false;
        ShowSelfRank();
        mSelfRankItem.SetRankInfo(mSelfrankinfo, ranktype);
    }

    // 关闭所有UI组件
    public void CloseItemUIList()
    {
        // Hides the rows but leaves the list and mIsShowList untouched.
        for (int i = 0; i < mItemUIList.Count; i++)
        {
            mItemUIList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Folds without hiding the pooled rows and without calling mListShowCallBack.
    /// </summary>
    public void CloseList()
    {
        mIsShowList = false;
        ShowSelfRank();
    }

    // 收起只显示自己
    private void ShowSelfRank()
    {
        // Every layout value returns to its recorded base. mCurWholeLength becomes 170 + (n-1)*60,
        // which is 170 with the defaults.
        mScrollRect.enabled = false;
        mScrollPanelRect.sizeDelta = mPanelInitSize;
        mShowBtn.transform.localPosition = mShowBtnInitPos;
        mBottomLineLeft.transform.localPosition = mBottomLineLeftInitPos;
        mGridRootRect.gameObject.transform.localPosition = mGridInitPos;
        mGridRootRect.sizeDelta = new Vector2(mGridInitSize.x,mGridChildSpace*mInitChildCount);
        mCurWholeLength = mCurWholeLengthInit + (mInitChildCount - 1) * mGridChildSpace;
        mShowBtn.transform.localEulerAngles = Vector3.zero; ;
        mSelfRankItem.gameObject.SetActive(true);
        mSelfRankItem.transform.localPosition = mOffset;
    }

    /// <summary>
    /// Same request as the unfolding click, but it plays no sound and does not check the current
    /// flag first.
    /// </summary>
    public void DefaultShowList()
    {
        PUISingleTon<UI_RankListWindow>.GetIns.mCurChoseListIndex = mThisListIndex;
        mIsShowList = true;
        JsonData data = new JsonData();
        data["rankName"] = mCurListName;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(91, data, null);
    }
}
