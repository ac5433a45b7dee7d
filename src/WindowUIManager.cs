/*
 * Builds chat UI templates and a pool of private-chat items, then starts four windows' own
 * initialisation and reports through mIsInitDone when all of them have finished. StartInitWindowUI
 * runs InitUIs as a coroutine, and UpdateCallback polls the windows each frame once mIsStartLoad
 * is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WindowUIManager : PCompSingleTon<WindowUIManager>
{
    /// <summary>
    /// 界面预制体加载结束
    /// </summary>
    public bool mIsInitDone = false;



    public GameObject mPrivateChatItemUI;
    public GameObject mPublicChatItemUI;
    public GameObject mContactADDUI;

    /// <summary>
    /// 私聊对象池
    /// </summary>
    public List<UI_PrivateChatInfo> mPrivateChatUIPoolList;

    protected override void AwakeCallback()
    {
        mPrivateChatUIPoolList = new List<UI_PrivateChatInfo>();
        mIsInitDone = false; 
    }

    public void StartInitWindowUI()
    {
        StartCoroutine(InitUIs());
    }

    bool mIsStartLoad = false;
    /// <summary>
    /// Templates are parented under this object keeping their local transform and then deactivated.
    /// Each pooled copy is cloned from the inactive private-chat template, so it starts inactive,
    /// and gets a UI_PrivateChatInfo; the pool size is mGroupChatInfoCount at this moment.
    /// </summary>
    IEnumerator InitUIs()
    {
        mPublicChatItemUI = PResMgr.GetObj("uiwidget__gg_liaotian_lie");
        mPublicChatItemUI.transform.SetParent(this.transform, false);
        mPublicChatItemUI.SetActive(false);

        mPrivateChatItemUI = PResMgr.GetObj("uiwidget__siliao_liaotian_lie");
        mPrivateChatItemUI.transform.SetParent(this.transform, false);
        mPrivateChatItemUI.SetActive(false);

        mContactADDUI = PResMgr.GetObj("uipanel__new_friend_lie");
        mContactADDUI.transform.SetParent(this.transform, false);
        mContactADDUI.SetActive(false);

        //跟据列表数量生成
        for (int i = 0; i < PCompSingleTon<DATA_ChatContactInfo>.GetIns.mGroupChatInfoCount;i++)
        {
            GameObject tempobj = Instantiate(PCompSingleTon<WindowUIManager>.GetIns.mPrivateChatItemUI);
            tempobj.transform.SetParent(this.transform, false);
            UI_PrivateChatInfo tempcomp = tempobj.AddComponent<UI_PrivateChatInfo>();
            mPrivateChatUIPoolList.Add(tempcomp);
        }

        yield return new WaitForEndOfFrame();
        PUISingleTon<UI_ContactWindow>.GetIns.StartInitUI();
        PUISingleTon<UI_HunterInfo>.GetIns.StartInitUI();
        PUISingleTon<UI_TerminalWindow>.GetIns.StartInitUI();
        PUISingleTon<UI_ChatWindow>.GetIns.StartInitUI();
        // mIsStartLoad gates the polling, so mIsInitDone cannot turn true before the four windows
        // have started their init.
        mIsStartLoad = true;
    }

    protected override void UpdateCallback()
    {
        if (mIsStartLoad)
        {
            if ( // 是否全部加载完
                PUISingleTon<UI_ContactWindow>.GetIns.mIsInitDone
                && PUISingleTon<UI_HunterInfo>.GetIns.mIsInitDone
                && PUISingleTon<UI_TerminalWindow>.GetIns.mIsInitDone
                && PUISingleTon<UI_ChatWindow>.GetIns.mIsInitDone)
            {
                // Stays true once set; nothing here resets it.
                mIsInitDone = true;
            }
        }       
    }
}
