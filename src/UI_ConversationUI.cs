/*
 * Pooled row view for one conversation in the private chat list. On awake it caches its children
 * and adds a LongPressBtn next to the normal button. SetData draws the contact name, a
 * 10-character preview and time of the last message, the unread badge and the head sprite. It uses
 * a highlighted style when the row was just clicked. A click selects the row, opens that
 * conversation and clears the unread data. A long press passes the bound element to
 * OnLongPressBtn.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UI_ConversationUI : PMonoBase
{
    UI_ConversationElement mElementData;
    Button mSelfBtn;
    Text mNameTxt;
    public Image mHeadPicImg;
    Text mContentTxt;
    public GameObject mUnReadTipObj;
    Text mUnReadNum;
    Text mTimeTxt;
    string mTempStr;
    Image mChooseTipObj;
    /// <summary>
    /// One-shot flag: a click sets it, and the next SetData draws the highlighted style and then
    /// clears it.
    /// </summary>
    public bool misChose = false;
    LongPressBtn mSelfLongBtn;
    public PAction<UI_ConversationElement> OnLongPressBtn;
    public bool mIsUsing = false;

    protected override void AwakeCallback()
    {
        mChooseTipObj = PGetChild(gameObject, "xz_kuang").GetComponent<Image>();
        mSelfBtn = gameObject.GetComponent<Button>();
        mSelfBtn.onClick.AddListener(OnSelfBtnClk);
        // LongPressBtn is added at runtime, so the prefab does not need to contain it.
        mSelfLongBtn = gameObject.AddComponent<LongPressBtn>();
        mSelfLongBtn.OnLongPress = OnSelfBtnLongPress;
        mNameTxt = PGetChild(gameObject, "nametext").GetComponent<Text>();
        mHeadPicImg = PGetChild(gameObject, "HeadPic").GetComponent<Image>();
        mContentTxt = PGetChild(gameObject, "nr_text").GetComponent<Text>();
        mUnReadTipObj = PGetChild(gameObject, "tishi");
        mUnReadNum = PGetChild(mUnReadTipObj, "Text").GetComponent<Text>();
        mTimeTxt = PGetChild(gameObject, "timetext").GetComponent<Text>();
    }
    public void SetUnUse()
    {
        mIsUsing = false;
        mElementData = null;
        gameObject.SetActive(false);
    }
    public void SetData(UI_ConversationElement data)
    {
        mElementData = data;
        gameObject.SetActive(true);
        // Normal style hides the selection frame with alpha 0. Only camps 0, 1 and 2 recolor the
        // name; other camps keep the name's previous color.
        if (misChose == false)
        {
            mChooseTipObj.color = new Color(mChooseTipObj.color.r, mChooseTipObj.color.g, mChooseTipObj.color.b, 0);
            if (mElementData.mData.mContactInfo.playerCamp == 0)
            {
                mNameTxt.color = Global.CampChannelWhiteColor;
            }
            else if (mElementData.mData.mContactInfo.playerCamp == 1)
            {
                mNameTxt.color = Global.CampChannelGreenColor;
            }
            else if (mElementData.mData.mContactInfo.playerCamp == 2)
            {
                mNameTxt.color = Global.CampChannelBlueColor;
            }
            mContentTxt.color = Global.PrivateChatListNormalContectColor;
            mTimeTxt.color = Global.PrivateChatListNormalContectColor;
            
        }
        else if (misChose == true)
        {
            mChooseTipObj.color = new Color(mChooseTipObj.color.r, mChooseTipObj.color.g, mChooseTipObj.color.b, 1f);
            mNameTxt.color = Global.PrivateChatListChooseNameColor;
            mContentTxt.color = Global.PrivateChatListChooseContectColor;
            mTimeTxt.color = Global.PrivateChatListChooseContectColor;            
            // The highlight is used once, so the next SetData draws the normal style unless the
            // row is clicked again.
            this.misChose = false;
        }
        mNameTxt.text = mElementData.mData.mContactInfo.playerName;
        if (mElementData.mData.GetListCount() > 0)
        {
            mTempStr = mElementData.mData.GetLastChatInfo().message;
            // 28800 seconds are added to the message time before it is turned into a date counted
            // from 1970-01-01. For time 3600 this gives 32400 seconds, which is 09:00.
            int c = mElementData.mData.GetLastChatInfo().time + 28800;
            double sec = c.ToString().ToDouble();
            DateTime d = new DateTime(1970, 1, 1).AddSeconds(sec);
            string s = string.Empty;
            // Hour and minute are joined without zero padding, so 9:05 is shown as "9:5".
            s += d.Hour;
            s += ":";
            s += d.Minute;
            mTimeTxt.text = s;
            // Previews longer than 10 characters are cut, so "Hello world!" becomes "Hello
            // worl...".
            if (mTempStr.Length > 10)
            {
                mContentTxt.text = mTempStr.Substring(0, 10) + "...";
            }
            else
            {
                mContentTxt.text = mTempStr;
            }
        }
        else
        {
            mContentTxt.text = string.Empty;
            mTimeTxt.text = string.Empty;
        }

       

        // The badge shows mNewNum. For the guider's conversation it also adds mOfflineGuiderNum
        // when that is non-zero, so 3 new plus 2 offline shows "5".
        if (mElementData.mData.mIsHaveNew == true)
        {
            if (mElementData.mData.mNewNum != 0)
            {
                mUnReadTipObj.GSetActive(true);
                mUnReadNum.text = mElementData.mData.mNewNum.ToString();
                if (mElementData.mData.mContactInfo.playerId == PCompSingleTon<DATA_PlayerInfo>.GetIns.mGuider.playerId && PCompSingleTon<DATA_ChatContactInfo>.GetIns.mOfflineGuiderNum != 0)
                {
                    mUnReadNum.text = (mElementData.mData.mNewNum + PCompSingleTon<DATA_ChatContactInfo>.GetIns.mOfflineGuiderNum).ToString();                   
                }
            }
            else
            {
                // With no new messages, only the guider's offline count can keep the badge. This
                // branch sets the text but leaves the badge's active state as it was.
                if (mElementData.mData.mContactInfo.playerId == PCompSingleTon<DATA_PlayerInfo>.GetIns.mGuider.playerId && PCompSingleTon<DATA_ChatContactInfo>.GetIns.mOfflineGuiderNum != 0)
                {
                    mUnReadNum.text = PCompSingleTon<DATA_ChatContactInfo>.GetIns.mOfflineGuiderNum.ToString();
                }
                else
                {
                    mUnReadTipObj.GSetActive(false);
                }
            }

        }
        else
        {
            mUnReadTipObj.GSetActive(false);
        }

        mHeadPicImg.sprite = mElementData.mPhotoSprite;

    }

    void OnSelfBtnClk()
    {
        // Sets the highlight now and also flags it for the next SetData, which redraws this row in
        // highlighted style.
        this.misChose = true;
        mChooseTipObj.color = new Color(mChooseTipObj.color.r, mChooseTipObj.color.g, mChooseTipObj.color.b, 1f);
        mNameTxt.color = Global.PrivateChatListChooseNameColor;
        mContentTxt.color = Global.PrivateChatListChooseContectColor;
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPrivateType = EPrivateChatType.SingleChat;
        // The current contact must be set before OpenCoversation, which runs right after.
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurContact = mElementData.mData.mContactInfo;
        PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.OpenCoversation();
        // Unread state is cleared on the data only; the badge stays visible until SetData redraws
        // the row.
        mElementData.mData.mIsHaveNew = false;
        mElementData.mData.mNewNum = 0;
    }

    void OnSelfBtnLongPress()
    {
        // Does nothing when no handler is assigned; the handler receives the bound element, which
        // is null after SetUnUse.
        if (OnLongPressBtn != null)
        {
            OnLongPressBtn(mElementData);
        }
    }
}
