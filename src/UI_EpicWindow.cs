/*
 * Plays a scripted story screen and a scrolling list of entries. When the screen opens, `ShowText`
 * restarts the flow at row 1 with a fresh typewriter. `UpdateCallback` then waits for the
 * typewriter to finish and reads the `EpicStrManager` row `mflowid` to schedule the next print,
 * stop, or a page change. A page change (kind 6) runs `InvokeInit`, which builds the list once and
 * then rebuilds it, advances `mflowid`, and types that row into the lower text. The list lays out
 * elements from the `DATA_EpicInfo` singleton at fixed offsets. Each frame it shows only elements
 * near the viewport, lending them pooled `UI_EpicItem` objects and taking them back as they scroll
 * out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_EpicWindow : PUISingleTon<UI_EpicWindow>
{
    #region 界面方案
    /// <summary>
    /// Pool of `mEpicMaxCount` item objects created in `InitCells`; elements borrow them through
    /// `GetUsableUI`.
    /// </summary>
    List<UI_EpicItem> mEpicItemList;//ScrollRect界面单元的容器
    ScrollRect mScrollRect;
    RectTransform mGridRect;
    Button mBackBtn;
    Text mLongParagraphTxt;//打字机文本
    Text mDownTxt;//打字机文本
    TypewriterEffect TypeController;

    float mGridHeight;//滚动框高度
    float mTempfloat;//临时数值用
    /// <summary>
    /// Captured once in `FindObj` and restored after every relayout, so rebuilding keeps the scroll
    /// position.
    /// </summary>
    float mLastGridPos;//滚动框上一次的位置
    /// <summary>
    /// The cell height of 45 also sets the visibility window in `UpdateCallback`: 12 cells, or 540
    /// units, on either side.
    /// </summary>
    Vector2 mCellSize = new Vector2(581f, 45f);//滚动框单项的大小
    float mCellSpace = 5f;//滚动框单项的间隔
    #endregion

    #region 剧情方案
    //通过流程文本文件流程控制
    bool mIsInit;//界面是否初始化过(设置标志为了只初始化一次)
    bool mIsUIUpDone;//界面是否刷新过(设置标志为了保证滚动Grid在刷新过之前不会进行计算)
    public bool mIsShow;//滚动框是否显示(设置标志为了避免界面未显示时计算浪费资源)
    /// <summary>
    /// Set to 1 by `ShowText` and not changed in this class, so the flow check in `UpdateCallback`
    /// runs whenever its other conditions hold.
    /// </summary>
    int mPageNum = 1;
    public int mflowid = 1;
    /// <summary>
    /// While true, `UpdateCallback` schedules nothing more. Kinds 1 and 2 and a missing row set it,
    /// and `FlowControl_Print` clears it.
    /// </summary>
    bool mIsInvoke;//延时调用的不重叠
    #endregion

    protected override void AwakeCallback()
    {
        this.mEpicItemList = new List<UI_EpicItem>();
        this.SetDestroyImmediate(true);
        SetUILayer(EUIlayer.Layer100);
        mUIRoot = PResMgr.GetObj("uipanel__js_ss");
        mUIRoot.transform.SetParent(this.transform, false);
        FindObj();
    }
    void FindObj()
    {
        SoundCtrl.GetIns.PlayAudio(StaticStrings.EpicWindow.EPICWINDOW_ON_NAME);
        mScrollRect = PGetChild(gameObject, StaticStrings.EpicWindow.SCROLLRECT_NAME).GetComponent<ScrollRect>();
        // Dragging starts disabled until `SetScrollRectEnable(true)` is called; a scroll
        // sensitivity of 0 also ignores the mouse wheel.
        SetScrollRectEnable(false);
        mGridRect = PGetChild(gameObject, StaticStrings.EpicWindow.GRID_NAME).GetComponent<RectTransform>();
        mLastGridPos = mGridRect.transform.localPosition.y;
        mBackBtn = PGetChild(gameObject, StaticStrings.EpicWindow.CLOSEBTN_NAME).GetComponent<Button>();
        mBackBtn.onClick.AddListener(CloseUI);
        mLongParagraphTxt = PGetChild(gameObject, StaticStrings.EpicWindow.PRINTUPTEXT_NAME).GetComponent<Text>();
        mDownTxt = PGetChild(gameObject, StaticStrings.EpicWindow.PRINTDOWNTEXT_NAME).GetComponent<Text>();
        // A low deceleration rate makes fling inertia die out quickly.
        mScrollRect.decelerationRate = 0.1f;
        mScrollRect.scrollSensitivity = 0f;
    }
    void InitElement()
    {
    }
    void InitCells()
    {
        for (int i = 0; i < PCompSingleTon<DATA_EpicInfo>.GetIns.mEpicMaxCount; i++)
        {
            GameObject objItem = PResMgr.GetObj("uiwidget__js_ss_nr");
            objItem.transform.SetParent(mGridRect.transform, false);
            UI_EpicItem tabItem = objItem.AddComponent<UI_EpicItem>();
            // Pool items start inactive and unused; `InitUI` resets them to this state on every
            // rebuild.
            tabItem.gameObject.SetActive(false);
            mEpicItemList.Add(tabItem);
        }
    }

    protected override void OnCloseUI()
    {
        SoundCtrl.GetIns.StopSoundByName("sound__js_ss_nr02");
        SoundCtrl.GetIns.PlayAudio("sound__yx_button");
        // Clearing the first-animation flags and `mIsShow` on close means the next open starts
        // without list culling until the list is rebuilt.
        ResetEpicElementIsFirstState();
        gameObject.SetActive(false);
        mIsShow = false;
    }

    /// <summary>
    /// 界面显示
    /// </summary>
    public void OpenSelf()
    {
        //判断界面是否显示，避免重复执行
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);
        //ScrollRect滚动框开始执行
        mIsShow = true;
        // `OpenSelf` and `OnOpenUI` both restart the story from row 1.
        ShowText();
    }
    protected override void OnOpenUI()
    {
        //界面开始显示为ScrollRect滚动框设置开始执行的标志
        mIsShow = true;
        ShowText();
    }
    void InvokeInit()
    {
        // The first page change loads the data and creates the pool; later page changes only
        // rebuild the layout.
        if (mIsInit == false)
        {
            StartCoroutine(InitUIOnOpen());
        }
        else
        {
            UpdateUI();
        }
        // `mflowid` moves to the row after the page-change row, and `DownText` types that row's
        // text at its own speed.
        mflowid++;
        DownText();
    }
    public void DownText()
    {
        mDownTxt.gameObject.GSetActive(true);
        mDownTxt.text = Singleton<Table.EpicStrManager>.Instance.GetItem(mflowid).Str;
        // The previous TypewriterEffect is removed before a new one is added.
        mDownTxt.gameObject.DODestroyComponent<TypewriterEffect>();
        TypewriterEffect t = mDownTxt.gameObject.AddComponent<TypewriterEffect>();
        t.charsPerSecond = Singleton<Table.EpicStrManager>.Instance.GetItem(mflowid).Speed;
        t.OnStartWithNoWait();
    }
    private void ShowText()
    {
        // Resetting `mIsInvoke`, `mPageNum` and `mflowid` lets `UpdateCallback` begin scheduling
        // from row 1 once this new typewriter finishes.
        mIsInvoke = false;
        mPageNum = 1;
        mflowid = 1;
        mLongParagraphTxt.gameObject.GSetActive(true);
        mLongParagraphTxt.text = string.Empty;
        mDownTxt.text = string.Empty;
        mLongParagraphTxt.gameObject.DODestroyComponent<TypewriterEffect>();
        TypeController = mLongParagraphTxt.gameObject.AddComponent<TypewriterEffect>();
        TypeController.OnStart();
    }
    IEnumerator InitUIOnOpen()
    {
        PCompSingleTon<DATA_EpicInfo>.GetIns.InitData();
        InitCells();
        // Waiting a frame lets the newly created cells settle before `mIsInit` enables culling and
        // the first layout runs.
        yield return new WaitForEndOfFrame();
        mIsInit = true;
        UpdateUI();
    }

    public void UpdateUI()
    {
        mIsUIUpDone = false;//置界面为尚未更新状态
        StartCoroutine(InitUI());
    }
    IEnumerator InitUI()
    {
        {
            // Every element releases its pooled UI and every pool item is freed, so the culling
            // loop reassigns items from scratch.
            for (int i = 0; i < PCompSingleTon<DATA_EpicInfo>.GetIns.mEpicElementList.Count; i++)
                PCompSingleTon<DATA_EpicInfo>.GetIns.mEpicElementList[i].HideUI();
        }
        {
            for (int i = 0; i < mEpicItemList.Count; i++)
            {
                mEpicItemList[i].gameObject.SetActive(false);
                mEpicItemList[i].mIsUsing = false;//每一个UI单元都不处于使用状态
            }
        }

        // `mIsUIUpDone` stays false through this frame, which keeps `UpdateCallback` from culling
        // with stale positions.
        yield return new WaitForEndOfFrame();
        //重新设置GRID子物体
        ResetGridChild();

        mIsUIUpDone = true;//界面已经更新
    }
    /// <summary>
    /// 重新设置滚动框的单元列表
    /// </summary>
    void ResetGridChild()
    {
        mGridHeight = 0;
        for (int i = 0; i < PCompSingleTon<DATA_EpicInfo>.GetIns.mEpicElementList.Count; i++)
        {
            // Each element gets a 5-unit gap and is then positioned at its 45-unit cell centre.
            // Element 0 lands at y -27.5 and element 1 at -77.5, and the total grows by 50 per
            // element.
            mGridHeight -= mCellSpace;//space
            PCompSingleTon<DATA_EpicInfo>.GetIns.mEpicElementList[i].SetData(PCompSingleTon<DATA_EpicInfo>.GetIns.mEpicItemDataList[i], i);//set data
            PCompSingleTon<DATA_EpicInfo>.GetIns.mEpicElementList[i].mPos = new Vector3(0f, mGridHeight - (mCellSize.y / 2), 0f);//设置描点为中央,pos
            mGridHeight -= mCellSize.y;//高度
        }
        // 设置母物体高度
        mGridRect.sizeDelta = new Vector2(mGridRect.sizeDelta.x, -mGridHeight);//设置负高度
        mGridRect.localPosition = new Vector3(0, mLastGridPos, 0);//put old 
    }
    /// <summary>
    /// 获得一个目前未使用的UI
    /// </summary>
    /// <returns></returns>
    UI_EpicItem GetUsableUI()
    {
        for (int i = 0; i < mEpicItemList.Count; i++)
        {
            if (!mEpicItemList[i].mIsUsing)
                return mEpicItemList[i];
        }
        // Returns null when every pooled item is already in use, and that null is passed straight
        // to `SetUI`.
        return null;
    }
    protected override void UpdateCallback()
    {
        // Flow advances only when no step is pending and the current typewriter reports `isEnd`.
        if (!mIsInvoke && mPageNum == 1 && TypeController != null && TypeController.isEnd == true)
        {
            if (Singleton<Table.EpicStrManager>.Instance.GetItem(mflowid) != null)
            {
                if (Singleton<Table.EpicStrManager>.Instance.GetItem(mflowid).Page == 1)
                {
                    // Kind 1 prints the row after its `WaitTime`. Kind 2 stops the flow by leaving
                    // `mIsInvoke` set. Kind 6 schedules the page change and removes the
                    // typewriter.
                    if (Singleton<Table.EpicStrManager>.Instance.GetItem(mflowid).Kind == 1)
                    {
                        mIsInvoke = true;
                        Invoke(FlowControl_Print, Singleton<Table.EpicStrManager>.Instance.GetItem(mflowid).WaitTime);
                    }
                    else if (Singleton<Table.EpicStrManager>.Instance.GetItem(mflowid).Kind == 2)
                    {
                        mIsInvoke = true;
                    }
                    else if (Singleton<Table.EpicStrManager>.Instance.GetItem(mflowid).Kind == 6)//翻页
                    {
                        Invoke(InvokeInit, Singleton<Table.EpicStrManager>.Instance.GetItem(mflowid).WaitTime);
                        mLongParagraphTxt.gameObject.DODestroyComponent<TypewriterEffect>();
                    }
                }
            }
            else
            {
                // With no row for `mflowid`, the flow stops by leaving `mIsInvoke` set.
                mIsInvoke = true;
            }
        }
        if (!mIsShow) return;//如果界面未显示返回
        if (!mIsInit) return;//如果界面尚未初始化
        if (!mIsUIUpDone) return;//如果界面尚未初始化好返回

        for (int i = 0; i < PCompSingleTon<DATA_EpicInfo>.GetIns.mEpicElementList.Count; i++)
        {
            // This gives the element's offset from the viewport top. At element y -600 it is 600,
            // outside the 540 window, so the element is hidden. Scrolling the grid to y 100 gives
            // 500, so the element is shown.
            mTempfloat = -(PCompSingleTon<DATA_EpicInfo>.GetIns.mEpicElementList[i].mPos.y + mGridRect.transform.localPosition.y);
            if (mTempfloat < -mCellSize.y * 12f)//目前位置小于最小值
            {
                if (PCompSingleTon<DATA_EpicInfo>.GetIns.mEpicElementList[i].mIsShow)
                    PCompSingleTon<DATA_EpicInfo>.GetIns.mEpicElementList[i].HideUI();
            }
            else if (mTempfloat < mCellSize.y * 12f)//当前位置在范围内
            {
                // Elements that are already showing are skipped, so an element only takes a pool
                // item when it first enters the window.
                if (!PCompSingleTon<DATA_EpicInfo>.GetIns.mEpicElementList[i].mIsShow)
                    PCompSingleTon<DATA_EpicInfo>.GetIns.mEpicElementList[i].SetUI(GetUsableUI());
            }
            else//大于最大值
            {
                if (PCompSingleTon<DATA_EpicInfo>.GetIns.mEpicElementList[i].mIsShow)
                    PCompSingleTon<DATA_EpicInfo>.GetIns.mEpicElementList[i].HideUI();
            }
        }


    }

    void FlowControl_Print()
    {
        mIsInvoke = false;
        // The row-1 guard avoids looking up row 0. A higher `Line` than the previous row starts
        // the text on a new line; otherwise it continues on the same line.
        if (mflowid != 1 && Singleton<Table.EpicStrManager>.Instance.GetItem(mflowid).Line > Singleton<Table.EpicStrManager>.Instance.GetItem(mflowid - 1).Line)
        {
            TypeController.AddNewWordswithSpeedAndColor("\n" + Singleton<Table.EpicStrManager>.Instance.GetItem(mflowid).Str, Singleton<Table.EpicStrManager>.Instance.GetItem(mflowid).Speed, Singleton<Table.EpicStrManager>.Instance.GetItem(mflowid).TColor, false);
        }
        else
        {
            TypeController.AddNewWordswithSpeedAndColor(Singleton<Table.EpicStrManager>.Instance.GetItem(mflowid).Str, Singleton<Table.EpicStrManager>.Instance.GetItem(mflowid).Speed, Singleton<Table.EpicStrManager>.Instance.GetItem(mflowid).TColor, false);
        }

    }

    /// <summary>
    /// 设置拖动滚动框是否可用
    /// </summary>
    /// <param name="isEnable"></param>
    public void SetScrollRectEnable(bool isEnable)
    {
        mScrollRect.enabled = isEnable;
    }

    void ResetEpicElementIsFirstState()
    {
        int tCount = PCompSingleTon<DATA_EpicInfo>.GetIns.mEpicElementList.Count;
        if (tCount <= 0) return;
        int tVal = PCompSingleTon<DATA_EpicInfo>.GetIns.mMaxCount;
        // Only the first min(count, `mMaxCount`) elements are reset; for example, 10 elements with
        // `mMaxCount` 6 resets 6.
        if (tCount < tVal) tVal = tCount;
        for (int i = 0; i < tVal; i++)
        {
            PCompSingleTon<DATA_EpicInfo>.GetIns.mEpicElementList[i].misFirstAnim = false;
        }
    }
}
