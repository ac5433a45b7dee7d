/*
 * Shows one connect-key entry in a horizontally dragged list. AwakeCallback finds the child
 * widgets, SetDate stores the key data and UpdateUI writes name, creator, distance, key count and
 * level into them. Each FixedUpdate checks the item's world position against two rects assigned
 * from outside: entering mChoseRect enlarges the item and raises OnChosed, and leaving it shrinks
 * the item and raises OnChoseCancel. Entering mLoadPicRect downloads the picture, and leaving it
 * drops the picture. Drag deltas and pointer release go to the UI_FortressConnect singleton, which
 * moves the list.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class UI_FortressConnectKey : PUIBase, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler, IDragHandler
{
    private RectTransform mSelfRect;
    private Image mStationPicImage;
    private Text mNameTxt;
    private Text mPosTxt;
    private Text mDisTxt;
    private Text mLvTxt;
    private Text mNumTxt;

    public Sprite mPhotoSprite;
    public stConnectKeys mKeyData;
    private Vector3 mParentPos;

    public Rect mChoseRect;
    public Rect mLoadPicRect;


    public PAction<UI_FortressConnectKey> OnChosed;
    public PAction OnChoseCancel;

    private bool mIsChosed;
    private bool mLoadPic;

    protected override void AwakeCallback()
    {
        mSelfRect = gameObject.GetComponent<RectTransform>();
        mStationPicImage = PGetChild(gameObject, "jz_tu", true).GetComponent<Image>();
        mNameTxt = PGetChild(gameObject, "name", true).GetComponent<Text>();
        mPosTxt = PGetChild(gameObject, "didian", true).GetComponent<Text>();
        mDisTxt = PGetChild(gameObject, "juli", true).GetComponent<Text>();
        mLvTxt = PGetChild(gameObject, "lv", true).GetComponent<Text>();
        mNumTxt  = PGetChild(gameObject, "shuliang", true).GetComponent<Text>();
        // Items start at 0.8 scale, the unselected size; FixedUpdate switches between this and
        // full scale.
        mSelfRect.localScale = Vector3.one * 0.8f;
    }

    /// <summary>
    /// Only stores the data; UpdateUI must run afterwards to show it, and FixedUpdate reads
    /// mKeyData.image when loading the picture.
    /// </summary>
    public void SetDate(stConnectKeys data)
    {
        mKeyData = data;
    }

    public void UpdateUI()
    {
        mNameTxt.text = mKeyData.name;
        mPosTxt.text = mKeyData.creatorName;
        // Global.mSb is shared, so it is cleared before reuse.
        Global.mSb.Length = 0;
        // Distance is the length between the game positions of the current station and of this
        // key, truncated to int, with "m" appended; a magnitude of 123.9 shows "123m".
        Vector3 tradius = Common.GamePosOfGps(PUISingleTon<UI_BStationNInfo>.GetIns.mStationData.latitude, PUISingleTon<UI_BStationNInfo>.GetIns.mStationData.longitude, 0);
        Global.mSb.Append(((int)(tradius - Common.GamePosOfGps(mKeyData.latitude, mKeyData.longitude, 0)).magnitude).ToString());
        Global.mSb.Append("m");
        mDisTxt.text = Global.mSb.ToString();
        mNumTxt.text = mKeyData.keyNum.ToString();
        mLvTxt.text = "LV." + mKeyData.level.ToString();

    }

    void FixedUpdate()
    {
        mParentPos = transform.localPosition + transform.parent.localPosition;
        // mIsChosed makes the scale change and the events happen only on the frame the item
        // crosses the rect edge, not on every frame inside it.
        if (mChoseRect.Contains(mSelfRect.transform.position))
        {
            if (!mIsChosed)
            {
                mIsChosed = true;
                mSelfRect.localScale = Vector3.one;
                if (OnChosed != null)
                {
                    OnChosed(this);
                }
            }
        }
        else
        {
            if (mIsChosed)
            {
                mIsChosed = false;
                mSelfRect.localScale = Vector3.one * 0.8f;
                if (OnChoseCancel != null)
                {
                    OnChoseCancel();
                }
            }
        }

        // mLoadPic makes the image load once per entry into mLoadPicRect; on leaving, the sprite
        // is cleared and unused assets are unloaded so off-screen items release their textures.
        if (!mLoadPic )
        {
            if (mLoadPicRect.Contains(mSelfRect.transform.position))
            {
                mLoadPic = true;
                LoadFortressImage(mKeyData.image);
            }
        }
        else
        {
            if (!mLoadPicRect.Contains(mSelfRect.transform.position))
            {
                mLoadPic = false;
                mPhotoSprite = null;
                mStationPicImage.sprite = null;
                Resources.UnloadUnusedAssets();
            }
        }
    }


    public void LoadFortressImage(string headStr)
    {
        StartCoroutine(loadFortressImage(headStr));
    }

    /// <summary>
    /// Tries the URL PhotoCacheCtrl gives for this fortress id and image version first; if that is
    /// empty, builds a remote URL from the image name with a 200x200 view and a time version, and
    /// islocal records which source was used.
    /// </summary>
    IEnumerator loadFortressImage(string str)
    {
        bool islocal = true;
        string url = PCompSingleTon<PhotoCacheCtrl>.GetIns.GetFortressImageUrl(mKeyData.fortressId, mKeyData.imageVersion);
        if (string.IsNullOrEmpty(url))
        {
            islocal = false;
            url = string.Format(PSystemSetting.GetIns.mFortressPicURL + "{0}?imageView2/1/w/200/h/200/?v={1}", str, PCompSingleTon<PSTime>.GetIns.GetTimeVersion());
        }
        WWW www = new WWW(url);
        yield return www;
        // On failure, the error is logged with the image name and the image is left unchanged.
        if (www.isDone && www.error == null)
        {
            Texture2D tex = www.texture;
            mPhotoSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
            mStationPicImage.sprite = mPhotoSprite;
            mStationPicImage.color =  Global.ShowColor;
            // Only remote downloads are cached, and only when no cache entry exists for this id
            // and version.
            if (!islocal && (!PCompSingleTon<PhotoCacheCtrl>.GetIns.CheckFCache(mKeyData.fortressId, mKeyData.imageVersion)))
            {
                
                stPhotoCacheIndex temp = new stPhotoCacheIndex();
                temp.id = mKeyData.fortressId;
                temp.filename = mKeyData.image;
                temp.version = mKeyData.imageVersion;
                PCompSingleTon<PhotoCacheCtrl>.GetIns.ChangeFCache(temp, tex);
            }
        }
        else
        {
            Debuger.LogError("loadFortressImage error : " + str);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Only the horizontal delta is forwarded.
        PUISingleTon<UI_FortressConnect>.GetIns.OnKeyUIDrag(eventData.delta.x);
    }

    public void OnPointerDown(PointerEventData eventData)
    {

    }

    /// <summary>
    /// Pointer down does nothing; releasing the pointer ends the list drag.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        PUISingleTon<UI_FortressConnect>.GetIns.OnStopDrag();
    }
}
