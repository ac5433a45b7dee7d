/*
 * Drives a contact screen with two views, the contact list and a list of incoming friend
 * applications, plus a popup for sending a friend request by player id. The views and popup are
 * shown and hidden by setting their scale to one or zero. The contact list keeps one positioned
 * placeholder per contact, and each frame UpdateCallback lends one of a fixed set of row widgets
 * only to placeholders near the viewport. InitUIs must run first, and rows are lent only after
 * InitContactObjs has set mIsInit and a rebuild from UpDateContack has set mIsUIUpDone.
 * mPanelHeight is shared by both list rebuilds, and each one resets it before use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using Table;

public class UI_PersonalContact : PUIBase
{
    /// <summary>
    /// Placeholders currently bound to contact data, in the same order as the contact data list.
    /// </summary>
    List<UI_ContactElement> mContactList;
    /// <summary>
    /// Spare placeholders; they are moved between this list and mContactList and are never
    /// destroyed.
    /// </summary>
    List<UI_ContactElement> mContactPoolList;

    RectTransform mMoveGrid;
    GridLayoutGroup mGridLayoutGroup;
    /// <summary>
    /// Row pitch is mCellSpace plus mCellUIHeight, 130 units with these defaults.
    /// </summary>
    private float mCellUIHeight = 120;
    private float mCellSpace = 10;

    /// <summary>
    /// Fixed set of row widgets lent to placeholders, created by InitContactObjs.
    /// </summary>
    List<UI_ContactElementUI> mContactUIList;
    List<UI_ContactAddItem> mContactAddList;
    private RectTransform mAddMoveGrid;

    RectTransform mContactPanel;
    RectTransform mAddContactPanel;
    RectTransform mAddNewFriendPanel;
    GameObject mAlphabet;

    Button mSendAddFriendBtn;

    Button mAddNewFriendBtn;
    Button mAddNewFriendNewBtn;
    Button mNewContactBtn;
    Button mBackToContactBtn;
    Button mSendAddCoverBtn;

    Text mInputAddIdTxt;
    Text mSendAddBtnTxt;
    InputField mSendAddFriendTxt;
    float mPanelHeight;

    public void InitUIs()
    {
        mContactList = new List<UI_ContactElement>();
        mContactAddList = new List<UI_ContactAddItem>();
        mContactUIList = new List<UI_ContactElementUI>();
        mContactPoolList = new List<UI_ContactElement>();

        mMoveGrid = PGetChild(gameObject, "MoveGrid").GetComponent<RectTransform>();
        // Starts the content at half a cell tall, 60 units, until the first layout pass sets the
        // real height.
        mMoveGrid.sizeDelta = new Vector2(mMoveGrid.sizeDelta.x, mCellUIHeight*0.5f);

        mGridLayoutGroup = mMoveGrid.GetComponent<GridLayoutGroup>();
        // The layout group stays off because InitContactElement places each placeholder itself.
        mGridLayoutGroup.enabled = false;

        mAddMoveGrid = PGetChild(gameObject, "AddMoveGrid").GetComponent<RectTransform>();

        mSendAddFriendBtn = PGetChild(gameObject, "cjgh").GetComponent<Button>();
        mSendAddFriendBtn.onClick.AddListener(OnSendAddFriendBtnClk);
        mSendAddFriendBtn.interactable = false;
        mSendAddFriendTxt = PGetChild(gameObject, "InputField").GetComponent<InputField>();
        mSendAddFriendTxt.onValueChange.AddListener(OnSendAddFriendTxtChg);

        mAddNewFriendBtn = PGetChild(gameObject, "jia_Button").GetComponent<Button>();
        mAddNewFriendBtn.onClick.AddListener(onAddNewFriendBtnClk);
        mNewContactBtn = PGetChild(gameObject, "Newpy").GetComponent<Button>();
        mNewContactBtn.onClick.AddListener(OnNewContactBtnClk);
        mAddNewFriendNewBtn = PGetChild(gameObject, "new_Button").GetComponent<Button>();
        mAddNewFriendNewBtn.onClick.AddListener(OnNewContactBtnClk);
        mBackToContactBtn = PGetChild(gameObject, "ButtonBack").GetComponent<Button>();
        mBackToContactBtn.onClick.AddListener(OnBackToContactBtnClk);
        mSendAddCoverBtn = PGetChild(PGetChild(gameObject, "tj_lianxiren"),"CoverBtn").GetComponent<Button>();
        mSendAddCoverBtn.onClick.AddListener(OnSendAddCoverBtnClk);
        mInputAddIdTxt = PGetChild(PGetChild(gameObject,"tj_lianxiren"),"Placeholder").GetComponent<Text>();
        mInputAddIdTxt.text = Singleton<StrDicManager>.Instance.GetItem(344).Str;
        mSendAddBtnTxt = PGetChild(mSendAddFriendBtn.gameObject,"Text").GetComponent<Text>();
        mSendAddBtnTxt.text = "请求加为好友";

        mContactPanel = PGetChild(gameObject, "ContactItemList").GetComponent<RectTransform>();
        mAddContactPanel = PGetChild(gameObject, "ContactAddList").GetComponent<RectTransform>();
        mAddNewFriendPanel = PGetChild(gameObject,"tj_lianxiren").GetComponent<RectTransform>();
        // The popup is activated but scaled to zero, so it starts hidden and is later shown by
        // scaling alone.
        mAddNewFriendPanel.gameObject.GSetActive(true);
        mAddNewFriendPanel.localScale = Vector3.zero;
        mAlphabet = PGetChild(gameObject, "zimu");
        ChangeToCantact();
        mAddNewFriendPanel.localScale = Vector3.zero;

        mNewFApplyTip = PGetChild(gameObject, "tishi");
        mNewFApplyTxt = PGetChild(mNewFApplyTip, "Text").GetComponent<Text>();
    }
    private void OnSendAddFriendBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
        //SendAddFriend
        JsonData data = new JsonData();
        // The typed id goes through CancelConfusionId before it is sent as request 56, which has
        // no callback.
        int tempid = mSendAddFriendTxt.text.ToInt();
        data["applyPlayerId"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.CancelConfusionId(tempid);
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(56, data, null);
        // Scaling to zero closes the popup right after sending.
        mAddNewFriendPanel.localScale = Vector3.zero;
    }
    private void OnSendAddFriendTxtChg(string str)
    {
        // The send button is usable only while the field holds text.
        if (!string.IsNullOrEmpty(mSendAddFriendTxt.text))
        {
            mSendAddFriendBtn.interactable = true;
        }
        else if (string.IsNullOrEmpty(mSendAddFriendTxt.text))
        {
            mSendAddFriendBtn.interactable = false;
        }
    }
    private void onAddNewFriendBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
        mAddNewFriendPanel.localScale = Vector3.one;
        mIsAddNewOpen = true;
        // If the field held text, clearing it triggers the value-change listener, which disables
        // the send button.
        mSendAddFriendTxt.text = string.Empty;
    }
    private void OnNewContactBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
        ChangeToAdd();
        // Opening the application view also clears the pending-application flag and hides its tip.
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.RefreshAddFriendList();
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mIsHaveFriendApply = false;
        mNewFApplyTip.SetActive(false);
    }
    private void OnBackToContactBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
        ChangeToCantact();
    }
    private void OnSendAddCoverBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
        mAddNewFriendPanel.localScale = Vector3.zero;
        mIsAddNewOpen = false;
    }
    public void UpDateContack()
    {
        // Clearing this flag stops UpdateCallback from lending widgets until the rebuild has
        // finished its layout.
        mIsUIUpDone = false;
        // Before InitContactObjs has run, the rebuild starts one frame later through
        // InitContactUI.
        if (!mIsInit)
        {
            StartCoroutine(InitContactUI());
        }
        else
        {
            StartCoroutine(InitContactElement());
        }
    }
    public void InitContactObjs()
    {
        // Twenty widgets are made up front, all inactive; UpdateCallback's window spans 16 cell
        // heights, about 15 rows at a 130 pitch.
        for (int i = 0; i < 20; i++)
        {
            GameObject tempobj = PResMgr.GetObj("uiwidget__new_siliao_lie");
            tempobj.transform.SetParent(mMoveGrid.transform, false);
            tempobj.SetActive(false);
            UI_ContactElementUI tempcomp = tempobj.AddComponent<UI_ContactElementUI>();
            mContactUIList.Add(tempcomp);
        }
        mIsInit = true;
    }
    IEnumerator InitContactUI()
    {
        yield return new WaitForEndOfFrame();

        StartCoroutine(InitContactElement());
    }

    IEnumerator InitContactElement()
    {
        // New placeholders are made only for the shortfall. For example, 30 contacts with 10 bound
        // and 5 spare create 15; a negative result creates none.
        int tempcount = PCompSingleTon<DATA_ChatContactInfo>.GetIns.mMyContactInfoList.Count - mContactList.Count - mContactPoolList.Count;
        if (tempcount >= 0)
        {
            for (int i = 0; i < tempcount; i++)
            {
                GameObject tempobj = new GameObject("Contact");
                RectTransform tempr = tempobj.AddComponent<RectTransform>();
                tempr.anchorMax = new Vector2(0.5f, 1);
                tempr.anchorMin = new Vector2(0.5f, 1);
                tempobj.transform.SetParent(mMoveGrid.transform, false);
                UI_ContactElement tempui = tempobj.AddComponent<UI_ContactElement>();
                mContactPoolList.Add(tempui);
            }
        }

        // Moves the difference between data and bound placeholders from the front of the spare
        // list, or back to it when negative. With 30 contacts and 10 bound, 20 are taken from 20
        // spares.
        tempcount = PCompSingleTon<DATA_ChatContactInfo>.GetIns.mMyContactInfoList.Count - mContactList.Count;
        if (tempcount >= 0)
        {
            for (int i = 0; i < tempcount; i++)
            {
                mContactList.Add(mContactPoolList[0]);
                mContactPoolList.RemoveAt(0);
            }
        }
        else
        {
            for (int i = 0; i < -tempcount; i++)
            {
                mContactPoolList.Add(mContactList[0]);
                mContactList.RemoveAt(0);
            }
        }

        // Every placeholder is hidden and every widget released, so UpdateCallback lends widgets
        // again from a clean state.
        for (int i = 0; i < mContactList.Count; i++)
        {
            mContactList[i].HideUI();
        }
        for (int i = 0; i < mContactUIList.Count; i++)
        {
            mContactUIList[i].gameObject.SetActive(false);
            mContactUIList[i].mIsUsing = false;
        }

        // Binding by index relies on the step above, which made the bound count equal the contact
        // data count.
        RefreshContactData();

        yield return new WaitForEndOfFrame();
        // Stacks rows downward, each a gap then a cell, with the placeholder at the cell centre.
        // Row 0 sits at -70 and row 1 at -200, and 3 rows give a content height of 390.
        mPanelHeight = 0;
        for (int i = 0; i < mContactList.Count; i++)
        {
            mPanelHeight -= mCellSpace;
            mContactList[i].transform.localPosition = new Vector3(40, mPanelHeight - mCellUIHeight / 2, 0);
            mPanelHeight -= mCellUIHeight;
        }
        mMoveGrid.sizeDelta = new Vector2(mMoveGrid.sizeDelta.x, -mPanelHeight);
        mIsUIUpDone = true;
    }
    public void RefreshContactData()
    {
        // Placeholder i shows contact data entry i.
        for (int i = 0; i < mContactList.Count; i++)
        {
            mContactList[i].SetData(PCompSingleTon<DATA_ChatContactInfo>.GetIns.mMyContactInfoList[i]);
        }
    }
    public void UpDateContackAdd()
    {
        StartCoroutine(InitContactAddUI());
    }
    IEnumerator InitContactAddUI()
    {
        // Positive difference means items to create, negative means items to destroy from the
        // front; unlike contact placeholders, these are not pooled.
        int tempcount = PCompSingleTon<DATA_ChatContactInfo>.GetIns.mApplayContactInfoList.Count - mContactAddList.Count;

        // The add list height is 60 plus one cell for each item held in the list. For
        // example, 2 items give 300.
        mPanelHeight = 60;//大了这个值锚点就穿透了
        if (tempcount > 0)
        {
            for (int i = 0; i < tempcount; i++)
            {
                GameObject tempobj = Instantiate<GameObject>(PCompSingleTon<WindowUIManager>.GetIns.mContactADDUI);
                tempobj.transform.SetParent(mAddMoveGrid.transform, false);
                tempobj.SetActive(true);
                mPanelHeight += mCellUIHeight;
                // The height is set in the loop and set again after it from the final count.
                mAddMoveGrid.sizeDelta = new Vector2(mAddMoveGrid.sizeDelta.x, mPanelHeight);
                UI_ContactAddItem tempcomp = tempobj.AddComponent<UI_ContactAddItem>();
                mContactAddList.Add(tempcomp);
            }
        }
        else if (tempcount < 0)
        {
            tempcount = -tempcount;
            for (int i = 0; i < tempcount; i++)
            {
                Destroy(mContactAddList[0].gameObject);
                mContactAddList.RemoveAt(0);
            }
        }
        mPanelHeight = 60 + mContactAddList.Count * mCellUIHeight;
        mAddMoveGrid.sizeDelta = new Vector2(mAddMoveGrid.sizeDelta.x, mPanelHeight);
        // Data is bound one frame after the items are created.
        yield return new WaitForEndOfFrame();
        RefreshContactAddData();
    }
    public void RefreshContactAddData()
    {
        for (int i = 0; i < mContactAddList.Count; i++)
        {
            // Item i shows application entry i, so the item count must not exceed the data count.
            mContactAddList[i].SetData(PCompSingleTon<DATA_ChatContactInfo>.GetIns.mApplayContactInfoList[i]);
        }
    }

    private void ChangeToAdd()
    {
        mIsAddOpen = true;
        // Only this view switch activates the add panel; the switch back hides it by scale and
        // leaves it active.
        if (!mAddContactPanel.gameObject.activeSelf)
        {
            mAddContactPanel.gameObject.SetActive(true);
        }
        mAddContactPanel.transform.localScale = Vector3.one;
        mContactPanel.transform.localScale = Vector3.zero;
        mAlphabet.transform.localScale = Vector3.zero;
        mAddNewFriendBtn.transform.localScale = Vector3.zero;
        mNewContactBtn.transform.localScale = Vector3.zero;
    }
    /// <summary>
    /// Shows the contact view, the alphabet bar and both header buttons, and hides the application
    /// list.
    /// </summary>
    private void ChangeToCantact()
    {
        mIsAddOpen = false;
        mAddContactPanel.transform.localScale = Vector3.zero;
        mContactPanel.transform.localScale = Vector3.one;
        mAlphabet.transform.localScale = Vector3.one;
        mAddNewFriendBtn.transform.localScale = Vector3.one;
        mNewContactBtn.transform.localScale = Vector3.one;
    }
    public bool mIsAddOpen;
    /// <summary>
    /// Set when the popup is opened and cleared when its cover is clicked.
    /// </summary>
    bool mIsAddNewOpen;
    GameObject mNewFApplyTip;
    Text mNewFApplyTxt;
    /// <summary>
    /// Shows the tip and its count only while the flag is set; clearing it happens in
    /// OnNewContactBtnClk.
    /// </summary>
    public void UpdateUITip()
    {
        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mIsHaveFriendApply)
        {
            mNewFApplyTip.SetActive(true);
            mNewFApplyTxt.text = PCompSingleTon<DATA_ChatContactInfo>.GetIns.GetApplyContactListCount();
        }
    }
    bool mIsInit;
    protected override void UpdateCallback()
    {
        if (!mIsInit)
        {
            return;
        }
        if (!mIsUIUpDone)
        {
            return;
        }


        for (int i = 0; i < mContactList.Count; i++)
        {
            // Distance of a row below the top of the view, positive downward. With the grid at 0,
            // row 0 gives 70; with the grid scrolled to 1000 it gives -930.
            mTempfloat = -(mContactList[i].transform.localPosition.y + mMoveGrid.localPosition.y);
            // Rows more than 8 cells, 960 units, above the top lose their widget.
            if (mTempfloat < -mCellUIHeight*8)
            {
                if (mContactList[i].mIsShow)
                {
                    mContactList[i].HideUI();
                }
            }
            else if(mTempfloat < mCellUIHeight * 8)
            {
                if (!mContactList[i].mIsShow)
                {
                    mContactList[i].SetUI(GetUsableUI());
                }
            }
            else
            {
                if (mContactList[i].mIsShow)
                {
                    mContactList[i].HideUI();
                }
            }
        }
    }

    private float mTempfloat;
    private bool mIsUIUpDone;
    /// <summary>
    /// Returns the first widget that is neither marked in use nor active, or null when all are
    /// taken.
    /// </summary>
    private UI_ContactElementUI GetUsableUI()
    {
        for (int i = 0; i < mContactUIList.Count; i++)
        {
            if (!mContactUIList[i].mIsUsing && !mContactUIList[i].gameObject.activeSelf)
            {
                return mContactUIList[i];
            }
        }
        return null;
    }
}
