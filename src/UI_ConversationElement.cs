/*
 * Holds one conversation's data and head sprite and binds them to a pooled UI_ConversationUI row.
 * SetData stores the conversation and resets the sprite to the player's normal sprite. SetUI
 * attaches a row, positions and fills it, then picks the head picture for the conversation's
 * contact from the shared head dictionary, the normal sprite, or a coroutine download. HideUI
 * releases the row. DeleteData removes the conversation from the shared list, and SetUnRead marks
 * it as having new messages.
 */
using UnityEngine;
using System.Collections;
using System;

public class UI_ConversationElement : MonoBehaviour
{
    public UI_ConversationUI mUI;
    public ConversationDataClass mData;
    public Sprite mPhotoSprite;
    public bool mIsShow = false;


    public void SetUI(UI_ConversationUI ui)
    {
        mUI = ui;
        mUI.mIsUsing = true;
        // The row is moved onto this element's local position, so this object acts as the layout
        // slot.
        mUI.gameObject.transform.localPosition = this.transform.localPosition;
        // SetData copies mPhotoSprite now; the branches below update mHeadPicImg directly if the
        // sprite changes.
        mUI.SetData(this);
        mIsShow = true;
        // A cached sprite is reused only when CheckPCache also accepts the contact's id and image
        // version; otherwise it is downloaded again. Names containing "default" keep the normal
        // sprite.
        if (PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDic.ContainsKey(mData.mContactInfo.playerId))
        {
            if (PCompSingleTon<PhotoCacheCtrl>.GetIns.CheckPCache(mData.mContactInfo.playerId, mData.mContactInfo.imagev))
            {
                if (PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDic.TryGetValue(mData.mContactInfo.playerId, out mPhotoSprite))
                {
                    if (mUI != null)
                    {
                        mUI.mHeadPicImg.sprite = mPhotoSprite;
                    }
                }
            }
            else
            {
                LoadNetImage(mData.mContactInfo.playerHeadImage);
            }
        }
        else if (mData.mContactInfo.playerHeadImage.Contains("default"))
        {
            mPhotoSprite = PCompSingleTon<DATA_PlayerInfo>.GetIns.mNormalSprite;
        }
        else
        {
            LoadNetImage(mData.mContactInfo.playerHeadImage);
        }
    }
    public void HideUI()
    {
        if (mUI != null)
        {
            mUI.mIsUsing = false;
            mUI.SetUnUse();
        }
        mUI = null;
        mIsShow = false;
        mPhotoSprite = PCompSingleTon<DATA_PlayerInfo>.GetIns.mNormalSprite;
    }
    public void DeleteData()
    {
        // Only removes the data from the shared list; the row and this element stay as they are
        // until hidden.
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mConversationInfoList.Remove(mData);
    }
    public void SetUnRead()
    {
        // The flag is stored on the shared data, so it is kept when the row is reused. The count
        // text is not updated here; that waits for the next SetData on the row.
        mData.mIsHaveNew = true;
        if (mUI != null)
        {
            mUI.mUnReadTipObj.GSetActive(true);
        }
    }
    public void SetData(ConversationDataClass dataclass)
    {
        mData = dataclass;
        // The sprite goes back to the normal sprite each time, so a previous conversation's head
        // does not carry over.
        mPhotoSprite = PCompSingleTon<DATA_PlayerInfo>.GetIns.mNormalSprite;
    }


    public void LoadNetImage(string headStr)
    {
        StartCoroutine(loadNetImage(headStr));
    }
    IEnumerator loadNetImage(string str)
    {
        bool islocal = true;
        // A non-empty URL from the photo cache marks the load as local, and local loads are not
        // saved back to the cache.
        string url = PCompSingleTon<PhotoCacheCtrl>.GetIns.GetPlayerImageUrl(mData.mContactInfo.playerId, mData.mContactInfo.imagev);
        if (string.IsNullOrEmpty(url))
        {
            islocal = false;
            // The remote URL is the configured head URL, then the image name, a fixed size query
            // and a time version value.
            url = string.Format(PSystemSetting.GetIns.mPlayerHeadURL + "{0}?imageView2/1/w/200/h/200/?v={1}", str, PCompSingleTon<PSTime>.GetIns.GetTimeVersion());
        }
        WWW www = new WWW(url);

        yield return www;

        if (www.isDone && www.error == null)
        {
            Texture2D tex = www.texture;
            mPhotoSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
            // The row may have been released during the download, so it is updated only if one is
            // still bound.
            if (mUI != null)
                mUI.mHeadPicImg.sprite = mPhotoSprite;
            // Remove before Add keeps Add from throwing when the player id is already present.
            if (PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDic.ContainsKey(mData.mContactInfo.playerId))
            {
                PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDic.Remove(mData.mContactInfo.playerId);
            }
            PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDic.Add(mData.mContactInfo.playerId, mPhotoSprite);

            // Only remote downloads that CheckPCache does not yet accept are saved with
            // ChangePCache.
            if (!islocal && !PCompSingleTon<PhotoCacheCtrl>.GetIns.CheckPCache(mData.mContactInfo.playerId, mData.mContactInfo.imagev))
            {
                stPhotoCacheIndex temp = new stPhotoCacheIndex();

                temp.id = mData.mContactInfo.playerId;
                temp.filename = str;
                temp.version = mData.mContactInfo.imagev;

                PCompSingleTon<PhotoCacheCtrl>.GetIns.ChangePCache(temp, tex);
            }
            PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDicChange = true;
        }
        else
        {
            // Failures are only logged; mPhotoSprite keeps its earlier value.
            Debuger.LogError("loadFortressImage error : " + str);
        }
    }
}
