/*
 * Lists the items in DATA_TerminalInfo.mEquipItemDataList in a horizontally scrolling grid. On
 * confirm, it forwards the chosen item to an equip method picked by mCurStrengthenPanel and
 * mCurChoseBox. Each data entry gets a UI_EquipChoseElement holding its data and grid x position,
 * while a fixed set of UI_EquipChoseItem cells, created on the first open, is lent to whichever
 * elements lie near the visible area. Opening fetches the item list and clears the previous
 * choice, then lays elements out in coroutines. UpdateCallback recycles cells each frame, but only
 * once mIsInit and mIsUIUpDone are both set; elements move between a live list and a pool, so they
 * are reused across opens.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine;

public class UI_EquipChosePanel : PUIBase
{
    private Button mCloseBtn;
    private Button mConfirmBtn;
    private RectTransform mMoveGrid;
    /// <summary>
    /// Running x position while RefreshUIListData lays cells out left to right.
    /// </summary>
    private float mPanelWight;

    public bool mIsShow;
    //武器选择列表
    private List<UI_EquipChoseItem> mEquipItemUIList;

    /// <summary>
    /// Spare elements; together with mItemElementList this holds every element created, and
    /// elements only move between the two lists.
    /// </summary>
    private List<UI_EquipChoseElement> mItemEPoolList;
    private List<UI_EquipChoseElement> mItemElementList;

    /// <summary>
    /// Number of cells InitCells makes on the first open, which is also the most UpdateCallback can
    /// show at once.
    /// </summary>
    private int mInitCellCount = 15;

    /// <summary>
    /// Set false by InitUIs and true only after InitCells and a frame wait, so later opens skip
    /// cell creation.
    /// </summary>
    public bool mIsInit;
    /// <summary>
    /// False while InitUI rebuilds, which stops UpdateCallback from working from stale positions.
    /// </summary>
    private bool mIsUIUpDone;

    /// <summary>
    /// Only the x of 178 is read: it is the slot width in ResetGridChild and the unit of the
    /// visibility window in UpdateCallback.
    /// </summary>
    private Vector2 mCellSize = new Vector2(178, 0);
    private float mCellSpace = 10;

    private float mGridWidth;
    private float mGridHeight;
    private float mTempfloat;

    public void InitUIs()
    {
        mEquipItemUIList = new List<UI_EquipChoseItem>();
        mItemEPoolList = new List<UI_EquipChoseElement>();
        mItemElementList = new List<UI_EquipChoseElement>();
        mCloseBtn = PGetChild(gameObject, "CoverBtn").GetComponent<Button>();
        mConfirmBtn = PGetChild(gameObject, "Button_gh").GetComponent<Button>();
        mMoveGrid = PGetChild(gameObject, "MoveGrid").GetComponent<RectTransform>();
        mConfirmBtn.onClick.AddListener(OnConfirmClk);
        mCloseBtn.onClick.AddListener(OnCloseBtnClk);
        mIsInit = false;
    }

    private void OnCloseBtnClk()
    {
        // Puts the selected item back before hiding; there may be no selection, hence the null
        // check.
        if(PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem!=null)
        {
            PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem.ResetPosition();
        }
        CloseSelf();
    }

    public void OpenSelf(bool isTChange=false)
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        transform.localScale = Vector3.one;
        mIsShow = true;
        OnOpenSelf(isTChange);
    }


    public void CloseSelf()
    {
        // Clears the player's change-equip flag on every close, including the one after a confirm.
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsChangeEquip)
        {
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsChangeEquip = false;
        }
        // Hidden by scale, so the object stays active and coroutines started on it keep running.
        transform.localScale = Vector3.zero;
        mIsShow = false;
    }

    private void OnOpenSelf(bool isTChange = false)
    {
        // Refreshes the item list for this open and drops any selection left from an earlier one.
        PCompSingleTon<DATA_TerminalInfo>.GetIns.GetItemsForChose(isTChange);
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem = null;
        // The first open builds cells in a coroutine, while later opens only lay the list out
        // again.
        if (!mIsInit)
        {
            StartCoroutine(InitUIOnOpen());
        }
        else
        {
            UpdateUI();
        }
    }

    IEnumerator InitUIOnOpen()
    {
        InitCells();
        // Waits for the end of the frame after creating the cells, before marking the panel
        // initialised and laying it out.
        yield return new WaitForEndOfFrame();
        mIsInit = true;
        UpdateUI();
    }

    private void InitCells()
    {
        for (int i = 0; i < mInitCellCount; i++)
        {
            GameObject uiobj = PResMgr.GetObj("uiwidget__jianzhu_gezi");
            uiobj.transform.SetParent(mMoveGrid.transform, false);
            UI_EquipChoseItem cellui = uiobj.AddComponent<UI_EquipChoseItem>();
            uiobj.gameObject.SetActive(false);
            mEquipItemUIList.Add(cellui);
        }
    }

    public void UpdateUI()
    {
        // Lowered here and raised at the end of InitUI, so the per-frame update pauses during the
        // rebuild.
        mIsUIUpDone = false;
        StartCoroutine(InitUI());
    }

    IEnumerator InitUI()
    {
        //1.调整元素和格子的一致性
        int tempcount = PCompSingleTon<DATA_TerminalInfo>.GetIns.mEquipItemDataList.Count - mItemElementList.Count - mItemEPoolList.Count;
        // First tops up the pool so that live plus pooled elements reach the data count; with 5
        // items, 2 live and 1 pooled, 2 new elements are made.
        if (tempcount >= 0)
        {
            for (int i = 0; i < tempcount; i++)
            {
                UI_EquipChoseElement tempui = new UI_EquipChoseElement();
                mItemEPoolList.Add(tempui);
            }
        }
        // Then moves elements between the pool and the live list until the live count equals the
        // data count; in that example 3 leave the pool, giving 5 live, while with 1 item and 5
        // live, 4 go back to the pool.
        tempcount = PCompSingleTon<DATA_TerminalInfo>.GetIns.mEquipItemDataList.Count - mItemElementList.Count;
        if (tempcount >= 0)
        {
            for (int i = 0; i < tempcount; i++)
            {
                mItemElementList.Add(mItemEPoolList[0]);
                mItemEPoolList.RemoveAt(0);
            }
        }
        else
        {
            for (int i = 0; i < -tempcount; i++)
            {
                mItemEPoolList.Add(mItemElementList[0]);
                mItemElementList.RemoveAt(0);
            }
        }

        //2.判断元素是否显示
        for (int i = 0; i < mItemElementList.Count; i++)
        {
            // Every element is hidden and every cell is hidden and marked free, so UpdateCallback
            // hands cells out afresh from the new positions.
            mItemElementList[i].HideUI();
        }
        for (int i = 0; i < mEquipItemUIList.Count; i++)
        {
            mEquipItemUIList[i].gameObject.SetActive(false);
            mEquipItemUIList[i].mIsUsing = false;
        }
        // ResetGridChild runs a frame later, after the cleared cells have been hidden.
        yield return new WaitForEndOfFrame();
        ResetGridChild();
        mIsUIUpDone = true;
    }

    private void ResetGridChild()
    {
        // Places elements right to left at negative x, with 10 of spacing and 178 of width per
        // slot, then sizes and shifts the grid by the total; with two items, element 0 sits at
        // -188 and element 1 at -376, and the grid gets width 376 and x 376.
        mGridWidth = 0;
        for (int i = 0; i < mItemElementList.Count; i++)
        {
            mGridWidth = mGridWidth - mCellSpace;
            // Element i takes data entry i, so element order follows the data list.
            mItemElementList[i].SetData(PCompSingleTon<DATA_TerminalInfo>.GetIns.mEquipItemDataList[i]);
            mItemElementList[i].mPos = new Vector3(mGridWidth - mCellSize.x, 0, 0);
            mGridWidth = mGridWidth - mCellSize.x;
        }
        mMoveGrid.sizeDelta = new Vector2(-mGridWidth, mMoveGrid.sizeDelta.y);
        mMoveGrid.transform.localPosition = new Vector3(-mGridWidth, this.mMoveGrid.transform.localPosition.y, this.mMoveGrid.transform.localPosition.z);
    }

    IEnumerator CreateEquipList()
    {
        //1.添加元素
        int tempcount = PCompSingleTon<DATA_TerminalInfo>.GetIns.mEquipItemDataList.Count - mEquipItemUIList.Count;
        if (tempcount > 0)
        {
            for (int i = 0; i < tempcount; i++)
            {
                GameObject uiobj = PResMgr.GetObj("uiwidget__jianzhu_gezi");
                uiobj.transform.SetParent(mMoveGrid.transform, false);
                UI_EquipChoseItem tempitem = uiobj.AddComponent<UI_EquipChoseItem>();
                mEquipItemUIList.Add(tempitem);
            }
        }
        else if (tempcount < 0)
        {
            tempcount = -tempcount;
            for (int i = 0; i < tempcount; i++)
            {
                Destroy(mEquipItemUIList[0].gameObject);
                mEquipItemUIList.RemoveAt(0);
            }
        }
       
        yield return new WaitForEndOfFrame();
        RefreshUIListData();
    }

    private void RefreshUIListData()
    {
        mPanelWight = 10;
        // Sorts the shared data list in place by equip table Level, highest first, with a bubble
        // sort; lists of one or two entries keep their order.
        if(PCompSingleTon<DATA_TerminalInfo>.GetIns.mEquipItemDataList.Count>2)
        {
            for(int i=0;i< PCompSingleTon<DATA_TerminalInfo>.GetIns.mEquipItemDataList.Count-1;i++)
            {
                for (int j = 0; j < PCompSingleTon<DATA_TerminalInfo>.GetIns.mEquipItemDataList.Count - 1 - i; j++)
                {
                    if (Singleton<Table.EquipManager>.Instance.GetItem((int)PCompSingleTon<DATA_TerminalInfo>.GetIns.mEquipItemDataList[j].tbId).Level < Singleton<Table.EquipManager>.Instance.GetItem((int)PCompSingleTon<DATA_TerminalInfo>.GetIns.mEquipItemDataList[j + 1].tbId).Level)
                    {
                        PackItem _item = PCompSingleTon<DATA_TerminalInfo>.GetIns.mEquipItemDataList[j];
                        PCompSingleTon<DATA_TerminalInfo>.GetIns.mEquipItemDataList[j] = PCompSingleTon<DATA_TerminalInfo>.GetIns.mEquipItemDataList[j+1];
                        PCompSingleTon<DATA_TerminalInfo>.GetIns.mEquipItemDataList[j + 1] = _item;
                    }
                }
            }
        }
        int id;
        for (int i = 0; i < PCompSingleTon<DATA_TerminalInfo>.GetIns.mEquipItemDataList.Count; i++)
        {
            id = (int)PCompSingleTon<DATA_TerminalInfo>.GetIns.mEquipItemDataList[i].tbId;
            // For example, 5 owned with 2 already equipped shows 3.
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTEquipedDic.ContainsKey(id))
            {
                // Shows the count left after subtracting what is already equipped.
                int stnum = (int)PCompSingleTon<DATA_TerminalInfo>.GetIns.mEquipItemDataList[i].num - PCompSingleTon<DATA_PlayerInfo>.GetIns.mTEquipedDic[id];
                mEquipItemUIList[i].SetData(PCompSingleTon<DATA_TerminalInfo>.GetIns.mEquipItemDataList[i], stnum, true);
            }
            else
            {
                // -1 is passed for items that have no entry in mTEquipedDic.
                mEquipItemUIList[i].SetData(PCompSingleTon<DATA_TerminalInfo>.GetIns.mEquipItemDataList[i], -1, true);
            }
            // Each cell starts 10 past the previous one and advances by its own mWight; a final 10
            // margin is added, and the grid scrolls back to x 0.
            mPanelWight += 10;
            mEquipItemUIList[i].transform.localPosition = new Vector3(mPanelWight, -70, 0);
            mPanelWight += mEquipItemUIList[i].mWight;
        }
        mPanelWight += 10;
        mMoveGrid.sizeDelta = new Vector2(mPanelWight, mMoveGrid.sizeDelta.y);
        mMoveGrid.transform.localPosition = new Vector3(0, this.mMoveGrid.transform.localPosition.y, this.mMoveGrid.transform.localPosition.z);
    }

    private void OnConfirmClk()
    {
        if(PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem != null)
        {
            // A selection whose count is 0 or less is ignored without a message; with no
            // selection, a tip from the string table is shown.
            if ((int)PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem.mItemInfo.num> 0)
            {
                OnConfirmChose();
            }
        }
        else
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(Singleton<Table.StrDicManager>.Instance.GetItem(295).Str);
        }
    }

    private void OnConfirmChose()
    {
        if (PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem != null)
        {
            PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem.ResetPosition();
        }
        // mCurStrengthenPanel picks the target panel, and the 1-based mCurChoseBox picks the
        // method: boxes 1 to 7 for the AR site window, 1 to 5 for the terminal equipment window;
        // any other value just closes the panel.
        if(PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurStrengthenPanel == EStrengthenWindowTpye.ARSiteWindow)
        {
            if (PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurChoseBox == 1)
            {
                PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mAREquip.EquipEquipment1();
            }
            else if (PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurChoseBox == 2)
            {
                PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mAREquip.EquipEquipment2();
            }
            else if (PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurChoseBox == 3)
            {
                PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mAREquip.EquipEquipment3();
            }
            else if (PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurChoseBox == 4)
            {
                PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mAREquip.EquipEquipment4();
            }
            else if (PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurChoseBox == 5)
            {
                PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mAREquip.EquipEquipment5();
            }
            else if (PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurChoseBox == 6)
            {
                PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mAREquip.EquipEquipment6();
            }
            else if (PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurChoseBox == 7)
            {
                PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mAREquip.EquipEquipment7();
            }
        }
        else if(PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurStrengthenPanel == EStrengthenWindowTpye.TerminalEquipWindow)
        {
            if (PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurChoseBox == 1)
            {
                PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mTEquip.EquipEquipment1();
            }
            else if (PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurChoseBox == 2)
            {
                PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mTEquip.EquipEquipment2();
            }
            else if (PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurChoseBox == 3)
            {
                PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mTEquip.EquipEquipment3();
            }
            else if (PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurChoseBox == 4)
            {
                PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mTEquip.EquipEquipment4();
            }
            else if (PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurChoseBox == 5)
            {
                PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mTEquip.EquipEquipment5();
            }
        }
        

        // Closing here also clears mIsChangeEquip through CloseSelf.
        CloseSelf();
    }

    //获取一个可以使用的UI
    private UI_EquipChoseItem GetUsableUI()
    {
        // Returns the first free cell, or null once all cells are lent out.
        for (int i = 0; i < mEquipItemUIList.Count; i++)
        {
            if (!mEquipItemUIList[i].mIsUsing)
            {
                return mEquipItemUIList[i];
            }
        }
        return null;
    }

    protected override void UpdateCallback()
    {
        if (!mIsShow)
        {
            return;
        }
        if (!mIsInit)
        {
            return;
        }
        if (!mIsUIUpDone)
        {
            return;
        }
        for (int i = 0; i < mItemElementList.Count; i++)
        {
            // mTempfloat is the element's grid x plus the grid offset, negated; only elements
            // within three cell widths, 534, either side keep a cell, so with the grid at 376 the
            // element at -188 gives -188 and stays shown.
            mTempfloat = -(this.mItemElementList[i].mPos.x + mMoveGrid.localPosition.x);
            if (mTempfloat < -this.mCellSize.x * 3)
            {
                if (this.mItemElementList[i].mIsShow)
                {
                    this.mItemElementList[i].HideUI();
                }
            }
            else if (mTempfloat < this.mCellSize.x * 3)
            {
                // Only elements without a cell ask for one, so a shown element is never given a
                // second; if every cell is already lent out, SetUI receives null.
                if (!this.mItemElementList[i].mIsShow)
                {
                    this.mItemElementList[i].SetUI(GetUsableUI());
                }
            }
            else
            {
                if (this.mItemElementList[i].mIsShow)
                {
                    this.mItemElementList[i].HideUI();
                }
            }
        }
       
    }
}
