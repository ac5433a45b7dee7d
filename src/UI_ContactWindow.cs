/*
 * Builds and drives a contacts window with two tabs, a personal-contact tab backed by a
 * `UI_PersonalContact` component and a guild tab. `StartInitUI` must run once first: its coroutine
 * loads the panel, finds and wires the tab buttons, selects the personal tab, then hides the
 * window and sets `mIsInitDone` one frame later. Each tab has two marker objects; `ResetChoose`
 * puts every tab in its unselected look, and a click then flips its own pair. The selected tab is
 * stored as `mFriendListChannel` on the shared `DATA_ChatContactInfo` singleton, which `OnOpenUI`
 * reads to decide whether to refresh the friend list.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UI_ContactWindow : PUISingleTon<UI_ContactWindow>
{
    /// <summary>
    /// Per tab, `Choosen2` is shown when the tab is selected and `Choosen1` when it is not.
    /// </summary>
    GameObject mPersonalContacBtn_Choosen1, mPersonalContacBtn_Choosen2;
    GameObject mGuildInfoBtn_Choosen1, mGuildInfoBtn_Choosen2;
    public UI_PersonalContact mUIPersonalContac;
    public Button mPersonalContacBtn;
    public Button mGuildInfoBtn;
    /// <summary>
    /// Reset to false on every open; while false, the guild tab only shows a system message.
    /// </summary>
    bool misHaveGuild = false;
    /// <summary>
    /// Set true only after the init coroutine has waited a frame, so callers can poll it before
    /// opening the window.
    /// </summary>
    public bool mIsInitDone = false;

    protected override void AwakeCallback()
    {
        base.mUIType = EUIType.Normal;
        base.SetNotDestroy();
        base.SetUILayer(EUIlayer.Layer0);
        mIsInitDone = false;
    }

    public void StartInitUI()
    {
        this.StartCoroutine(InitUIs());
    }

    IEnumerator InitUIs()
    {
        this.mUIRoot = PResMgr.GetObj("uipanel__new_tongxunlu");
        mUIRoot.transform.SetParent(this.transform, false);
        // The "geren" child is activated before `FindObj` adds `UI_PersonalContact` to it and
        // before that component's init calls run.
        this.PGetChild(this.gameObject, "geren", true).SetActive(true);
        FindObj();
        this.mUIPersonalContac.InitUIs();
        mUIPersonalContac.InitContactObjs();
        ResetChoose();
        mPersonalContacBtn_Choosen2.SetActive(true);
        mPersonalContacBtn_Choosen1.SetActive(false);
        yield return new WaitForEndOfFrame();
        mIsInitDone = true;
        // The window is hidden once built; it is shown later through the normal open path.
        this.PSetActive(this.gameObject, false);
    }
    void FindObj()
    {
        this.mUIPersonalContac = this.PGetChild(this.gameObject, "geren", true).AddComponent<UI_PersonalContact>();
        this.mPersonalContacBtn = this.PGetChild(this.gameObject, "fl_geren", true).GetComponent<Button>();
        this.mGuildInfoBtn = this.PGetChild(this.gameObject, "fl_gonghui", true).GetComponent<Button>();
        this.mPersonalContacBtn.onClick.AddListener(OnPersonalContacBtnClk);
        this.mGuildInfoBtn.onClick.AddListener(OnGuildInfoBtnClk);

        this.mPersonalContacBtn_Choosen1 = this.PGetChild(this.PGetChild(this.gameObject, "fl_geren", true), "xz01", true);
        this.mPersonalContacBtn_Choosen2 = this.PGetChild(this.PGetChild(this.gameObject, "fl_geren", true), "xz02", true);
        this.mGuildInfoBtn_Choosen1 = this.PGetChild(this.PGetChild(this.gameObject, "fl_gonghui", true), "xz01", true);
        this.mGuildInfoBtn_Choosen2 = this.PGetChild(this.PGetChild(this.gameObject, "fl_gonghui", true), "xz02", true);
    }
    protected override void OnOpenUI()
    {
        // The friend list is refreshed only when the personal tab was the last one selected.
        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mFriendListChannel == EFriendListType.PersonalContac)
        {
            PCompSingleTon<DATA_ChatContactInfo>.GetIns.RefreshFriendList();
            this.mUIPersonalContac.UpdateUITip();
        }
        this.misHaveGuild = false;
    }
    public void UpDateUI()
    {
    }
    void OnPersonalContacBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
        // Moving the clicked tab to last sibling makes it draw above the other tab button.
        this.mPersonalContacBtn.transform.SetAsLastSibling();
        ResetChoose();
        mPersonalContacBtn_Choosen2.SetActive(true);
        mPersonalContacBtn_Choosen1.SetActive(false);
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mFriendListChannel = EFriendListType.PersonalContac;
    }
    void OnGuildInfoBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
        if (this.misHaveGuild == false)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(136);
        }
        else
        {
            this.mGuildInfoBtn.transform.SetAsLastSibling();
            ResetChoose();
            mGuildInfoBtn_Choosen2.SetActive(true);
            mGuildInfoBtn_Choosen1.SetActive(false);
            PCompSingleTon<DATA_ChatContactInfo>.GetIns.mFriendListChannel = EFriendListType.GuildInfo;
        }
    }
    protected override void OnCloseUI()
    {
        // Assets are unloaded only when the head-image dictionary was flagged as changed, and the
        // flag is cleared so the next close skips the unload.
        if (PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDicChange == true)
        {
            Resources.UnloadUnusedAssets();
            PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDicChange = false;
        }
    }
    void ResetChoose()
    {
        mPersonalContacBtn_Choosen1.SetActive(true);
        mPersonalContacBtn_Choosen2.SetActive(false);
        mGuildInfoBtn_Choosen1.SetActive(true);
        mGuildInfoBtn_Choosen2.SetActive(false);
    }
}
