/*
 * Shows a read-only detail panel for a building picked on the map and lets the player enter that
 * station's copy. The caller sets mBuildingInfo, mBuildInfo and mStationData, then calls
 * UpadeDetailUI, which fills the texts, model view, energy bar and the enter button's label.
 * UpdateCallback runs a build and upgrade countdown against mBuildInfo.timeStamp.
 * OnEnterCopyBtnClk resolves the station's table data, stores it in DATA_StationCopyInfo and hands
 * off to MainRole.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_BuildingDetailOnMap : PUISingleTon<UI_BuildingDetailOnMap> {
	
	private Button mCoverBtn;
	private Text mNameTxt;
	private Text mLevelTxt;
	private Text mTypeTxt;
	private Text mDescribeTxt;
	private RawImage mRawImage;
	private Text mCurEnergyTxt;
	private Text mMaxEnergyTxt;
	
	public string mName;
	public int mLevel;
	public string mDescribe;
	/// <summary>
	/// Must be set before UpadeDetailUI, which reads Name, ID, Model and HPmax from it.
	/// </summary>
	public Table.Building mBuildingInfo;
	public stStationBuildInfo mBuildInfo;

	private int mMNum01;
	private int mMNum02;
	private int mMNum03;
	private Button mEnterCopyBtn;
	private Text mEnterTipTxt;

	private RectTransform mEnergyBarRect;
	private float mEnergyRectWight;
	public int mCurEnergy;
	public int mMaxEnergy;

	/// <summary>
	/// Station the building belongs to. It decides the button label and is the station entered on
	/// click.
	/// </summary>
	public StationData mStationData;
	public Table.Fortress mFortressTbData;
	private Table.FortressMiracle mMiracleTbData;
	
	private GameObject mLvUpTimeShow;
	private Text mLvUpTimeTxt;

	protected override void AwakeCallback() {
		
		SetUILayer(EUIlayer.ExHigh );
		mUIRoot = PResMgr.GetObj("uiwidget__jz_jianzhu_tip01");
		mUIRoot.transform.SetParent(transform, false);
		FindObj();
	}
	
	void FindObj() {
		mCoverBtn = PGetChild (gameObject, "close_Button").GetComponent<Button> ();
		mCoverBtn.onClick.AddListener (OnCoverBtnClk);
		
		mNameTxt = PGetChild (gameObject, "name").GetComponent<Text> ();
		mLevelTxt = PGetChild (gameObject, "lv").GetComponent<Text> ();
		mTypeTxt = PGetChild (gameObject, "kind").GetComponent<Text> ();
		mDescribeTxt = PGetChild (gameObject, "neirong").GetComponent<Text> ();
		mRawImage = PGetChild (gameObject, "RawImage").GetComponent<RawImage> ();

		mEnterCopyBtn = PGetChild (gameObject, "Button_lv").GetComponent<Button> ();
		mEnterCopyBtn.onClick.AddListener (OnEnterCopyBtnClk);
		mEnterTipTxt = PGetChild (gameObject, "Text").GetComponent<Text> ();
		mEnergyBarRect = PGetChild (gameObject, "nl_tiao").GetComponent<RectTransform> ();
		mEnergyRectWight = PGetChild (gameObject, "nl_tiaokuang").GetComponent<RectTransform> ().sizeDelta.x;
		mCurEnergyTxt = PGetChild (gameObject, "Text01").GetComponent<Text> ();
		mMaxEnergyTxt = PGetChild (gameObject, "Text03").GetComponent<Text> ();

		mLvUpTimeShow = PGetChild (gameObject, "Image_time");
		mLvUpTimeTxt = PGetChild (mLvUpTimeShow, "time").GetComponent<Text> ();
	}

	/// <summary>
	/// Counts down to timeStamp each frame. At zero or below it shows zero, sets the local status
	/// to Normal and hides the timer.
	/// </summary>
	protected override void UpdateCallback() {
		if (mBuildInfo.buildStatus == (int)StationDefine.enBuildStat.LevelUp) {
			if (-(float)(PCompSingleTon<PSTime>.GetIns.ServerSecond () - mBuildInfo.timeStamp) > 0) {
				mLvUpTimeTxt.text = "升级剩余时间\n" + Global.SecondToHMS ((float)-(PCompSingleTon<PSTime>.GetIns.ServerSecond () - mBuildInfo.timeStamp));
			}
			else if (-(float)(PCompSingleTon<PSTime>.GetIns.ServerSecond () - mBuildInfo.timeStamp) <= 0) {
				mLvUpTimeTxt.text = "升级剩余时间\n" + Global.SecondToHMS (0);
				mBuildInfo.buildStatus = (int)StationDefine.enBuildStat.Normal;
				mLvUpTimeShow.GSetActive(false);
			}
		}
		else if (mBuildInfo.buildStatus == (int)StationDefine.enBuildStat.NewBuild) {
			if (-(float)(PCompSingleTon<PSTime>.GetIns.ServerSecond () - mBuildInfo.timeStamp) > 0) {
				mLvUpTimeTxt.text = "建造剩余时间\n" + Global.SecondToHMS ((float)-(PCompSingleTon<PSTime>.GetIns.ServerSecond () - mBuildInfo.timeStamp));
			}
			else if (-(float)(PCompSingleTon<PSTime>.GetIns.ServerSecond () - mBuildInfo.timeStamp) <= 0) {
				mLvUpTimeTxt.text = "建造剩余时间\n" + Global.SecondToHMS (0);
				mBuildInfo.buildStatus = (int)StationDefine.enBuildStat.Normal;
				mLvUpTimeShow.GSetActive(false);
			}
		}
	}
	
	public void UpadeDetailUI() {

		mName = mBuildingInfo.Name;
		mLevel = mBuildInfo.level;
		string typeName = string.Empty;
		PCompSingleTon<DATA_PlayerInfo>.GetIns.mItemDic.TryGetValue ((int)Singleton<Table.ItemManager> .Instance.GetItem (mBuildingInfo.ID).Kind, out typeName);
		mTypeTxt.text = typeName;
		mDescribe = Global.DivideDescription (Singleton<Table.ItemManager> .Instance.GetItem (mBuildingInfo.ID).Description);

		PCompSingleTon<ModelShowCtrl>.GetIns.SetTargetRawImage (mRawImage);
		PCompSingleTon<ModelShowCtrl>.GetIns.ShowItemAndRotate (mBuildingInfo.Model);

		mCurEnergy = mBuildInfo.hp;
		mMaxEnergy = mBuildingInfo.HPmax;

		if (mBuildInfo.buildStatus == (int)StationDefine.enBuildStat.Normal) {
			mLvUpTimeShow.GSetActive(false);
		}else{
			mLvUpTimeShow.GSetActive(true);
		}

		mNameTxt.text = mName;
		mLevelTxt.text = mLevel.ToString() + "级";
		mDescribeTxt.text = mDescribe;
		mCurEnergyTxt.text = mCurEnergy.ToString ();
		mMaxEnergyTxt.text = mMaxEnergy.ToString ();

		// Bar width is hp / HPmax times the frame width, capped at the full width.
		float rateTmp = (float)mCurEnergy / (float)mMaxEnergy;
		if (rateTmp >= 1) {
			rateTmp = 1;
		}

		mEnergyBarRect.sizeDelta = new Vector2 (rateTmp * mEnergyRectWight, mEnergyBarRect.sizeDelta.y);

		if ((ulong)mStationData.controller == (ulong)PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.playerId) {
			mEnterTipTxt.text = "强化基站";
		}
		// This check sets the label on every call: the first text when the station's camp matches
		// the player's and is not Neutral, the second text otherwise.
		if (mStationData.camp == (uint)PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp && ((StationDefine.enCamp)mStationData.camp != StationDefine.enCamp.Neutral)) {
			mEnterTipTxt.text = "强化基站";
		} else {
			mEnterTipTxt.text = "攻占基站";
		}
	}

	/// <summary>
	/// Stations with an id below 100000 get a temporary fortress row built from their
	/// FortressMiracle entry. Others use the Fortress row looked up with 1 and the station level.
	/// Both the station and its row are stored in DATA_StationCopyInfo before MainRole is asked to
	/// enter, and then the panel closes.
	/// </summary>
	void OnEnterCopyBtnClk() {
		PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData = mStationData;
		if(mStationData.id < 100000){
			mMiracleTbData = Singleton<Table.FortressMiracleManager>.Instance.GetItem((int)mStationData.id);
			mFortressTbData = Singleton<Table.FortressMiracleManager>.Instance.MakeTempFortressTbInfo(mMiracleTbData); 
		}
		else{
			mFortressTbData = Singleton<Table.FortressManager> .Instance.GetItem(1, (int)mStationData.level);
		}
		PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationTbData = mFortressTbData;
		PCompSingleTon<MainRole>.GetIns.OnTipToEnterStationCopy ();
		CloseUI ();
	}
	
	void OnCoverBtnClk() {
		CloseUI ();
	}
}
