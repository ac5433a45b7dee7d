/*
 * Shows the rewards of the currently chosen chest one at a time, each with a name, level,
 * description, kind and rotating model. setData fills cached strings from the item or equipment
 * table, and UpdateUI copies them into the texts and the shared ModelShowCtrl. Opening plays the
 * open animation, and 0.7 seconds later the stop pose re-enables the cover button. Each click
 * awards the current reward and advances the chest's 1-based reward counter. It then either loads
 * the next reward and replays the opening after 0.8 seconds, or closes the panel and calls the
 * chest's BoomShakalaka.
 */
using System;
using System.Collections.Generic;
using Table;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

public class UI_ChestOpenTip : PUISingleTon<UI_ChestOpenTip>
{
    Button mCoverBtn;

    public Item mRewardInfo;
    public Equip mRewardEInfo;

    Animator mChestOpenAntor;

    string mNameStr;
    string mLevelStr;
    string mDecriptionStr;
    string mItemKindStr;
    string mModleStr;

    Text mNameTxt;
    Text mLevelTxt;
    Text mDecriptionTxt;
    Text mItemKindTxt;

    RawImage mRawImage;

    protected override void AwakeCallback()
    {
        SetUILayer(EUIlayer.BaseLayer);
        mUIRoot = (GameObject)PResMgr.GetObj("uiwidget__map_baoxiang_tip01");
        mUIRoot.transform.SetParent(transform, false);
        FindObj();
    }

    void FindObj()
    {
        mCoverBtn = PGetChild(gameObject, "close_Button", true).GetComponent<Button>();
        mCoverBtn.onClick.AddListener(OnCoverBtnClk);

        mChestOpenAntor = mUIRoot.GetComponent<Animator>();

        mNameTxt = PGetChild(gameObject, "name", true).GetComponent<Text>();
        mLevelTxt = PGetChild(gameObject, "lv", true).GetComponent<Text>();
        mDecriptionTxt = PGetChild(gameObject, "neirong", true).GetComponent<Text>();
        mItemKindTxt = PGetChild(gameObject, "kind", true).GetComponent<Text>();

        mRawImage = PGetChild(gameObject, "RawImage", true).GetComponent<RawImage>();
        // Points the shared model renderer at this panel's raw image once, at creation;
        // UI_MapMonsterUI retargets the same renderer to its own image.
        PCompSingleTon<ModelShowCtrl>.GetIns.SetTargetRawImage(mRawImage);
    }

    protected override void OnOpenUI()
    {
        UpdateUI();
        DelayOpenChestTip();
    }

    // 设置宝箱打开的奖励ID
    public void setData(int id)
    {
        // IDs above 1000000 are looked up in the equipment table and all others in the item table,
        // so 1000005 is equipment and 1000000 is an item. Equipment always gets a fixed kind
        // label, while items take theirs from the player's kind dictionary.
        if (id > 1000000)
        {
            mRewardEInfo = Singleton<EquipManager>.Instance.GetItem(id);
            mNameStr = mRewardEInfo.Name;
            mLevelStr = mRewardEInfo.Level.ToString() + "级";
            mDecriptionStr = Global.DivideDescription(mRewardEInfo.Description);
            mItemKindStr = "装备";
            mModleStr = mRewardEInfo.Model;
        }
        else
        {
            mRewardInfo = Singleton<ItemManager>.Instance.GetItem(id);
            mNameStr = mRewardInfo.Name;
            mLevelStr = mRewardInfo.Level.ToString() + "级";
            mDecriptionStr = Global.DivideDescription(mRewardInfo.Description);
            // If the item's kind is not a key in mItemDic, TryGetValue leaves mItemKindStr null.
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mItemDic.TryGetValue((int)mRewardInfo.Kind, out mItemKindStr);
            mModleStr = mRewardInfo.Model;
        }
    }

    void UpdateUI()
    {        
        mNameTxt.text = mNameStr;
        mLevelTxt.text = mLevelStr;
        mDecriptionTxt.text = mDecriptionStr;
        mItemKindTxt.text = mItemKindStr;
        PCompSingleTon<ModelShowCtrl>.GetIns.ShowItemAndRotate(mModleStr);
    }

    void OnCoverBtnClk()
    {
        // The button stays disabled through the close and reopen animations until StayOpenChestTip
        // enables it again, so one shown reward cannot be claimed twice.
        mCoverBtn.interactable = false;
        mChestOpenAntor.Play("map_baoxiang_close");
        // 获得宝箱奖励
        List<int> rewardList = new List<int>();
        rewardList.Clear();
        // mChestRewardNum is a 1-based position in mChestReward, so index num - 1 is the reward
        // currently on screen.
        rewardList.Add(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurChoseChest.mChestReward[PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurChoseChest.mChestRewardNum - 1]);
        PUISingleTon<UI_MainUI>.GetIns.AwardItems(rewardList, PCompSingleTon<MainRole>.GetIns.transform.position);
        PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurChoseChest.mChestRewardNum++;
        // With three rewards, claiming the first moves the counter from 1 to 2 and shows index 1.
        // After the third claim the counter is 4, which exceeds the count, so the panel closes.
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurChoseChest.mChestRewardNum <= PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurChoseChest.mChestReward.Count)
        {
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurChoseChest.RewardPop();
            PUISingleTon<UI_ChestOpenTip>.GetIns.setData(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurChoseChest.mChestReward[PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurChoseChest.mChestRewardNum - 1]);
            Invoke(DelayOpenChestTip, 0.8f);
        }
        else
        {
            CloseUI();
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurChoseChest.BoomShakalaka();
        }
    }

    // 开始打开宝箱动作
    void DelayOpenChestTip()
    {
        // This refresh is what puts the next reward's data, set in OnCoverBtnClk, on screen once
        // the delay elapses.
        UpdateUI();
        mCoverBtn.interactable = false;
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__map_baoxiang_open");
        mChestOpenAntor.Play("map_baoxiang_open");
        Invoke(StayOpenChestTip, 0.7f);
    }
    // 动作停留
    void StayOpenChestTip()
    {
        mChestOpenAntor.Play("map_baoxiang_stop");
        mCoverBtn.interactable = true;
    }
}
