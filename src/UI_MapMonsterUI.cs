/*
 * Shows the name, level and rotating model of the map monster currently chosen in MapCopyCtrl. The
 * data is read from mCurChoseRole each time the panel opens, so it reflects whichever role is
 * chosen at that moment. The cover button only closes the panel.
 */
using Table;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using Holoville.HOTween;

public class UI_MapMonsterUI : PUISingleTon<UI_MapMonsterUI>
{
    Button mCoverBtn;
    public NpcMap mMapMonsterInfo;

    Text mNameTxt;
    Text mLevelTxt;
    Text mDecriptionTxt;
    Text mFindPosTxt;
    RawImage mRawImage;

    Vector2 mTempGPSPos;

    protected override void AwakeCallback()
    {
        SetUILayer(EUIlayer.BaseLayer);
        mUIRoot = (GameObject)PResMgr.GetObj("uiwidget__map_guaiwu_ui");
        mUIRoot.transform.SetParent(transform, false);
        FindObj();

    }

    void FindObj()
    {
        mCoverBtn = PGetChild(gameObject, "close_Button", true).GetComponent<Button>();
        mCoverBtn.onClick.AddListener(OnCoverBtnClk);

        mNameTxt = PGetChild(gameObject, "name", true).GetComponent<Text>();
        mLevelTxt = PGetChild(gameObject, "lv", true).GetComponent<Text>();
        mDecriptionTxt = PGetChild(gameObject, "neirong", true).GetComponent<Text>();

        mRawImage = PGetChild(gameObject, "RawImage", true).GetComponent<RawImage>();
        // Retargets the shared model renderer to this panel's image once, at creation;
        // UI_ChestOpenTip does the same with its own image.
        PCompSingleTon<ModelShowCtrl>.GetIns.SetTargetRawImage(mRawImage);
    }

    protected override void OnOpenUI()
    {
        mMapMonsterInfo = PCompSingleTon<MapCopyCtrl>.GetIns.mCurChoseRole.mTbData;
        UpdateUI();
    }

    void UpdateUI()
    {
        mNameTxt.text = mMapMonsterInfo.Name;
        mLevelTxt.text = mMapMonsterInfo.Lev.ToString() + "级";
        // The description field shows the player's address string, not data from the monster.
        mDecriptionTxt.text = PCompSingleTon<DATA_PlayerInfo>.GetIns.mAddressStr;
        // The model ID comes from the role's NPC table entry rather than from mTbData.
        PCompSingleTon<ModelShowCtrl>.GetIns.ShowItemAndRotate(PCompSingleTon<MapCopyCtrl>.GetIns.mCurChoseRole.mNpcTbInfo.ModelID);

    }

    void OnCoverBtnClk()
    {
        CloseUI();
    }    
}
