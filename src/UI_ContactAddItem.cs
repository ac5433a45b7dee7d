/*
 * Shows one contact request entry: a name in its camp colour, a head picture, and buttons that
 * send accept or delete requests carrying the player id. The head picture comes from the shared
 * DATA_OtherPlayerInfo sprite dictionary when PhotoCacheCtrl accepts the cached version. If the
 * image name contains "default", the default sprite is used; otherwise the picture is downloaded
 * in a coroutine. A successful download updates the dictionary, marks it as changed, and writes to
 * the photo cache when the image came from the remote URL.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections;

/// <summary>
/// 联系人添加个体
/// </summary>
public class UI_ContactAddItem : PUIBase
{
    private Text mNameTxt;
    private Image mHeadPicImg;
    private Button mAcceptBtn;
    private Button mDeleteBtn;

    private stContactInfo mData;
    public Sprite mPhotoSprite;

	protected override void AwakeCallback()
    {
        mNameTxt = PGetChild(gameObject, "NameText").GetComponent<Text>();
        mHeadPicImg = PGetChild(gameObject, "HeadPic").GetComponent<Image>();
        mAcceptBtn = PGetChild(gameObject, "tianjia").GetComponent<Button>();
        mDeleteBtn = PGetChild(gameObject, "delete").GetComponent<Button> ();
        mAcceptBtn.onClick.AddListener(OnAcceptBtnClk);
        mDeleteBtn.onClick.AddListener(OnDeleteBtnClk);
    }

    public void SetData(stContactInfo data)
    {
        mData = data;
        // Camps 0, 1 and 2 map to white, green and blue; any other value leaves the colour as it
        // was.
        if (mData.playerCamp == 0)
        {
            mNameTxt.color = Global.CampChannelWhiteColor;
        }
        else if (mData.playerCamp == 1)
        {
            mNameTxt.color = Global.CampChannelGreenColor;

        }
        else if (mData.playerCamp == 2)
        {
            mNameTxt.color = Global.CampChannelBlueColor;
        }

        mNameTxt.text = mData.playerName;

        // A dictionary entry is used only if CheckPCache accepts this player's imagev; otherwise
        // the picture is downloaded again.
        if (PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDic.ContainsKey(mData.playerId))
        {
            if (PCompSingleTon<PhotoCacheCtrl>.GetIns.CheckPCache(mData.playerId,mData.imagev))
            {
               if(PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDic.TryGetValue(mData.playerId, out mPhotoSprite))
                {
                    mHeadPicImg.sprite = mPhotoSprite;
                }
            }
            else
            {
                LoadNetImage(mData.playerHeadImage);
            }
        }
        else if (mData.playerHeadImage.Contains("default"))
        {
            mHeadPicImg.sprite = PCompSingleTon<DATA_PlayerInfo>.GetIns.mNormalSprite;
        }
        else
        {
            LoadNetImage(mData.playerHeadImage);
        }
    }

    void OnAcceptBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
        var temp = new JsonData();
        temp["applyPlayerId"] = mData.playerId;
        // Accept and delete send requests 58 and 57, each with the same single applyPlayerId
        // field.
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(58, temp);
    }

    void OnDeleteBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
        var temp = new JsonData();
        temp["applyPlayerId"] = mData.playerId;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(57, temp);
    }


    public void LoadNetImage(string headStr)
    {
        StartCoroutine(loadNetImage(headStr));
    }
    IEnumerator loadNetImage(string str)
    {
        bool islocal = true;
        // A non-empty URL from PhotoCacheCtrl is loaded unchanged. Otherwise the remote URL is
        // built from the image name, a 200 by 200 view and a time version, and islocal turns false
        // so the result is cached later.
        string url = PCompSingleTon<PhotoCacheCtrl>.GetIns.GetPlayerImageUrl(mData.playerId, mData.imagev);
        if (string.IsNullOrEmpty(url))
        {
            islocal = false;
            url = PSystemSetting.GetIns.mPlayerHeadURL + str + "?imageView2/1/w/200/h/200/?v=" + PCompSingleTon<PSTime>.GetIns.GetTimeVersion();
        }

        WWW www = new WWW(url);
        yield return www;
        if (www.isDone && www.error == null)
        {
            Texture2D tex = www.texture;
            // Vector2.zero puts the pivot at the bottom-left corner of the full texture rect.
            mPhotoSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
            mHeadPicImg.sprite = mPhotoSprite;
            // The old entry is removed first because Dictionary.Add throws when the key already
            // exists.
            if (PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDic.ContainsKey(mData.playerId))
            {
                PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDic.Remove(mData.playerId);
            }
            PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDic.Add(mData.playerId, mPhotoSprite);
            if (!islocal && !PCompSingleTon<PhotoCacheCtrl>.GetIns.CheckPCache(mData.playerId, mData.imagev))
            {
                stPhotoCacheIndex temp = default(stPhotoCacheIndex);
                temp.id = mData.playerId;
                temp.filename = str;
                temp.version = mData.imagev;
                PCompSingleTon<PhotoCacheCtrl>.GetIns.ChangePCache(temp, tex);
            }
            PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDicChange = true;
        }
        else
        {
            Debuger.LogError("loadFortressImage error : " + str);
        }
    }
}
