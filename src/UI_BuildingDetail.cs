/*
 * Shows a detail panel for the building chosen in the station copy and lets the player upgrade it,
 * speed it up or destroy it. UpadeDetailUI reads the chosen building from DATA_StationCopyInfo and
 * fills the texts, model view and energy bar. For the station's controller in the player's own
 * camp it also calls UpdateLevelUpUI, which lists the costs and sets mIsMaterialEnough and
 * mIsEnergyFull. OnLeveLUpBtnClk reads those flags, so UpadeDetailUI must run before a click can
 * start an upgrade. UpdateCallback counts down to mBuildInfo.timeStamp every frame, and each
 * server action sends mBuildInfo as JSON.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class UI_BuildingDetail : PUISingleTon<UI_BuildingDetail> {
	
	private Button mCoverBtn;
	private Text mNameTxt;
	private Text mLevelTxt;
	private Text mTypeTxt;
	private Text mDescribeTxt;
	private Text mDescribeTxt2;
	private RawImage mRawImage;
	private Text mCurEnergyTxt;
	private Text mMaxEnergyTxt;
	
	public string mName;
	public int mLevel;
	public string mDescribe;
	public string mDescribe2;
	/// <summary>
	/// Table row for the current level and the row for level + 1. The next-level row is filled only
	/// below the level cap, and the cost, speed-up and upgrade code reads it.
	/// </summary>
	private Table.Building mBuildingInfo;
	private Table.Building mBuildingInfoNext;
	/// <summary>
	/// Live state of the chosen building. timeStamp is the server second at which the running build
	/// or upgrade ends, because the countdown code shows timeStamp minus the current server second
	/// as the time left.
	/// </summary>
	public stStationBuildInfo mBuildInfo;
	
	private Button mLevelUpBtn;
	private Text mLevelUpBtnTxt;
	private Button mMoveBuildingBtn;
	private Button mDestroyBuildingBtn;
	private Text mNeedMaterialTxt;
	private Text mNeedTimeAndGoldTxt;

	private GameObject mSpeedUpPage;
	private Text mSpeedUpTxt;
	private Button mSpeedUpConfiemBtn;
	private Button mSpeedUpCancelBtn;

	/// <summary>
	/// Owned counts of the three upgrade materials, filled by UpdateLevelUpUI and compared with the
	/// next level's required counts.
	/// </summary>
	private int mMNum01;
	private int mMNum02;
	private int mMNum03;
	/// <summary>
	/// Set by UpdateLevelUpUI and read by OnLeveLUpBtnClk. Both stay false until UpdateLevelUpUI
	/// has run.
	/// </summary>
	private bool mIsEnergyFull = false;
	private bool mIsMaterialEnough = false;
	private GameObject mLvUpTimeShow;
	private Text mLvUpTimeTxt;

	private RectTransform mEnergyBarRect;
	/// <summary>
	/// Full width of the bar frame, read once in FindObj. The fill bar's width is this value times
	/// the energy ratio.
	/// </summary>
	private float mEnergyRectWight;
	public int mCurEnergy;
	public int mMaxEnergy;

	private GameObject mLevelUpAbout;
	private RectTransform mLevelUpBg;
	private RectTransform mLevelUpBg2;

	/// <summary>
	/// Loads the panel prefab and parents it under this object without keeping its world position.
	/// FindObj runs after the parenting because it looks children up from gameObject.
	/// </summary>
	protected override void AwakeCallback() {

		SetUILayer(EUIlayer.ExHigh );
		mUIRoot = PResMgr.GetObj("uiwidget__jz_jianzhu_tip02");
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
		mDescribeTxt2 = PGetChild (gameObject, "neirong01").GetComponent<Text> ();
		mRawImage = PGetChild (gameObject, "RawImage").GetComponent<RawImage> ();

		mEnergyBarRect = PGetChild (gameObject, "nl_tiao").GetComponent<RectTransform> ();
		mEnergyRectWight = PGetChild (gameObject, "nl_tiaokuang").GetComponent<RectTransform> ().sizeDelta.x;
		mCurEnergyTxt = PGetChild (gameObject, "Text01").GetComponent<Text> ();
		mMaxEnergyTxt = PGetChild (gameObject, "Text03").GetComponent<Text> ();

		mLevelUpBtn = PGetChild (gameObject, "Button_lv").GetComponent<Button> ();
		mLevelUpBtn.onClick.AddListener (OnLeveLUpBtnClk);
		mLevelUpBtnTxt = PGetChild (mLevelUpBtn.gameObject, "Text").GetComponent<Text> ();
		mMoveBuildingBtn = PGetChild (gameObject, "cn_botton").GetComponent<Button> ();
		mMoveBuildingBtn.onClick.AddListener (OnMoveBuildingBtnClk);
		mMoveBuildingBtn.interactable = false;
		mDestroyBuildingBtn = PGetChild (gameObject, "dq_botton").GetComponent<Button> ();
		mDestroyBuildingBtn.onClick.AddListener (OnDestroyBuildingBtnClk);
		mNeedMaterialTxt = PGetChild (gameObject, "Text_nr01").GetComponent<Text> ();
		mNeedTimeAndGoldTxt = PGetChild (gameObject, "Text_nr02").GetComponent<Text> ();

		mLevelUpAbout = PGetChild (gameObject, "shuxing");
		mLevelUpBg = PGetChild (gameObject, "di").GetComponent<RectTransform> ();
		mLevelUpBg2 = PGetChild (gameObject, "di_gezi").GetComponent<RectTransform> ();
		mLvUpTimeShow = PGetChild (gameObject, "Image_time");
		mLvUpTimeTxt = PGetChild (mLvUpTimeShow, "time").GetComponent<Text> ();

		mSpeedUpPage = PGetChild (gameObject, "di_jiasu");
		mSpeedUpTxt = PGetChild (mSpeedUpPage, "Text").GetComponent<Text> ();
		mSpeedUpConfiemBtn = PGetChild (mSpeedUpPage, "qr_botton").GetComponent<Button> ();
		mSpeedUpConfiemBtn.onClick.AddListener (OnSpeedUpConfiemBtnClk);
		mSpeedUpCancelBtn = PGetChild (mSpeedUpPage, "qx_botton").GetComponent<Button> ();
		mSpeedUpCancelBtn.onClick.AddListener (OnSpeedUpCancelBtnClk);

	}

	/// <summary>
	/// Each frame while the building is upgrading or newly building, shows timeStamp minus the
	/// server second as the time left; for example, timeStamp 5000 and server second 4880 give 120
	/// seconds. At zero or below it shows zero, sets the local status to Normal and hides the
	/// timer. After that, a level-up click takes the upgrade path instead of opening the speed-up
	/// page.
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

	/// <summary>
	/// Refreshes the whole panel from mChosedCopyBuild and the chosen station. Call it each time
	/// the panel is shown, because the button handlers rely on the flags and next-level row set
	/// here.
	/// </summary>
	public void UpadeDetailUI() {
		mBuildingInfo = PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChosedCopyBuild.mTableBuildInfo;
		mBuildInfo = PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChosedCopyBuild.mBuildInfo;;

		mName = PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChosedCopyBuild.mTableBuildInfo.Name;
		mLevel = mBuildInfo.level;
		string typeName = string.Empty;
		// The type name is looked up by the kind of the building's item. If that kind is missing,
		// TryGetValue sets typeName to null.
		PCompSingleTon<DATA_PlayerInfo>.GetIns.mItemDic.TryGetValue ((int)Singleton<Table.ItemManager> .Instance.GetItem (mBuildingInfo.ID).Kind, out typeName);
		mTypeTxt.text = typeName;

		mDescribe = (Global.DivideDescription (Singleton<Table.ItemManager> .Instance.GetItem (mBuildingInfo.ID).Description));
		// Below the cap, the next-level description comes from the item whose id is one above the
		// building id, and the next row comes from BuildingManager by build id and level + 1.
		if(mBuildInfo.level < PGlobalSetting.GetIns.mFortressBuildingLevelMax){
				mDescribe2 = Global.DivideDescription (Singleton<Table.ItemManager> .Instance.GetItem (mBuildingInfo.ID + 1).Description);
				mBuildingInfoNext = Singleton<Table.BuildingManager> .Instance.GetItem (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChosedCopyBuild.mTableBuildInfo.BuildId, mBuildInfo.level + 1);
			}
			else{
				mDescribe2 = string.Empty;
			}

		PCompSingleTon<ModelShowCtrl>.GetIns.SetTargetRawImage (mRawImage);
		PCompSingleTon<ModelShowCtrl>.GetIns.ShowItemAndRotate (mBuildingInfo.Model);

		mCurEnergy = mBuildInfo.hp;
		mMaxEnergy = mBuildingInfo.HPmax;

		// Any status other than Normal shows the timer and relabels the button. OnLeveLUpBtnClk
		// then opens the speed-up page.
		if (mBuildInfo.buildStatus == (int)StationDefine.enBuildStat.Normal) {
			mLvUpTimeShow.GSetActive(false);
			mLevelUpBtnTxt.text = "升  级";
		}else{
			mLvUpTimeShow.GSetActive(true);
			mLevelUpBtnTxt.text = "加  速";
		}

		mSpeedUpPage.GSetActive (false);

		mNameTxt.text = mName;
		mLevelTxt.text = mLevel.ToString() + "级";
		mDescribeTxt.text = mDescribe;
		mDescribeTxt2.text = mDescribe2;
		mCurEnergyTxt.text = mCurEnergy.ToString ();
		mMaxEnergyTxt.text = mMaxEnergy.ToString ();

		// Width is hp / HPmax times the frame width, capped at full. For example, hp 300, HPmax
		// 600 and a frame 400 wide give 200.
		float rateTmp = (float)mCurEnergy / (float)mMaxEnergy;
		if (rateTmp >= 1) {
			rateTmp = 1;
		}

		mEnergyBarRect.sizeDelta = new Vector2 (rateTmp * mEnergyRectWight, mEnergyBarRect.sizeDelta.y);

		// Upgrade controls show only for the station's controller in the player's own camp. A
		// non-controller in the same camp gets the short layout. Another camp gets the short
		// layout too.
		if ((StationDefine.enCamp)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData.camp == (StationDefine.enCamp)PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp) {
			if ((ulong)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData.controller == (ulong)PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.playerId) {
				mLevelUpAbout.GSetActive(true);
				mLevelUpBg.sizeDelta = new Vector2(mLevelUpBg.sizeDelta.x, 941f);
				mLevelUpBg2.sizeDelta = new Vector2(mLevelUpBg2.sizeDelta.x, 890f);
				UpdateLevelUpUI();
			}
			else{
				mLevelUpAbout.GSetActive(false);
				mLevelUpBg.sizeDelta = new Vector2(mLevelUpBg.sizeDelta.x, 500f);
				mLevelUpBg2.sizeDelta = new Vector2(mLevelUpBg2.sizeDelta.x, 440f);
			}
		}
		else{
			mLevelUpAbout.GSetActive(false);
			mLevelUpBg.sizeDelta = new Vector2(mLevelUpBg.sizeDelta.x, 500f);
			mLevelUpBg2.sizeDelta = new Vector2(mLevelUpBg2.sizeDelta.x, 440f);
		}
	}
	
	/// <summary>
	/// Lists up to three next-level materials with their required and owned counts, skipping any
	/// whose id is not positive. mIsMaterialEnough is true only if every owned count and the
	/// player's money reach their requirements. mIsEnergyFull is true only if hp equals HPmax
	/// exactly.
	/// </summary>
	void UpdateLevelUpUI() {

		if (mBuildingInfoNext != null) {
			mNeedMaterialTxt.text = string.Empty;
			if(mBuildingInfoNext.UpgradeItemId1 > 0){
				mMNum01 = PCompSingleTon<DATA_PlayerInfo>.GetIns.GetPackItemNumByTid (mBuildingInfoNext.UpgradeItemId1);
				mNeedMaterialTxt.text += Singleton<Table.ItemManager> .Instance.GetItem(mBuildingInfoNext.UpgradeItemId1).Name
					+ "\t\t" + mBuildingInfoNext.UpgradeItemNum1.ToString() + "个/已有" + mMNum01.ToString() + "个\n";
			}
			else{
				mNeedMaterialTxt.text += string.Empty;
			}
			
			if(mBuildingInfoNext.UpgradeItemId2 > 0){
				mMNum02 = PCompSingleTon<DATA_PlayerInfo>.GetIns.GetPackItemNumByTid (mBuildingInfoNext.UpgradeItemId2);
				mNeedMaterialTxt.text += Singleton<Table.ItemManager> .Instance.GetItem(mBuildingInfoNext.UpgradeItemId2).Name
					+ "\t\t" + mBuildingInfoNext.UpgradeItemNum2.ToString() + "个/已有" + mMNum02.ToString() + "个\n";
			}
			else{
				mNeedMaterialTxt.text += string.Empty;
			}
			
			if(mBuildingInfoNext.UpgradeItemId3 > 0){
				mMNum03 = PCompSingleTon<DATA_PlayerInfo>.GetIns.GetPackItemNumByTid (mBuildingInfoNext.UpgradeItemId3);
				mNeedMaterialTxt.text += Singleton<Table.ItemManager> .Instance.GetItem(mBuildingInfoNext.UpgradeItemId3).Name
					+ "\t\t" + mBuildingInfoNext.UpgradeItemNum3.ToString() + "个/已有" + mMNum03.ToString() + "个";
			}
			else{
				mNeedMaterialTxt.text += string.Empty;
			}
			
			mNeedTimeAndGoldTxt.text = "时间： " + Global.SecondToHMS(mBuildingInfoNext.UpgradeTime) + "\n所需金币： " + mBuildingInfoNext.UpgradeGold.ToString ();

			if( mMNum01 >= mBuildingInfoNext.UpgradeItemNum1 &&
			   mMNum02 >= mBuildingInfoNext.UpgradeItemNum2 &&
			   mMNum03 >= mBuildingInfoNext.UpgradeItemNum3 &&
			   (int)PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.money >= mBuildingInfoNext.UpgradeGold
			   ){
				mIsMaterialEnough = true;
			}else{
				mIsMaterialEnough = false;
			}
			
			if(mCurEnergy == mMaxEnergy){
				mIsEnergyFull = true;
			}else{
				mIsEnergyFull = false;
			}
		}

		// The level-up button is clickable only in the BossExtra copy type. In any other type it
		// stays disabled, whatever the flags say.
		if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyType == (uint)StationDefine.StationCoyType.BossExtra) {
			mLevelUpBtn.interactable = true;
			mLevelUpBtnTxt.color = Global.SetBtnEnableTxtColor(mLevelUpBtnTxt);
		} else {
			mLevelUpBtn.interactable = false;
			mLevelUpBtnTxt.color = Global.SetBtnUnableTxtColor(mLevelUpBtnTxt);
		}

		// At the level cap the upgrade section is hidden again and the short layout is restored,
		// overriding the tall layout the caller just set.
		if (mBuildInfo.level >= PGlobalSetting.GetIns.mFortressBuildingLevelMax) {
			mLevelUpAbout.GSetActive(false);
			mLevelUpBg.sizeDelta = new Vector2 (mLevelUpBg.sizeDelta.x, 500);
			mLevelUpBg2.sizeDelta = new Vector2(mLevelUpBg2.sizeDelta.x, 440);
		}
	}

	/// <summary>
	/// With status Normal, an upgrade needs these checks to pass in order: the building level must
	/// be below the station level, the materials and gold must suffice, and energy must be full.
	/// Each failed check shows its own tip. Any other status opens the speed-up page instead.
	/// </summary>
	void OnLeveLUpBtnClk() {
		if (mBuildInfo.buildStatus == (int)StationDefine.enBuildStat.Normal) {
			if(mBuildInfo.level < (int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData.level){
				if (!mIsMaterialEnough) {
					PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage (137);
				}
				else if (!mIsEnergyFull) {
					PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage (138);
				}
				else {
					DoLevelUp ();
				}
			}else{
				PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage (341);
			}
		}
		else {
			SpeedUpPageOpen();
		}
	}

	/// <summary>
	/// Fills two string-table formats: the first with the time left, the second with a gold cost
	/// scaled by the share of upgrade time still left, printed with no decimals. For example,
	/// UpgradeGold 1000, UpgradeTime 3600 and 900 seconds left give 250.
	/// </summary>
	void SpeedUpPageOpen() {

		mSpeedUpPage.GSetActive(true);
		
		string zhTemDec01 = string.Empty;
		zhTemDec01 = string.Format(Singleton<Table.StrDicManager> .Instance.GetItem(240).Str, Global.SecondToHMS((float)-(PCompSingleTon<PSTime>.GetIns.ServerSecond() - mBuildInfo.timeStamp)));
		zhTemDec01 = Global.DivideDescription(zhTemDec01);
		string zhTemDec02 = string.Empty;
		
		float countDownSec = 0.0f;
		countDownSec = -(PCompSingleTon<PSTime>.GetIns.ServerSecond() - mBuildInfo.timeStamp);
		zhTemDec02 = string.Format(Singleton<Table.StrDicManager> .Instance.GetItem(241).Str, (mBuildingInfoNext.UpgradeGold * (countDownSec / mBuildingInfoNext.UpgradeTime)).ToString("f0"));
		zhTemDec02 = Global.DivideDescription(zhTemDec02);
		mSpeedUpTxt.text = zhTemDec01 + zhTemDec02;
	}

	void OnMoveBuildingBtnClk() {}

	void OnDestroyBuildingBtnClk() {

		ConfirmToDestroyBuild ();
	}

	/// <summary>
	/// The confirm callback is hooked to OnConfirmDestroy, so the remove request is sent only after
	/// the player confirms in the two-button box.
	/// </summary>
	void ConfirmToDestroyBuild() {
		PUISingleTon<UI_MessageBox>.GetIns.mTipContent = EMSGBOX_CONTENT.DoubleBtn;
		PUISingleTon<UI_MessageBox>.GetIns.SetContentStr (225);
		PUISingleTon<UI_MessageBox>.GetIns.OpenUI ();
		PUISingleTon<UI_MessageBox>.GetIns.OnConfirmClk = OnConfirmDestroy;
	}

	/// <summary>
	/// Sends the building's state as buildInfo, with its client index converted to server x and y,
	/// plus the station id as fortressId, then closes the panel. DoLevelUp and the speed-up confirm
	/// build the same payload.
	/// </summary>
	void OnConfirmDestroy() {
		
		JsonData jsonData_0 = new JsonData ();
		Vector2 tmpPos = PCompSingleTon<DATA_StationCopyInfo>.GetIns.ClientIndexToServer(mBuildInfo.indexpos);
		JsonData jsonPos = new JsonData ();
		jsonPos ["x"] = tmpPos.x; 
		jsonPos ["y"] = tmpPos.y;
		JsonData jsonBuildInfo = new JsonData ();
		jsonBuildInfo ["buildId"] = mBuildInfo.buildId;
		jsonBuildInfo ["pos"] = jsonPos;
		jsonBuildInfo ["level"] = mBuildInfo.level;
		jsonBuildInfo ["hp"] = mBuildInfo.hp;
		jsonBuildInfo ["playerId"] = mBuildInfo.playerId;
		jsonBuildInfo ["buildStatus"] = mBuildInfo.buildStatus;
		jsonBuildInfo ["timeStamp"] = mBuildInfo.timeStamp;
		jsonData_0 ["fortressId"] = (int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData.id;
		jsonData_0 ["buildInfo"] = jsonBuildInfo;
		PCompSingleTon<GameClient>.GetIns.SendHttpReq ((ushort)EMSG_CMD.C2S_Fortress_RemoveBuild, jsonData_0);
		CloseUI ();
	}
	
	/// <summary>
	/// Same payload with the upgrade command. Unlike destroy and speed-up, it leaves the panel
	/// open.
	/// </summary>
	void DoLevelUp() {
		JsonData jsonData_0 = new JsonData ();
		Vector2 tmpPos = PCompSingleTon<DATA_StationCopyInfo>.GetIns.ClientIndexToServer(mBuildInfo.indexpos);
		JsonData jsonPos = new JsonData ();
		jsonPos ["x"] = tmpPos.x; 
		jsonPos ["y"] = tmpPos.y;
		JsonData jsonBuildInfo = new JsonData ();
		jsonBuildInfo ["buildId"] = mBuildInfo.buildId;
		jsonBuildInfo ["pos"] = jsonPos;
		jsonBuildInfo ["level"] = mBuildInfo.level;
		jsonBuildInfo ["hp"] = mBuildInfo.hp;
		jsonBuildInfo ["playerId"] = mBuildInfo.playerId;
		jsonBuildInfo ["buildStatus"] = mBuildInfo.buildStatus;
		jsonBuildInfo ["timeStamp"] = mBuildInfo.timeStamp;
		jsonData_0 ["fortressId"] = (int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData.id;
		jsonData_0 ["buildInfo"] = jsonBuildInfo;
		PCompSingleTon<GameClient>.GetIns.SendHttpReq ((ushort)EMSG_CMD.C2S_Fortress_UpgradeBuild, jsonData_0);
	}

	void OnSpeedUpConfiemBtnClk() {
		JsonData jsonData_0 = new JsonData ();
		Vector2 tmpPos = PCompSingleTon<DATA_StationCopyInfo>.GetIns.ClientIndexToServer(mBuildInfo.indexpos);
		JsonData jsonPos = new JsonData ();
		jsonPos ["x"] = tmpPos.x; 
		jsonPos ["y"] = tmpPos.y;
		JsonData jsonBuildInfo = new JsonData ();
		jsonBuildInfo ["buildId"] = mBuildInfo.buildId;
		jsonBuildInfo ["pos"] = jsonPos;
		jsonBuildInfo ["level"] = mBuildInfo.level;
		jsonBuildInfo ["hp"] = mBuildInfo.hp;
		jsonBuildInfo ["playerId"] = mBuildInfo.playerId;
		jsonBuildInfo ["buildStatus"] = mBuildInfo.buildStatus;
		jsonBuildInfo ["timeStamp"] = mBuildInfo.timeStamp;
		jsonData_0 ["fortressId"] = (int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData.id;
		jsonData_0 ["buildInfo"] = jsonBuildInfo;

		// Repeats the cost formula from SpeedUpPageOpen with the time left read again now. The int
		// cast truncates, while the shown text rounds: 249.6 shows as 250 but is sent as 249.
		float countDownSec = 0.0f;
		countDownSec = -(PCompSingleTon<PSTime>.GetIns.ServerSecond() - mBuildInfo.timeStamp);
		jsonData_0 ["lessMoney"] = (int)(mBuildingInfoNext.UpgradeGold * (countDownSec / mBuildingInfoNext.UpgradeTime));
		PCompSingleTon<GameClient>.GetIns.SendHttpReq ((ushort)EMSG_CMD.C2S_Fortress_SpeedUp, jsonData_0);

		CloseUI ();
	}

	/// <summary>
	/// Hides only the speed-up page; the detail panel stays open.
	/// </summary>
	void OnSpeedUpCancelBtnClk () {
		mSpeedUpPage.GSetActive (false);
	}

	void OnCoverBtnClk() {
		CloseUI ();
	}
}
