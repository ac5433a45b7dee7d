/*
 * Pooled row view for one contact. On awake it caches its child components and its button. SetData
 * shows the contact's name in its camp color along with its head sprite. A click switches the chat
 * window to a private single chat with that contact. UI_ContactElement.SetUI sets mIsUsing and
 * mDataElement, and SetUnUse clears them and deactivates the row.
 */
using UnityEngine;
using UnityEngine.UI;

//联系人对象UI
public class UI_ContactElementUI : PMonoBase
{
    UI_ContactElement mDataElement;
    Button mSelfBtn;
    Text mNameTxt;
    public Image mHeadPicImg;
    Image mChoseImage;
    public bool mIsUsing = false;
    protected override void AwakeCallback()
    {      
        mSelfBtn = gameObject.GetComponent<Button>();
        mNameTxt = PGetChild(gameObject, "nametext").GetComponent<Text>();
        mHeadPicImg = PGetChild(gameObject, "HeadPic").GetComponent<Image>();
        mChoseImage = PGetChild(gameObject, "xz_kuang").GetComponent<Image>();

        // The selection frame stays active but its alpha is set to 0, so it is invisible while
        // keeping its RGB.
        mChoseImage.gameObject.SetActive(true);
        mChoseImage.color = new Color(mChoseImage.color.r, mChoseImage.color.g, mChoseImage.color.b, 0);

        mSelfBtn.onClick.AddListener(OnSelfBtnClk);
        mIsUsing = false;
    }
    //设置该UI的数据，与UI data挂载
    public void SetData(UI_ContactElement element)
    {
        mDataElement = element;
        gameObject.SetActive(true);

        // Only camps 0, 1 and 2 set a color; any other value keeps whatever color the row last
        // had.
        if (element.mData.playerCamp == 0)
        {
            mNameTxt.color = Global.CampChannelWhiteColor;
        }
        else if (element.mData.playerCamp == 1)
        {
            mNameTxt.color = Global.CampChannelGreenColor;
        }
        else if (element.mData.playerCamp == 2)
        {
            mNameTxt.color = Global.CampChannelBlueColor;
        }


        mNameTxt.text = element.mData.playerName;
        // Takes the element's sprite as it is now; a download that finishes later sets mHeadPicImg
        // directly.
        mHeadPicImg.sprite = element.mPhotoSprite;
    }
    //重置本UI
    public void SetUnUse()
    {
        mIsUsing = false;
        mDataElement = null;
        gameObject.SetActive(false);
    }
    void OnSelfBtnClk()
    {   
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mChatPanel = EChatPanelType.PrivateChat;
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPrivateType = EPrivateChatType.SingleChat;
        // Relies on SetData having bound an element; SetUnUse sets mDataElement back to null.
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurContact = mDataElement.mData;
        // Other windows are closed before the chat window opens. Moving the main UI to the last
        // sibling at the end draws it above the chat window.
        PUISingleTon<UI_MainUI>.GetIns.CloseAllWindow();
        PUISingleTon<UI_MainUI>.GetIns.ChatEffect.SetActive(true);
        WindowManager.GetIns.mBaseLayerUIType = EUIType.Chat;
        PUISingleTon<UI_ChatWindow>.GetIns.OpenUI();
        PUISingleTon<UI_ChatWindow>.GetIns.BtnResetSibling();
        PUISingleTon<UI_ChatWindow>.GetIns.mPrivateChatBtn.transform.SetAsLastSibling();
        PUISingleTon<UI_MainUI>.GetIns.transform.SetAsLastSibling();
    }
}
