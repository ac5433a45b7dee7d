/*
 * Shows the player's bag items of one chosen kind in a scrolling list, with a drop-down of kinds
 * above it. The first OpenSelf runs InitUIOnOpen, which builds the kind titles and a fixed set of
 * 20 row widgets, waits a frame, then calls UpdateUI. UpdateUI moves key items to the end of the
 * player's item list sorted by distance, reclassifies the bag and starts InitUI. InitUI resizes
 * the pooled data elements to one per item, frees every row widget, waits a frame and lays out
 * element positions. Only after mIsUIUpDone is set does UpdateCallback bind free widgets to
 * elements near the viewport and hide the rest.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Table;

public class UI_PackBagPanel : PUIBase
{
    Button mBackBtn;
    /// <summary>
    /// Number of row widgets created once; the list binds at most this many elements at a time.
    /// </summary>
    const int mInitCellCount = 20;
    /// <summary>
    /// Row height 116 plus mCellSpace 15 gives each item 131 units of grid height.
    /// </summary>
    Vector2 mCellSize = new Vector2(581, 116f);
    float mCellSpace = 15f;

    ScrollRect mScrollRect;
    RectTransform mGridRect;
    /// <summary>
    /// Scroll position saved on close and on item selection, and restored by ResetGridChild after
    /// each rebuild.
    /// </summary>
    float mLastGridPos;
    float mGridHeight;
    float mTempfloat;

    Button mBagTitleBtn;
    GameObject mBagTitleArrow;
    Text mBagTitleNameTxt;
    Text mBagTitleNumTxt;
    RectTransform mTitleRoot;

    public bool mIsShow;
    bool mIsTitleListShow;
    string mTitleNameStr;
    public EItemBagKind mCurBagType;

    bool mIsInit;
    bool mIsUIUpDone;

    /// <summary>
    /// mItemElementList holds one data element per item of the chosen kind. mItemEPoolList keeps
    /// spare elements for reuse, and mItemUIList holds the 20 row widgets that get bound to
    /// elements.
    /// </summary>
    List<UI_PackBagTitle> mPackTitleList;
    List<UI_PackBagItem> mItemUIList;
    List<UI_PackBagElement> mItemEPoolList;
    List<UI_PackBagElement> mItemElementList;
    List<PackItem> mKeyList;


    /// <summary>
    /// 初始化ui等
    /// </summary>
    public void InitUIs()
    {
        mItemUIList = new List<UI_PackBagItem>();
        mItemEPoolList = new List<UI_PackBagElement>();
        mPackTitleList = new List<UI_PackBagTitle>();
        mItemElementList = new List<UI_PackBagElement>();
        mKeyList = new List<PackItem>();
        mBackBtn = PGetChild(gameObject, "ButtonBack", true).GetComponent<Button>();
        mScrollRect = PGetChild(gameObject, "MoveGrid", true).GetComponent<ScrollRect>();
        mGridRect = PGetChild(gameObject, "grid", true).GetComponent<RectTransform>();

        mBagTitleBtn = PGetChild(gameObject, "fl_xiaohao", true).GetComponent<Button>();
        mBagTitleNameTxt = PGetChild(mBagTitleBtn.gameObject, "NameText", true).GetComponent<Text>();
        mBagTitleArrow = PGetChild(PGetChild(mBagTitleBtn.gameObject, "Arrow", true), "Image", true);
        mBagTitleNumTxt = PGetChild(mBagTitleBtn.gameObject, "shuliang", true).GetComponent<Text>();
        mTitleRoot = PGetChild(gameObject, "TitleRoot", true).GetComponent<RectTransform>();

        mBagTitleBtn.onClick.AddListener(OnTitleClk);
        mBackBtn.onClick.AddListener(closeSelf);

        // A scrollSensitivity of 0 makes the ScrollRect ignore scroll-wheel input, leaving drag as
        // the only way to scroll.
        mScrollRect.decelerationRate = 0.1f;
        mScrollRect.scrollSensitivity = 0;
        // Makes the first OpenSelf run the one-time widget creation in InitUIOnOpen.
        mIsInit = false;
    }

    /// <summary>
    /// Creates one title entry per bag kind, stacked 145 units apart downward. Example: 4 kinds are
    /// placed at 0, -145, -290 and -435, and the root is sized to 580 high.
    /// </summary>
    void InitTitle()
    {
        int tempHeightIndex = 0;
        for (int i = 0; i < PCompSingleTon<DATA_TerminalInfo>.GetIns.mBagKindList.Count; i++)
        {
            GameObject tempObj = PResMgr.GetObj("uiwidget__beibao_biaoti_lie");
            tempObj.transform.SetParent(mTitleRoot.transform, false);
            UI_PackBagTitle tempUI = tempObj.AddComponent<UI_PackBagTitle>();
            tempUI.mCurGroupKind = PCompSingleTon<DATA_TerminalInfo>.GetIns.mBagKindList[i];
            tempUI.OnChoseClk = OnTitleItemChose;
            tempUI.transform.localPosition = new Vector3(0, tempHeightIndex, 0);
            tempHeightIndex -= 145;
            mPackTitleList.Add(tempUI);
        }
        mTitleRoot.sizeDelta = new Vector2(mTitleRoot.sizeDelta.x, -tempHeightIndex);
    }

    /// <summary>
    /// Builds the row widgets hidden. Each widget's pre-click callback is ResetChosedShow, which
    /// clears every selection highlight.
    /// </summary>
    void InitCells()
    {
        for (int i = 0; i < mInitCellCount; i++)
        {
            GameObject tempObj = PResMgr.GetObj("uiwidget__beibao_wupin_lie");
            tempObj.transform.SetParent(mGridRect.transform, false);
            UI_PackBagItem tempUI = tempObj.AddComponent<UI_PackBagItem>();
            tempUI.OnItemPreClk = ResetChosedShow;
            tempUI.gameObject.SetActive(false);
            mItemUIList.Add(tempUI);
        }
    }

    public void OpenSelf()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        transform.localScale = Vector3.one;
        mIsShow = true;
        OnOpenSelf();
    }

    /// <summary>
    /// Handler for the back button: it refreshes the terminal panel, plays the click sound, then
    /// closes with the default val of true.
    /// </summary>
    void closeSelf()
    {
        PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.CheckUpEnable();
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);
        CloseSelf();
    }

    /// <summary>
    /// With val true, the terminal panel is reopened and the scroll position saved. Passing false
    /// only hides this panel.
    /// </summary>
    public void CloseSelf(bool val = true)
    {
        gameObject.SetActive(false);
        mIsShow = false;
        if(val)
        {
            OnCloseSelf();
        }
        
    }

    void OnCloseSelf()
    {
        PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.OpenSelf();
        mLastGridPos = mGridRect.transform.localPosition.y;
    }

    void OnOpenSelf()
    {
        // The kind drop-down always starts collapsed when the panel opens.
        mTitleRoot.transform.localScale = Vector3.zero;
        mIsTitleListShow = false;
        PCompSingleTon<DATA_TerminalInfo>.GetIns.ClassifyPackBag();
        if (!mIsInit)
        {
            // On first open the widgets do not exist yet, so UpdateUI is deferred to the
            // coroutine.
            StartCoroutine(InitUIOnOpen());
        }
        else
        {
            UpdateUI();
        }
    }

    /// <summary>
    /// isTitle is true only when a new kind was picked from the drop-down, which skips the key
    /// re-sort. mIsUIUpDone is cleared so UpdateCallback stops binding until InitUI finishes.
    /// </summary>
    public void UpdateUI(bool isTitle = false)
    {
        if(!isTitle)
        {
            FortressKeySort();
        }
        // Classification runs after FortressKeySort has moved key items to the end of the player's
        // item list.
        PCompSingleTon<DATA_TerminalInfo>.GetIns.ClassifyPackBag();
        SetTitleInfo();
        mIsUIUpDone = false;
        StartCoroutine(InitUI());
    }

    void SetTitleInfo()
    {
        mCurBagType = PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedBagKind;
        // If the chosen kind has no name entry, TryGetValue leaves mTitleNameStr null.
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mBagKindDic.TryGetValue(PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedBagKind, out mTitleNameStr);
        mBagTitleNameTxt.text = mTitleNameStr;
        mBagTitleNumTxt.text = PCompSingleTon<DATA_TerminalInfo>.GetIns.GetNumByType(PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedBagKind).ToString();
        mBagTitleArrow.transform.localEulerAngles = Vector3.zero;
    }

    IEnumerator InitUIOnOpen()
    {
        InitTitle();
        InitCells();
        yield return new WaitForEndOfFrame();
        // Set only after the widgets exist and a frame has passed, so UpdateCallback cannot run on
        // an empty widget list.
        mIsInit = true;
        UpdateUI();
    }

    IEnumerator InitUI()
    {
        // Creates only as many new elements as active plus pooled ones fall short of the item
        // count. Example: 12 items, 5 active and 3 pooled gives 12-5-3 = 4 new elements.
        int tempcount = PCompSingleTon<DATA_TerminalInfo>.GetIns.mBagClassifyList[(int)PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedBagKind].Count - mItemElementList.Count - mItemEPoolList.Count;
        if (tempcount >= 0)
        {
            for(int i=0; i<tempcount; i++)
            {
                UI_PackBagElement tempui = new UI_PackBagElement();
                mItemEPoolList.Add(tempui);
            }
        }
        // Moves elements between pool and active list until the active count equals the item
        // count. Example: 12 items with 5 active moves 7 from the pool; 3 items with 5 active
        // returns 2 to the pool.
        tempcount = PCompSingleTon<DATA_TerminalInfo>.GetIns.mBagClassifyList[(int)PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedBagKind].Count - mItemElementList.Count;
        if(tempcount >= 0)
        {
            for(int i=0; i<tempcount; i++)
            {
                mItemElementList.Add(mItemEPoolList[0]);
                mItemEPoolList.RemoveAt(0);
            }
        }
        else
        {
            for(int i=0; i < -tempcount; i++)
            {
                mItemEPoolList.Add(mItemElementList[0]);
                mItemElementList.RemoveAt(0);
            }
        }
        for(int i=0; i< mItemElementList.Count; i++)
        {
            mItemElementList[i].HideUI();
        }

        // Every widget is released here, so UpdateCallback rebinds visible elements from scratch.
        for(int i=0; i< mItemUIList.Count; i++)
        {
            mItemUIList[i].gameObject.SetActive(false);
            mItemUIList[i].mIsUsing = false;
        }
        yield return new WaitForEndOfFrame();

        ResetGridChild();
        mIsUIUpDone = true;
    }

    /// <summary>
    /// Gives each element its item data and a row centre. Element i sits at y = -(i+1)*15 - i*116 -
    /// 58, so the first is at -73 and the second at -204. The grid height for n items is 131*n.
    /// </summary>
    void ResetGridChild()
    {
        mGridHeight = 0;
        for (int i = 0; i < mItemElementList.Count; i++)
        {
            mGridHeight -= mCellSpace;
            mItemElementList[i].SetData(PCompSingleTon<DATA_TerminalInfo>.GetIns.mBagClassifyList[(int)PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedBagKind][i]);
            mItemElementList[i].mPos = new Vector3(0, mGridHeight - mCellSize.y / 2, 0);
            mGridHeight -= mCellSize.y;
        }
        mGridRect.sizeDelta = new Vector2(mGridRect.sizeDelta.x, -mGridHeight);
        mGridRect.localPosition = new Vector3(0, mLastGridPos, 0);
    }

    void ResetChosedShow()
    {
        // Saves the scroll position before clearing highlights on every widget and every element.
        mLastGridPos = mGridRect.transform.localPosition.y;
        for (int i = 0; i < mItemUIList.Count; i++)
        {
            mItemUIList[i].ResetChoseShow();
        }
        for (int i = 0; i < mItemElementList.Count; i++)
        {
            mItemElementList[i].SetChosed(false);
        }
    }

    /// <summary>
    /// Toggles the kind drop-down, refreshing the title entries before showing them. The arrow
    /// turns to 180 degrees when open and back to 0 when closed.
    /// </summary>
    void OnTitleClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);
        if (mIsTitleListShow)
        {
            mIsTitleListShow = false;
            mTitleRoot.localScale = Vector3.zero;
            mBagTitleArrow.transform.localEulerAngles = Vector3.zero;
        }
        else
        {
            UpDateTitleList();
            mIsTitleListShow = true;
            mTitleRoot.localScale = Vector3.one;
            mBagTitleArrow.transform.localEulerAngles = new Vector3(0, 0, 180);
        }
    }

    void UpDateTitleList()
    {
        for(int i=0; i< mPackTitleList.Count; i++)
        {
            mPackTitleList[i].UpDateUI();
        }
    }

    /// <summary>
    /// Called by a title entry after a pick. It compares the stored kind with the data singleton's
    /// chosen kind and rebuilds the list only if the kind changed.
    /// </summary>
    void OnTitleItemChose()
    {
        mIsTitleListShow = false;
        mTitleRoot.localScale = Vector3.zero;
        mBagTitleArrow.transform.localEulerAngles = new Vector3(0, 0, 90);
        if(mCurBagType != PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedBagKind)
        {
            mCurBagType = PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedBagKind;
            UpdateUI(true);
        }
    }

    /// <summary>
    /// Returns the first widget not marked as in use, or null when all 20 are bound.
    /// </summary>
    UI_PackBagItem GetUsableUI()
    {
        for(int i=0; i< mItemUIList.Count; i++)
        {
            if(!mItemUIList[i].mIsUsing)
            {
                return mItemUIList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Each update, an element within five row heights (580 units) of the grid offset gets a widget
    /// if it has none, and one beyond that range is hidden. Example: with a grid y of 500, an
    /// element at -466 gives -34 and is shown, while one at -1500 gives 1000 and is hidden.
    /// </summary>
    override protected void UpdateCallback()
    {
        if (!mIsShow)
        {
            return;
        }
        if (!mIsInit)
        {
            return;
        }
        if(!mIsUIUpDone)
        {
            return;
        }
        for (int i = 0; i < mItemElementList.Count; i++)
        {
            mTempfloat = -(mItemElementList[i].mPos.y + mGridRect.localPosition.y);
            if (mTempfloat < -mCellSize.y * 5)
            {
                if(mItemElementList[i].mIsShow)
                mItemElementList[i].HideUI();
            }
            else if(mTempfloat < mCellSize.y * 5)
            {
                if (!mItemElementList[i].mIsShow)
                {
                    mItemElementList[i].SetUI(GetUsableUI());
                }
            }
            else
            {
                if (mItemElementList[i].mIsShow)
                    mItemElementList[i].HideUI();
            }
        }
    }

    /// <summary>
    /// Pulls every item whose type value is 6 out of the player's item list and sorts them nearest
    /// first. Distance is measured from the main role to each item's latitude and longitude
    /// converted to a game position. The sorted items are then appended after all other items.
    /// </summary>
    void FortressKeySort()
    {
        mKeyList.Clear();

        for (int i = PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList.Count, j = 0; j < i; ++j)
        {
            if ((int)(PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[j].type) == 6)//钥匙类型
            {
                mKeyList.Add(PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[j]);
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList.RemoveAt(j);
                // After RemoveAt the next item shifts into index j, so j steps back and the loop
                // bound is refreshed to the shorter count.
                --j;
                i = PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList.Count;
            }
        }

        // A bubble sort that swaps neighbours whenever the front item is farther away, leaving the
        // nearest key first.
        for (int i = 0; i < mKeyList.Count - 1; i++)
        {
            for (int j = 0; j < mKeyList.Count - 1 - i; j++)
            {
                float mDisFront = (PCompSingleTon<MainRole>.GetIns.transform.position - Common.GamePosOfGps(mKeyList[j].latitude, mKeyList[j].longitude, 0)).magnitude;
                float mDisAfter = (PCompSingleTon<MainRole>.GetIns.transform.position - Common.GamePosOfGps(mKeyList[j + 1].latitude, mKeyList[j + 1].longitude, 0)).magnitude;
                if ( mDisFront > mDisAfter)
                {
                    PackItem packItemTemp = mKeyList[j];
                    mKeyList[j] = mKeyList[j + 1];
                    mKeyList[j + 1] = packItemTemp;
                }
            }
        }
        PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList.AddRange(mKeyList);
    }
}
