/*
 * Holds one contact's data and head sprite and binds them to a pooled UI_ContactElementUI row when
 * needed. SetData stores the contact and resets the sprite to the player's normal sprite. SetUI
 * attaches a row, moves it onto this object's position and fills it. It then takes the head
 * picture from the shared head dictionary, keeps the normal sprite, or downloads one in a
 * coroutine. HideUI hands the row back for reuse, and successful downloads are written into the
 * shared head dictionary so other elements for the same player can find them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

//联系人对象
public class UI_ContactElement: MonoBehaviour
{
    public stContactInfo mData;
    public UI_ContactElementUI mUI;
    /// <summary>
    /// True only between SetUI and HideUI; Init also clears it.
    /// </summary>
    public bool mIsShow = false;
    public Sprite mPhotoSprite;

    public UI_ContactElement()
    {
        
    }
    public void Init()
    {
        // Drops the row reference without clearing the row's mIsUsing flag; HideUI is the path
        // that releases a row.
        mUI = null;
        mIsShow = false;
    }
    //设置该联系人的数据
    public void SetData(stContactInfo data)
    {
        mData = data;
        mPhotoSprite = PCompSingleTon<DATA_PlayerInfo>.GetIns.mNormalSprite;
    }
    //给该联系人挂UI
    public void SetUI(UI_ContactElementUI ui)
    {
        mUI = ui;
        mUI.mIsUsing = true;

        // The row copies this element's local position, so this object serves as the layout slot
        // and the pooled row is moved onto it.
        mUI.gameObject.transform.localPosition = this.transform.localPosition;
        // The row copies mPhotoSprite at this moment; the branches below push any newer sprite
        // straight into mHeadPicImg.
        mUI.SetData(this);    
        mIsShow = true;
        // A dictionary hit is reused only when CheckPCache also accepts this id and image version;
        // otherwise the image is fetched again. Names containing "default" keep the normal sprite.
        if (PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDic.ContainsKey(mData.playerId))
        {
            if (PCompSingleTon<PhotoCacheCtrl>.GetIns.CheckPCache(mData.playerId, mData.imagev))
            {
                if (PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDic.TryGetValue(mData.playerId, out mPhotoSprite))
                {
                    if (mUI != null)
                    {
                        mUI.mHeadPicImg.sprite = mPhotoSprite;
                    }
                }
            }
            else
            {
                LoadNetImage(mData.playerHeadImage);
            }
        }
        else if (mData.playerHeadImage.Contains("default"))
        {
            mPhotoSprite = PCompSingleTon<DATA_PlayerInfo>.GetIns.mNormalSprite;
        }
        else
        {
            LoadNetImage(mData.playerHeadImage);
        }
    }
    //将该联系人挂的UI隐藏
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
    public void LoadNetImage(string headStr)
    {
        StartCoroutine(loadNetImage(headStr));
    }
    IEnumerator loadNetImage(string str)
    {
        bool islocal = true;
        // A non-empty URL from the photo cache counts as local, and local loads are never written
        // back to the cache.
        string url = PCompSingleTon<PhotoCacheCtrl>.GetIns.GetPlayerImageUrl(mData.playerId, mData.imagev);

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
            // The sprite covers the whole texture with its pivot at the bottom-left corner.
            mPhotoSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
            
            // The row may have been released while the download ran, so the sprite is assigned
            // only if a row is still bound.
            if(mUI != null)
                mUI.mHeadPicImg.sprite = mPhotoSprite;

            // The old entry is removed first so that Add never throws on an existing player id.
            if (PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDic.ContainsKey(mData.playerId))
            {
                PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDic.Remove(mData.playerId);
            }
            PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDic.Add(mData.playerId, mPhotoSprite);

            // Only remote downloads that CheckPCache does not already accept are saved through
            // ChangePCache.
            if (!islocal && !PCompSingleTon<PhotoCacheCtrl>.GetIns.CheckPCache(mData.playerId, mData.imagev))
            {
                stPhotoCacheIndex temp = new stPhotoCacheIndex();

                temp.id = mData.playerId;
                temp.filename = str;
                temp.version = mData.imagev;

                PCompSingleTon<PhotoCacheCtrl>.GetIns.ChangePCache(temp, tex);
            }
            // Set after every successful load, whether the sprite came from the cache or the
            // remote URL.
            PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDicChange = true;
        }
        else
        {
            Debuger.LogError("loadFortressImage error : " + str);
        }
    }
}
