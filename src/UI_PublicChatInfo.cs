/*
 * Renders one public chat line. A playerId of -1 shows only the message text. Other messages get a
 * color-tagged channel prefix (camp or world), content formatted from the prefix, name and
 * message, and a name line tinted by camp. The line height follows the content text's preferred
 * height, and clicking the name reports the sender id.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PublicChatInfo : PUIBase
{
    private Button mNameBtn;
    private Text mNameTxt;
    private Text mContentTxt;
    private RectTransform mBackRect;
    private RectTransform mSelfRect;
    private string mChannleString;
    private stPublicChatInfo mChatInfoDate;
    private int mIndex;
    public float mCompHeight;
    public PAction<int> OnNameClk;
    private string mTempString;

	protected override void AwakeCallback()
	{
        mNameTxt = PGetChild(gameObject, "NameText").GetComponent<Text>();
        mNameBtn = mNameTxt.gameObject.GetComponent<Button>();
        mContentTxt = PGetChild(gameObject, "ContentText").GetComponent<Text>();
        mBackRect = PGetChild(gameObject, "back").GetComponent<RectTransform>();

        mNameBtn.onClick.AddListener(OnNameBtnClk);
	}

    private void OnNameBtnClk()
    {
        // Only positive player ids are reported, so system lines (-1) and id 0 do nothing on
        // click.
        if(OnNameClk != null && mChatInfoDate.playerId>0)
            OnNameClk(mChatInfoDate.playerId);
    }

    public void SetData(stPublicChatInfo info,int index)
    {
        mChatInfoDate = info;
        mIndex = index;
        if (mChatInfoDate.playerId == -1)//系统消息
        {
            mNameTxt.text = string.Empty;
            mContentTxt.text = info.message;
            mCompHeight = mContentTxt.preferredHeight;
            // The back rect spans the screen width and matches the text height.
            mBackRect.sizeDelta = new Vector2(PScreenSet.ScreenSize.x, mContentTxt.preferredHeight);
        }
        else
        {
            #region 频道类容获取
            if (info.channel == EPublicChatChannelType.CampChannel)
            {
                if (info.camp == ECampType.CampBlue)
                {
                    // The camp channel prefix is wrapped in the camp's color tags; the world
                    // channel uses the world color.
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
            #endregion
            #region 公聊内容
            if (info.camp == ECampType.CampBlue)
            {
                mContentTxt.color = Global.TxtColorChat;
                // Global.mFormateString receives the channel prefix, player name and message in
                // that order.
                mContentTxt.text = string.Format(Global.mFormateString, mChannleString, info.playerName, info.message);
            }
            else if (info.camp == ECampType.CampGreen)
            {
                mContentTxt.color = Global.TxtColorChat;
                mContentTxt.text = string.Format(Global.mFormateString, mChannleString, info.playerName, info.message);
            }
            #endregion
            #region 公聊名字
            if (info.camp == ECampType.CampBlue)
            {
                mNameTxt.color = Global.TxtColorCampBlue;
                // The name line repeats the channel prefix and name, tinted in the sender's camp
                // color.
                mNameTxt.text = string.Format(Global.mFormateNameString, mChannleString, info.playerName);
            }
            else if (info.camp == ECampType.CampGreen)
            {
                mNameTxt.color = Global.TxtColorCampGreen;
                mNameTxt.text = string.Format(Global.mFormateNameString, mChannleString, info.playerName);
            }
            #endregion 
            // The row height is taken from the content text after formatting, so it includes the
            // prefix and name.
            mCompHeight = mContentTxt.preferredHeight;
            mBackRect.sizeDelta = new Vector2(PScreenSet.ScreenSize.x, mContentTxt.preferredHeight);
        }

    }
}
