/*
 * Shows one entry of the public chat feed, either a battle report or a player message, and sizes
 * the entry to fit its text. Clickable links in the entry either call a player callback or open a
 * fortress detail window. SetData relies on the TextPicUp and the two RectTransforms that
 * AwakeCallback sets up, so it must run after AwakeCallback. OnHrefClick matches the clicked link
 * name against the ids kept from the last SetData call.
 */
using Table;
using UnityEngine;
using UnityEngine.UI;

public class UI_BattleProgressInfo : PUIBase
{
    private RectTransform mContentRect;
    private TextPicUp mContentCtrl;
    private RectTransform mBackRect;

    private string mStrForFigure;
    private string mChannleString;
    private stPublicChatInfo mChatInfoDate;
    /// <summary>
    /// Height taken from the text's preferredHeight in SetData and applied to both the content rect
    /// and the background rect.
    /// </summary>
    public float mCompHeight;

    public PAction<int> OnNameClk;
    private string mTempString;

    protected override void AwakeCallback()
    {
        mContentRect = PGetChild(gameObject, "ContentText").GetComponent<RectTransform>();
        mContentCtrl = mContentRect.gameObject.AddComponent<TextPicUp>();
        mContentCtrl.onHrefClick.AddListener(OnHrefClick);
        mContentCtrl.font = PUISingleTon<UI_MainUI>.GetIns.mDefaultFont;
        mContentCtrl.fontSize = 30;
        // Overflow lets the text draw below the rect until SetData resizes the rect to the
        // preferred height.
        mContentCtrl.verticalOverflow = VerticalWrapMode.Overflow;
        mBackRect = PGetChild(gameObject, "back").GetComponent<RectTransform>();
    }

    private void OnHrefClick(string hrefName)
    {
        // Each link acts only when its id is positive. A "name" click with no OnNameClk subscriber
        // falls through to the "from" and "to" tests, which cannot match it, so nothing happens.
        if (OnNameClk != null && mChatInfoDate.playerId > 0 && hrefName == "name")
        {
            OnNameClk(mChatInfoDate.playerId);
        }
        else if (hrefName == "from" && mChatInfoDate.fromFortressId > 0)
        {
            PUISingleTon<UI_BStationDetail>.GetIns.mStationId = mChatInfoDate.fromFortressId;
            PUISingleTon<UI_BStationDetail>.GetIns.OpenUI();
        }
        else if (hrefName == "to" && mChatInfoDate.toFortressId > 0)
        {
            PUISingleTon<UI_BStationDetail>.GetIns.mStationId = mChatInfoDate.toFortressId;
            PUISingleTon<UI_BStationDetail>.GetIns.OpenUI();
        }
    }

    public void SetData(stPublicChatInfo info)
    {
        mChatInfoDate = info;
        
        // A playerId of -1 selects the battle report layout; any other id is handled as a player
        // message.
        if (mChatInfoDate.playerId == -1) //战报
        {
            mStrForFigure = info.message;

            // The three Global battle markers are stripped only to measure the height. Once both
            // rects are sized from that measurement, the full message, markers included, is shown.
            if (mStrForFigure.Contains(Global.mMSGBattleProgressFrom))
            {
                mStrForFigure = mStrForFigure.Replace(Global.mMSGBattleProgressFrom,string.Empty);
            }
            if (mStrForFigure.Contains(Global.mMSGBattleProgressTo))
            {
                mStrForFigure = mStrForFigure.Replace(Global.mMSGBattleProgressTo, string.Empty);
            }
            if (mStrForFigure.Contains(Global.mMSGBattleProgressEnd))
            {
                mStrForFigure = mStrForFigure.Replace(Global.mMSGBattleProgressEnd, string.Empty);
            }

            mContentCtrl.text = mStrForFigure;
            mCompHeight = mContentCtrl.preferredHeight;
            mContentRect.sizeDelta = new Vector2(mContentRect.sizeDelta.x, mCompHeight);
            mBackRect.sizeDelta = new Vector2(PScreenSet.ScreenSize.x, mCompHeight);
            mContentCtrl.text = info.message;
        }
        else //普通提示信息
        {
            #region
            // The height is measured from this plain format, before the channel prefix and camp
            // colours are chosen below, and the final text is not measured again. Here
            // mChannleString still holds whatever an earlier call left in it.
            mContentCtrl.text = string.Format(Global.mFormateStringWithoutFormat, mChannleString, info.playerName, info.message);
            mCompHeight = mContentCtrl.preferredHeight;
            mContentRect.sizeDelta = new Vector2(mContentRect.sizeDelta.x, mCompHeight);
            mBackRect.sizeDelta = new Vector2(PScreenSet.ScreenSize.x, mCompHeight);

            // Camp channel prefixes take the camp colour and the world channel has its own. Any
            // other channel or camp keeps the prefix from the previous call.
            if (info.channel == EPublicChatChannelType.CampChannel)
            {
                if (info.camp == ECampType.CampBlue)
                {
                    mChannleString = Global.TxtColorCampBlueStr + Global.mCampStr + Global.TxtColorEndStr;
                }
                else if (info.camp == ECampType.CampGreen)
                {
                    mChannleString = Global.TxtColorCampGreenStr + Global.mCampStr + Global.TxtColorEndStr;
                }
            }
            else if (info.channel == EPublicChatChannelType.WorldChannel)
            {
                mChannleString = Global.TxtColorWorldStr + Global.mWorldStr + Global.TxtColorEndStr;
            }
            // Only blue and green camps get the coloured name and the chat colour; other camps
            // keep the plain text formatted above.
            if (info.camp == ECampType.CampBlue)
            {
                mContentCtrl.color = Global.TxtColorChat;
                mContentCtrl.text = string.Format(Global.mFormateString, mChannleString, Global.TxtColorCampBlueStr + info.playerName + Global.TxtColorEndStr, info.message);
            }
            else if (info.camp == ECampType.CampGreen)
            {
                mContentCtrl.color = Global.TxtColorChat;
                mContentCtrl.text = string.Format(Global.mFormateString, mChannleString, Global.TxtColorCampGreenStr + info.playerName + Global.TxtColorEndStr, info.message);
            }
            #endregion 
        }
   }
}
