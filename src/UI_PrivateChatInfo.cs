/*
 * Lays out one private chat message as a bubble row. SetData stores the message, measures the
 * text's preferred size to get the bubble height and clamped width, and sets the row height. It
 * then picks the own-message or other-player layout by comparing the sender id with the local
 * player's id. Both layouts read mCompWidth and mCompHeight, so they depend on SetData computing
 * those first.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PrivateChatInfo : PUIBase
{
    private RectTransform mSelfRect;
    private Image mHeadPicImg;
    private Text mContentTxt;
    private RectTransform mBackGround;
    private RectTransform mBaseBack;
    private Image mBgImg;
    public float mCompHeight;
    public float mCompWidth;
    private stPrivateChatInfo mData;
    public Sprite mPhotoSprite;
	protected override void AwakeCallback()
	{
	    mSelfRect = gameObject.GetComponent<RectTransform>();

        mHeadPicImg = PGetChild(gameObject, "HeadPic").GetComponent<Image>();
        mContentTxt = PGetChild(gameObject, "ContentText").GetComponent<Text>();
        mBackGround = PGetChild(gameObject, "di").GetComponent<RectTransform>();
        mBgImg = mBackGround.gameObject.GetComponent<Image>();
        mBaseBack = PGetChild(gameObject, "back").GetComponent<RectTransform>();
    }
    private void SetOtherChat()
    {
        mBgImg.sprite = SpriteIconManger.GetIns.GetSprite("sprite__siliao_paopao01");
        // Other players' messages put the head picture on the left with the bubble pivoted at its
        // top-left; own messages mirror this on the right.
        mHeadPicImg.rectTransform.localPosition = new Vector3(-235.0f, 5.0f, 0.0f);

        mContentTxt.rectTransform.localPosition = new Vector3(200.0f, 7.0f, 0.0f);
        mContentTxt.rectTransform.sizeDelta = new Vector2(397, mCompHeight);

        mBackGround.pivot = new Vector2(0.0f, 1.0f);
        mBackGround.offsetMax = new Vector2(0.0f, 0.0f);
        // The offsets give the background mCompWidth by mCompHeight before it is moved into place.
        mBackGround.offsetMin = new Vector2(-mCompWidth, -mCompHeight);
       mBackGround.localPosition = new Vector3(-230.0f, 30.0f, 0.0f);

        // The sender's cached head sprite is used when present, otherwise the shared default
        // mNormalSprite.
        if (PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDic.ContainsKey(mData.playerId))
        {
            if (PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDic.TryGetValue(mData.playerId, out mPhotoSprite))
            {
                mHeadPicImg.sprite = mPhotoSprite;
            }
        }
        else
        {
            mHeadPicImg.sprite = PCompSingleTon<DATA_PlayerInfo>.GetIns.mNormalSprite;
        }

        mBaseBack.sizeDelta = new Vector2(PScreenSet.ScreenSize.x, mCompHeight + 50);
    }

    private void SetSelfChat()
    {
        mBgImg.sprite = SpriteIconManger.GetIns.GetSprite("sprite__siliao_paopao02");
        mHeadPicImg.rectTransform.localPosition = new Vector3(345.0f, 5.0f, 0.0f);
        // Narrower bubbles push the text right so it stays inside the right-anchored bubble; a
        // width of 150 puts the text at x = 170 + 330 = 500.
        mContentTxt.rectTransform.localPosition = new Vector3(170.0f + (480 - mCompWidth), 7.0f, 0.0f);
        mContentTxt.rectTransform.sizeDelta = new Vector2(397.0f, mCompHeight);

        mBackGround.pivot = new Vector2(1.0f, 1.0f);
        mBackGround.offsetMax = new Vector2(mCompWidth, 0.0f);
        mBackGround.offsetMin = new Vector2(0.0f, -mCompHeight);

        mBackGround.localPosition = new Vector3(235.0f, 30.0f, 0.0f);
        mBackGround.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        mHeadPicImg.sprite = PCompSingleTon<DATA_PlayerInfo>.GetIns.mHeadSprite;

        mBaseBack.sizeDelta = new Vector2(PScreenSet.ScreenSize.x, mCompHeight + 50);
    }

    public void SetData(stPrivateChatInfo data)
    {
        mData = data;
        mContentTxt.text = data.message;

        // Preferred sizes are read after the text is assigned. Short text gets a fixed height of
        // 100; otherwise 60 is added, so 120 becomes 180.
        if (mContentTxt.preferredHeight < 70.0f)
        {
            mCompHeight = 100;
        }
        else
        {
            mCompHeight = mContentTxt.preferredHeight + 60.0f;
        }

        // The width is the text width plus 50, clamped to 150..455. For example, 80 gives 150, 300
        // gives 350, and anything of 455 or more gives 455.
        if (mContentTxt.preferredWidth < 455)
        {
            mCompWidth = mContentTxt.preferredWidth + 50;
            if (mCompWidth < 150)
            {
                mCompWidth = 150;
            }
            if (mCompWidth > 455)
            {
                mCompWidth = 455;
            }
        }
        else
        {
            mCompWidth = 455;
        }

        // The row is 50 taller than the bubble and keeps its own width.
        mSelfRect.sizeDelta = new Vector2(mSelfRect.sizeDelta.x, mCompHeight + 50);
        if (mData.playerId == (int) PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.playerId)
        {
            SetSelfChat();
        }
        else
        {
            SetOtherChat();
        }

    }

}
