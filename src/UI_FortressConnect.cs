/*
 * Shows the player's connect keys as a horizontal strip so one can be picked as the far end of a
 * line from the station clicked last, then sends that pick to the server. Opening saves Main's
 * forward state, switches the camera and calls UpdateUI, which marks the fortress roles that match
 * a key and builds one widget per key, sorted by distance from the station held by
 * UI_BStationNInfo. Each widget reports back through OnChosedKey and OnUnChosedKey, which enable
 * or disable confirm and move the camera, while OnKeyUIDrag and OnStopDrag scroll and snap the
 * strip. Closing restores the saved state and releases every role marked on open.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Events;
using DG.Tweening;

public class UI_FortressConnect : PUISingleTon<UI_FortressConnect>
{
    private ScrollRect mScrollRect;
    private RectTransform mGridRootRect;
    /// <summary>
    /// Its size and world position at Awake set mCheckRect and mLoadRect, and its height becomes
    /// the strip height in UpdateUI.
    /// </summary>
    private RectTransform mRectForCheck;
    /// <summary>
    /// Widgets in display order after GridListSort; entry i sits at x = 272 * i.
    /// </summary>
    private List<UI_FortressConnectKey> mGridList;

    private Button mConfirmBtn;
    private Text mConfirmBtnTxt;
    private Button mCancelBtn;
    private Button mHideBtn;
    private Image mHideImage;
    private GameObject mPanelObj;
    private GameObject mPanelObj1;
    /// <summary>
    /// Handed to every key widget as mChoseRect and mLoadPicRect; both are computed once in
    /// FindObj.
    /// </summary>
    private Rect mCheckRect;
    private Rect mLoadRect;
    /// <summary>
    /// Running total of widget widths; after UpdateUI it is 272 times the widget count, e.g. 816
    /// for three.
    /// </summary>
    private float mMoveGridWidth = 0;
    /// <summary>
    /// Snap index from OnStopDrag: zero or negative, the number of 272 widths the strip is shifted
    /// left.
    /// </summary>
    private int mTempCount;
    public UI_FortressConnectKey mChosedStationUI;

    /// <summary>
    /// Roles that matched a key and had a model when the list opened; each got OnOpenConnectUI and
    /// gets OnCloseConnectUI on close.
    /// </summary>
    private List<FortressRole> mKeyFortressRoles;
    /// <summary>
    /// Filled by IsHaveFortress in OnChosedKey.
    /// </summary>
    FortressRole mChosedFortressRole;

    protected override void AwakeCallback()
    {
        mUIType = EUIType.FirstWindow;
        mKeyFortressRoles = new List<FortressRole>();
        SetDestroyImmediate(true);
        mGridList = new List<UI_FortressConnectKey>();

        SetUILayer(EUIlayer.SystemLayer);

        // The panel prefab must sit under this object before FindObj, since every PGetChild lookup
        // there searches this object's children.
        mUIRoot = PResMgr.GetObj("uipanel__cj_jz_liebiao");
        mUIRoot.transform.SetParent(this.transform, false);

        FindObj();
    }

    private void FindObj()
    {
        mScrollRect = PGetChild(gameObject, "MovePanel").GetComponent<ScrollRect>();
        mCancelBtn = PGetChild(gameObject, "qx_botton").GetComponent<Button>();
        mConfirmBtn = PGetChild(gameObject, "lj_botton").GetComponent<Button>();
        mConfirmBtnTxt = PGetChild(mConfirmBtn.gameObject, "Text_queren").GetComponent<Text>();
        mGridRootRect = PGetChild(gameObject, "MoveGrid").GetComponent<RectTransform>();
        mRectForCheck = PGetChild(gameObject, "ChoseRect").GetComponent<RectTransform>();
        mHideBtn = PGetChild(gameObject, "yincang_Button").GetComponent<Button>();
        mHideBtn.onClick.AddListener(OnSwitchList);
        mHideImage = PGetChild(mHideBtn.gameObject, "Image").GetComponent<Image>();
        mPanelObj = PGetChild(gameObject, "di_kuang");
        mPanelObj1 = PGetChild(gameObject, "diwen");

        // Example: a 1000 by 200 ChoseRect gives a 60 by 12 check rect and a 250 by 12 load rect,
        // both centred on its world position.
        mCheckRect.size = new Vector2(mRectForCheck.rect.width * 0.06f, mRectForCheck.rect.height * 0.06f);
        mCheckRect.center = mRectForCheck.transform.position;

        mLoadRect.size = new Vector2(mRectForCheck.rect.width * 0.25f, mRectForCheck.rect.height * 0.06f);
        mLoadRect.center = mRectForCheck.transform.position;

        mCancelBtn.onClick.AddListener(OnCancelClk);
        mConfirmBtn.onClick.AddListener(OnConfirmClk);
        // Confirm starts disabled; only OnChosedKey enables it.
        mConfirmBtn.interactable = false;
        mConfirmBtnTxt.color = Global.SetBtnUnableTxtColor(mConfirmBtnTxt);
        // With the ScrollRect off, the strip moves only through OnKeyUIDrag and OnStopDrag.
        mScrollRect.enabled = false;
    }

    protected override void OnOpenUI()
    {
        // The guard keeps a reopen from adding this window twice; OnDestroyCallback removes it.
        if (!WindowManager.GetIns.mWindowLayerUIList.Contains(this))
        {
            WindowManager.GetIns.mWindowLayerUIList.Add(this);
        }

        Main.Ins.mIsConnectLine = true;
        // Saved so OnCloseUI can put the forward state back.
        Main.Ins.mForwardStateLast = Main.Ins.mForwardState;

        PCompSingleTon<CameraCtrl>.GetIns.OnSwitchToConnect();

        // Emptied before UpdateUI refills it, so roles from an earlier opening are not counted
        // again.
        mKeyFortressRoles.Clear();

        UpdateUI();
    }

    protected override void OnCloseUI()
    {
        Main.Ins.mIsConnectLine = false;
        Main.Ins.mForwardState = Main.Ins.mForwardStateLast;

        PCompSingleTon<CameraCtrl>.GetIns.OnSwitchBackConnect();

        for (int i = 0; i < mKeyFortressRoles.Count; i++)
        {
            mKeyFortressRoles[i].OnCloseConnectUI();
        }
    }

    protected override void OnDestroyCallback()
    {
        if (WindowManager.GetIns.mWindowLayerUIList.Contains(this))
        {
            WindowManager.GetIns.mWindowLayerUIList.Remove(this);
        }
    }

    private void OnCancelClk()
    {
        CloseUI();
    }


    public void UpdateUI()
    {
        // First pass: for each key, the first role with the same fortress id is found; only roles
        // with a model are recorded and switched to the connect display, while a key with no match
        // still gets a widget below.
        for (int i = 0; i < PCompSingleTon<DATA_PlayerInfo>.GetIns.mConnetKeysList.Count; i++)
        {
            for (int j = 0; j < PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList.Count; j++)
            {
                if (PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList[j].mEntityInfo.id == PCompSingleTon<DATA_PlayerInfo>.GetIns.mConnetKeysList[i].fortressId)
                {
                    if (PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList[j].mModelRole != null)
                    {
                        mKeyFortressRoles.Add(PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList[j]);
                        PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList[j].OnOpenConnectUI();
                    }
                    // Stops at the first role with that id, whether or not it has a model.
                    break;
                }
            }
        }
        for (int i = 0; i < PCompSingleTon<DATA_PlayerInfo>.GetIns.mConnetKeysList.Count; i++)
        {
            GameObject obj = PResMgr.GetObj("uiwidget__jz_liebiao_child");
            obj.transform.SetParent(this.mGridRootRect.transform, false);

            UI_FortressConnectKey ui = obj.AddComponent<UI_FortressConnectKey>();

            ui.SetDate(PCompSingleTon<DATA_PlayerInfo>.GetIns.mConnetKeysList[i]);

            // Every widget shares the same two rects and reports selection back through these
            // callbacks.
            ui.mChoseRect = mCheckRect;
            ui.mLoadPicRect = mLoadRect;
            ui.OnChosed = OnChosedKey;
            ui.OnChoseCancel = OnUnChosedKey;

            mGridList.Add(ui);
        }

        // Sorting before placing puts the nearest key at x = 0.
        GridListSort();

        mMoveGridWidth = 0;
        for (int i = 0; i < mGridList.Count; i++)
        {
            mGridList[i].UpdateUI();

            // Only x is laid out; each widget keeps its own y.
            mGridList[i].transform.localPosition = new Vector3(mMoveGridWidth, mGridList[i].transform.localPosition.y, 0);

            mMoveGridWidth += 272;
        }

        mGridRootRect.sizeDelta = new Vector2(mMoveGridWidth, mRectForCheck.sizeDelta.y);
    }

    public void GridListSort()
    {
        // Orders keys by game-space distance from the UI_BStationNInfo station, nearest first.
        // Distances are cut to whole numbers before subtracting, so 10.7 against 3.2 gives 10 - 3
        // = 7 and the second key goes first; keys within the same whole unit compare equal and
        // List.Sort may leave them in any order.
        mGridList.Sort(delegate (UI_FortressConnectKey keyA, UI_FortressConnectKey keyB)
            {
                Vector3 curPos = Common.GamePosOfGps(PUISingleTon<UI_BStationNInfo>.GetIns.mStationData.latitude, PUISingleTon<UI_BStationNInfo>.GetIns.mStationData.longitude, 0);
                int valA = (int)(curPos - Common.GamePosOfGps(keyA.mKeyData.latitude, keyA.mKeyData.longitude, 0)).magnitude;
                int valB = (int)(curPos - Common.GamePosOfGps(keyB.mKeyData.latitude, keyB.mKeyData.longitude, 0)).magnitude;

                return valA - valB;
            });

    }

    public void OnKeyUIDrag(float val)
    {
        // The drag delta is scaled by 1.5, so a drag of 100 moves the strip 150 to the right.
        mGridRootRect.localPosition += Vector3.right * val * 1.5f;
    }

    public void OnStopDrag()
    {
        // Turns the offset into whole 272 widths, subtracting 0.5 then casting toward zero. With
        // three keys: x = -400 gives -1.97, so -1 and the strip rests at -272; x = -900 gives
        // -3.81, so -3, clamped to -2 (x = -544); any positive offset ends at 0.
        mTempCount = (int)(mGridRootRect.localPosition.x / 272 - 0.5f);
        if (mTempCount > 0)
        {
            mTempCount = 0;
        }
        if ((int)(-mTempCount) >= (int)mGridList.Count)
        {
            mTempCount = 1 - mGridList.Count;
        }
        mGridRootRect.localPosition = new Vector3(mTempCount * 272, mGridRootRect.localPosition.y, 0);
    }

    private void OnChosedKey(UI_FortressConnectKey ui)
    {
        mChosedStationUI = ui;
        mConfirmBtn.interactable = true;
        mConfirmBtnTxt.color = Global.SetBtnEnableTxtColor(mConfirmBtnTxt);

        // A key with no fortress just returns the camera to the general connect view.
        if (PCompSingleTon<DATA_FortressInfo>.GetIns.IsHaveFortress(mChosedStationUI.mKeyData.fortressId, out mChosedFortressRole))
        {
            // Every recorded role gets OnOpenConnectUI again, back to its opening state, before
            // the chosen one alone gets OnChosedConnectUI.
            for (int i = 0; i < mKeyFortressRoles.Count; i++)
            {
                mKeyFortressRoles[i].OnOpenConnectUI();
            }

            if (mChosedFortressRole.mModelRole != null)
            {
                mChosedFortressRole.OnChosedConnectUI();

                // The camera focuses on the chosen fortress only when it has a model.
                PCompSingleTon<CameraCtrl>.GetIns.OnSwitchToNewStation(mChosedFortressRole.transform.position);
            }
            else
            {
                PCompSingleTon<CameraCtrl>.GetIns.OnSwitchToConnect();
            }
        }
        else
        {
            PCompSingleTon<CameraCtrl>.GetIns.OnSwitchToConnect();
        }
    }

    private void OnUnChosedKey()
    {
        mConfirmBtn.interactable = false;
        mConfirmBtnTxt.color = Global.SetBtnUnableTxtColor(mConfirmBtnTxt);

        mChosedStationUI = null;
    }

    private void OnConfirmClk()
    {
        // Nothing is sent until a key has been chosen.
        if (mChosedStationUI == null)
        {
            return;
        }

        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);

        JsonData jsonData = new JsonData();
        // Request 46 carries the start fortress (the station clicked last), the chosen key's
        // fortress, the player's camp and GPS position, with x as latitude and y as longitude; no
        // callback is passed.
        jsonData["sFortressId"] = PCompSingleTon<DATA_FortressInfo>.GetIns.mCurClickStationData.id.ToInt();
        jsonData["eFortressId"] = mChosedStationUI.mKeyData.fortressId.ToInt();
        jsonData["camp"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.attrib.camp.ToInt();
        jsonData["latitude"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos.x;
        jsonData["longitude"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos.y;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(46, jsonData, null);


        // The same start and end, their coordinates and a key from MakeLineKey are stored as
        // mCreateLineInfo; the window stays open.
        stLinesInfo linesInfo = new stLinesInfo();
        linesInfo.startId = (int)PCompSingleTon<DATA_FortressInfo>.GetIns.mCurClickStationData.id;
        linesInfo.slatitude = PCompSingleTon<DATA_FortressInfo>.GetIns.mCurClickStationData.latitude;
        linesInfo.slongitude = PCompSingleTon<DATA_FortressInfo>.GetIns.mCurClickStationData.longitude;
        linesInfo.endId = mChosedStationUI.mKeyData.fortressId;
        linesInfo.elatitude = mChosedStationUI.mKeyData.latitude;
        linesInfo.elongitude = mChosedStationUI.mKeyData.longitude;
        linesInfo.campType = (ECampType)PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp.ToInt();
        linesInfo.strKey = PCompSingleTon<DATA_SceneData>.GetIns.MakeLineKey(linesInfo.startId, linesInfo.endId);

        PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateLineInfo = linesInfo;
    }

    private void OnSwitchList()
    {
        // Hiding collapses the list and both backing panels, moves the toggle from x -324 to 332
        // and turns its arrow from 90 to -90 degrees; showing reverses all of it.
        if (mScrollRect.gameObject.activeSelf)
        {
            mScrollRect.gameObject.SetActive(false);
            mPanelObj.gameObject.SetActive(false);
            mPanelObj1.gameObject.SetActive(false);
            mHideBtn.transform.localPosition = new Vector3(332f, -146.3f, 0);
            mHideImage.transform.localEulerAngles = new Vector3(0, 0, -90f);
        }
        else
        {
            mScrollRect.gameObject.SetActive(true);
            mPanelObj.gameObject.SetActive(true);
            mPanelObj1.gameObject.SetActive(true);
            mHideBtn.transform.localPosition = new Vector3(-324f, -146.3f, 0);
            mHideImage.transform.localEulerAngles = new Vector3(0, 0, 90f);
        }
    }

}
