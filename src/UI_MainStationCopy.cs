/*
 * Drives the screen shown inside a station copy. It loads the panel prefab and wires its buttons,
 * and on each opening it sets up the controls for the current copy type, rebuilds blocks and
 * buildings through StationCopyCtrl, and asks for fresh bag data. Holding fire, throwing a bomb,
 * healing, building and repairing all change the shared mCurCopyState and mIsInBattle values in
 * DATA_StationCopyInfo, and those values gate the other actions. Settlement runs at most once per
 * opening, from either the time limit or the back-button confirmation. OnLeaveStationCopy then
 * tears the copy down and restores the map and the background music.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

/// <summary>
/// 基地界面
/// </summary>
public class UI_MainStationCopy : PUISingleTon<UI_MainStationCopy>
{
	private Button mFireBtn;
	/// <summary>
	/// Added to the fire button at runtime in FindObj; UpdateCallback polls it every frame, because
	/// the fire button itself has no click listener.
	/// </summary>
	private LongPressBtn mFirePressBtn;
	private Button mCureBtn;
	private Button mBoomBtn;
	/// <summary>
	/// Parent object of the bomb controls; OnOpenUI hides the whole group for camp copies and for
	/// the copy type whose value is 0.
	/// </summary>
	private GameObject mBoomGO;
	/// <summary>
	/// Selection backdrop shown while a bomb target is being chosen; OnUseBoom hides it again.
	/// </summary>
	private GameObject mBoomChooseBg;
	private Button mBackBtn;
	private Button mCreateBtn;
	private Button mFixBtn;

	private Button mSelectDefendBtn;
	private Image mSelectDefendImage;
	private Button mSelectResBtn;
	private Image mSelectResImage;
	private Button mSelectSupportBtn;
	private Image mSelectSupportImage;

	/// <summary>
	/// Tint of the selected category tab in the build panel; mColorUnChose below tints the other
	/// two tabs.
	/// </summary>
	private Color mColorChose = new Color(64f / 255f, 199f / 255f, 255f / 255f, 255f / 255f);
	private Color mColorUnChose = new Color(163f / 255f, 90f / 255f, 100f / 255f, 213f / 255f);

	private Text mCureHaveNumTxt;
	private Text mBoomHaveNumTxt;

	private Image mWeaponImage;
	private Image mCureImage;
	private Image mBoomImage;

	/// <summary>
	/// 基地计时
	/// </summary>
	private Text mClockCountTxt;

	/// <summary>
	/// 建造
	/// </summary>
	private GameObject mBuildPanel;
	/// <summary>
	/// Fetched in FindObj but not read anywhere in this class; the list is scrolled by moving
	/// mGridRoot directly.
	/// </summary>
	private ScrollRect mScrollRect;
	private RectTransform mBGRect;
	/// <summary>
	/// Parent of the pooled building widgets; its width is set from mPanelWight after each layout
	/// pass.
	/// </summary>
	private RectTransform mGridRoot;
	/// <summary>
	/// Background rectangle in local space, captured once in FindObj, that CheckInRect tests the
	/// pointer against.
	/// </summary>
	private Rect mCheckRect;
	private Vector2 mCheckPoint;

	private GameObject mBattleWinPanel;
	private Button mBattleWinBtn;
	private GameObject mBattleFailPanel;
	private Button mBattleFailBtn;
	private List<Image> mBattleWinRewardList;
	private List<Image> mBattleFailRewardList;

	/// <summary>
	/// 背包建筑列表
	/// </summary>
	public List<UI_BuildItem> mBuildItemUIList;
	/// <summary>
	/// 列表类型
	/// </summary>
	private ECreateBuildType mCurShowType;
	/// <summary>
	/// 建造面板宽度
	/// </summary>
	private float mPanelWight;
	/// <summary>
	/// True while the build panel is shown at full scale; the panel is never deactivated, only
	/// scaled between zero and one.
	/// </summary>
	private bool mIsOpenBuild;

	/// <summary>
	/// 是否操作过
	/// </summary>
	private bool mIsOperate;

	//建筑筛选的临时变量
	private int mTempLimitType;

	//计时
	private float mSyncClock;

	//能量值
	private GameObject mEnergyBarObj;
	private Image mEnergyBarRect;
	/// <summary>
	/// Receives an EnergyGetHurtInCopy component in FindObj; this class does not change it
	/// otherwise.
	/// </summary>
	private Image mEnergyBarHurt;
	private float mEnergyBarHeight = 269f;

	//技能按钮时间
	private BtnCDClock mCureBtnCDClock;
	private BtnCDClock mBoomBtnCDClock;
	//使用物品个数
	private int mCureHaveNum;
	//使用物品冷却
	private float mCureColdDown;
	//使用物品个数
	private int mBoomHaveNum;
	//使用物品冷却
	private float mBoomColdDown;

	/// <summary>
	/// 射击时间
	/// </summary>
	private float mShootTime;

	//发送过战斗消息了（服务器收到消息删除链接了 这样每次发送战斗完成消息太乱 但是现在不可能根据操作后再发送所以过滤下）
	private bool mIsSend;

	/// <summary>
	/// Particle effect placed once under this UI in FindObj and played on every heal in OnUseCure.
	/// </summary>
	private GameObject mGetEnergyPar;

	private Button mRewardIcon01Btn;
	private Button mRewardIcon02Btn;
	private Button mRewardIcon03Btn;
	private Button mRewardIcon04Btn;
	private Button mRewardIcon05Btn;

	private Button mRewardFIcon01Btn;
	private Button mRewardFIcon02Btn;
	private Button mRewardFIcon03Btn;
	private Button mRewardFIcon04Btn;
	private Button mRewardFIcon05Btn;

	/// <summary>
	/// The prefab root must be parented under this object before FindObj runs, because every lookup
	/// in FindObj searches from gameObject.
	/// </summary>
	protected override void AwakeCallback()
	{
		mBattleFailRewardList = new List<Image>();
		mBattleWinRewardList = new List<Image>();
		mUIType = EUIType.UI_HomeBattle;
		SetNotDestroy();
		mBuildItemUIList = new List<UI_BuildItem>();
		SetUILayer(EUIlayer.UI_Layer_0);
		mUIRoot = PResMgr.GetObj("uipanel__new_jz_fuben");
		mUIRoot.transform.SetParent(transform, false);
		FindObj();
	}

	/// <summary>
	/// Caches every widget the screen uses and attaches listeners once. It also adds the
	/// LongPressBtn and both BtnCDClock components at runtime, so it must run only once per
	/// instance.
	/// </summary>
	private void FindObj()
	{
		mBackBtn = PGetChild(gameObject, "Button_fanhui", true).GetComponent<Button>();
		mBackBtn.onClick.AddListener(OnBackBtnClk);
		mCreateBtn = PGetChild(gameObject, "Button_jianzao", true).GetComponent<Button>();
		mFixBtn = PGetChild(gameObject, "Button_weixiu", true).GetComponent<Button>();
		mCreateBtn.onClick.AddListener(OnCreateBtnClk);
		mFixBtn.onClick.AddListener(OnFixBtnClk);

		mScrollRect = PGetChild(gameObject, "Frame", true).GetComponent<ScrollRect>();
		mGridRoot = PGetChild(gameObject, "MoveGrid", true).GetComponent<RectTransform>();

		mBGRect = PGetChild(gameObject, "di", true).GetComponent<RectTransform>();
		mCheckRect = mBGRect.rect;
		mCheckRect.center = mBGRect.localPosition;

		mBuildPanel = PGetChild(gameObject, "jianzao_lan", true);
		// The build panel stays active and is hidden by zero scale, so its tab buttons can still
		// be found below; OnCreateBtnClk and OnFixBtnClk toggle only the scale.
		mBuildPanel.GSetActive(true);
		mBuildPanel.transform.localScale = Vector3.zero;

		//攻击按钮
		mFireBtn = PGetChild(gameObject, "Button_gongji", true).GetComponent<Button>();
		mFirePressBtn = mFireBtn.gameObject.AddComponent<LongPressBtn>();
		mWeaponImage = PGetChild(mFireBtn.gameObject, "wuqi", true).GetComponent<Image>();
		//治疗按钮
		mCureBtn = PGetChild(PGetChild(gameObject, "nl", true), "ditu02", true).GetComponent<Button>();
		// The cooldown clocks are told which button to lock and which icon to use as the fill
		// cover; OnOpenUI resets both covers on each opening.
		mCureBtnCDClock = mCureBtn.gameObject.AddComponent<BtnCDClock>();
		mCureBtnCDClock.mIsAdd = true;
		mCureBtnCDClock.CDButton = mCureBtn;
		mCureImage = PGetChild(PGetChild(gameObject, "nl", true), "nl_icon", true).GetComponent<Image>();
		//炸弹按钮
		//交互在BoomChooseRole里面
		mBoomGO = PGetChild(gameObject, "tnt", true);
		mBoomBtn = PGetChild(PGetChild(gameObject, "tnt", true), "ditu02", true).GetComponent<Button>();
		mBoomChooseBg = PGetChild(PGetChild(gameObject, "tnt", true), "xz", true);
		mBoomBtnCDClock = mBoomBtn.gameObject.AddComponent<BtnCDClock>();
		mBoomBtnCDClock.mIsAdd = true;
		mBoomBtnCDClock.CDButton = mBoomBtn;
		mBoomImage = PGetChild(PGetChild(gameObject, "tnt", true), "tnt_icon", true).GetComponent<Image>();

		//治疗次数
		mCureHaveNumTxt = PGetChild(mCureBtn.transform.parent.gameObject, "Text", true).GetComponent<Text>();
		mBoomHaveNumTxt = PGetChild(mBoomBtn.transform.parent.gameObject, "Text", true).GetComponent<Text>();
		mCureBtnCDClock.CoverImage = mCureImage;
		mBoomBtnCDClock.CoverImage = mBoomImage;

		mCureBtn.onClick.AddListener(OnCureBtnClk);
		mBoomBtn.onClick.AddListener(OnBoomBtnClk);

		mSelectDefendBtn = PGetChild(mBuildPanel, "fy_Button", true).GetComponent<Button>();
		mSelectDefendImage = mSelectDefendBtn.GetComponent<Image>();
		mSelectResBtn = PGetChild(mBuildPanel, "jj_Button", true).GetComponent<Button>();
		mSelectResImage = mSelectResBtn.GetComponent<Image>();
		mSelectSupportBtn = PGetChild(mBuildPanel, "zc_Button", true).GetComponent<Button>();
		mSelectSupportImage = mSelectSupportBtn.GetComponent<Image>();

		mSelectDefendBtn.onClick.AddListener(OnSelectDefendBtnClk);
		mSelectResBtn.onClick.AddListener(OnSelectResBtnClk);
		mSelectSupportBtn.onClick.AddListener(OnSelectSupportBtnClk);

		//能量相关
		mEnergyBarObj = PGetChild(gameObject, "ar_nl", true);
		mEnergyBarRect = PGetChild(gameObject, "nl_tiao", true).GetComponent<Image>();
		mEnergyBarHurt = PGetChild(gameObject, "nl_tiao02", true).GetComponent<Image>();

		mEnergyBarHurt.gameObject.AddComponent<EnergyGetHurtInCopy>();

		mClockCountTxt = PGetChild(gameObject, "time", true).GetComponent<Text>();

		//胜利或者失败界面
		{
			mBattleWinPanel = PGetChild(gameObject, "fb_sl", true);
			mBattleWinBtn = PGetChild(mBattleWinPanel, "close_Button", true).GetComponent<Button>();
			mBattleWinBtn.onClick.AddListener(OnLeaveStationCopy);
			mBattleFailPanel = PGetChild(gameObject, "fb_sp", true);
			mBattleFailBtn = PGetChild(mBattleFailPanel, "close_Button", true).GetComponent<Button>();
			mBattleFailBtn.onClick.AddListener(OnLeaveStationCopy);
		}

		//获取能量特效
		mGetEnergyPar = PResMgr.GetObj("particle__tx_nnts");
		mGetEnergyPar.transform.SetParent(transform, false);
		mGetEnergyPar.transform.localPosition = new Vector3(-198.3f, 618.5f, 0f);
		mGetEnergyPar.SetActive(false);

		// i runs from 1 to 5, which builds the names "gezi01" to "gezi05"; each list therefore
		// holds exactly five reward icons, and the fixed indices 0 to 4 below rely on that.
		for (int i = 1; i < 6; i++)
		{
			Image item = PGetChild(PGetChild(mBattleWinPanel, "gezi0" + i, true), "icon", true).GetComponent<Image>();
			mBattleWinRewardList.Add(item);
		}
		for (int i = 1; i < 6; i++)
		{
			Image item = PGetChild(PGetChild(mBattleFailPanel, "gezi0" + i, true), "icon", true).GetComponent<Image>();
			mBattleFailRewardList.Add(item);
		}

		// Each reward icon carries its own Button; icons hidden by OnCopyBattleResult are inactive
		// and cannot be clicked, so a click always has a matching mRewardList entry.
		mRewardIcon01Btn = mBattleWinRewardList[0].gameObject.GetComponent<Button>();
		mRewardIcon01Btn.onClick.AddListener(OnRewardIcon01BtnClk);

		mRewardIcon02Btn = mBattleWinRewardList[1].gameObject.GetComponent<Button>();
		mRewardIcon02Btn.onClick.AddListener(OnRewardIcon02BtnClk);

		mRewardIcon03Btn = mBattleWinRewardList[2].gameObject.GetComponent<Button>();
		mRewardIcon03Btn.onClick.AddListener(OnRewardIcon03BtnClk);

		mRewardIcon04Btn = mBattleWinRewardList[3].gameObject.GetComponent<Button>();
		mRewardIcon04Btn.onClick.AddListener(OnRewardIcon04BtnClk);

		mRewardIcon05Btn = mBattleWinRewardList[4].gameObject.GetComponent<Button>();
		mRewardIcon05Btn.onClick.AddListener(OnRewardIcon05BtnClk);

		mRewardFIcon01Btn = mBattleFailRewardList[0].gameObject.GetComponent<Button>();
		mRewardFIcon01Btn.onClick.AddListener(OnRewardFIcon01BtnClk);

		mRewardFIcon02Btn = mBattleFailRewardList[1].gameObject.GetComponent<Button>();
		mRewardFIcon02Btn.onClick.AddListener(OnRewardFIcon02BtnClk);

		mRewardFIcon03Btn = mBattleFailRewardList[2].gameObject.GetComponent<Button>();
		mRewardFIcon03Btn.onClick.AddListener(OnRewardFIcon03BtnClk);

		mRewardFIcon04Btn = mBattleFailRewardList[3].gameObject.GetComponent<Button>();
		mRewardFIcon04Btn.onClick.AddListener(OnRewardFIcon04BtnClk);

		mRewardFIcon05Btn = mBattleFailRewardList[4].gameObject.GetComponent<Button>();
		mRewardFIcon05Btn.onClick.AddListener(OnRewardFIcon05BtnClk);
	}

	/// <summary>
	/// Runs on every opening. It resets per-visit flags and cooldown covers first, then builds the
	/// copy's blocks and buildings, and then sets up the UI for the copy type. The bag lists are
	/// cleared after the bag request is sent, so the build list stays empty until new bag data
	/// fills it.
	/// </summary>
	protected override void OnOpenUI()
	{
		mIsSend = false;
		mIsOperate = false;
		PSetActive(mBattleWinPanel, false);
		PSetActive(mBattleFailPanel, false);
		mBoomGO.SetActive(true);
		mBoomImage.fillAmount = 1f;
		mBoomBtnCDClock.ResetCoverImage();
		mCureImage.fillAmount = 1f;
		mCureBtnCDClock.ResetCoverImage();

		mBuildPanel.transform.localScale = Vector3.zero;
		mIsOpenBuild = false;



		PCompSingleTon<SoundCtrl>.GetIns.StopSoundByName("sound__bgm_game01");
		PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__bgm_fbzd01", true, true);

		// Zero lets the first shot of a visit pass the cooldown check in OnFireBtnClk straight
		// away.
		mShootTime = 0;
		PCompSingleTon<StationCopyCtrl>.GetIns.CreateBlocks();
		PCompSingleTon<StationCopyCtrl>.GetIns.CreateBuilds(false);
		//这里只占据中心的八个格子
		PCompSingleTon<DATA_StationCopyInfo>.GetIns.SetBlockHasBuild(PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCenterIndex - Vector2.up - Vector2.right, PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCenterSize);
		// No copy type sets the build filter; camp copies show building, repair and heal controls
		// with the filter set to Hospital; enemy fortresses show fire, bomb and heal controls with
		// the filter set to Core. The copy type whose value is 0 is handled like a camp but with
		// no filter.
		if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyType == EStationCopyType.NoneFortress)
		{
			InitUINone();
			mTempLimitType = 0;
		}
		else if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyType == EStationCopyType.CampFortress)
		{
			mBoomGO.SetActive(false);
			InitUISelf();
			InitEquip();
			mTempLimitType = (int)EFortressBuildType.Hospital;
		}
		else if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyType == EStationCopyType.EnemyFortress)
		{
			InitUIBattle();
			InitEquipBattle();
			mTempLimitType = (int)EFortressBuildType.Core;
		}
		else if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyType == 0)
		{
			mBoomGO.SetActive(false);
			InitUISelf();
			InitEquip();
			mTempLimitType = 0;
		}
		//每次打开建筑界面 刷新下背包数据
		JsonData itemUseIn = new JsonData();
		PCompSingleTon<GameClient>.GetIns.SendHttpReq((int)EMsgCfg.BagInfo, itemUseIn);
		//清理下背包数据
		PCompSingleTon<DATA_StationCopyInfo>.GetIns.mBagBuildInfoList.Clear();
		PCompSingleTon<DATA_StationCopyInfo>.GetIns.mBagBuildUseList.Clear();
		ResetEnergyBar();
	}
	/// <summary>
	/// Enemy-fortress layout: building and repair are hidden, and the fire particle is switched on
	/// so OnFireBtnClk can position and play it.
	/// </summary>
	void InitUIBattle()
	{
		mCreateBtn.gameObject.SetActive(false);
		mFireBtn.gameObject.SetActive(true);
		mCureBtn.gameObject.SetActive(true);
		mFixBtn.gameObject.SetActive(false);
		mBoomBtn.gameObject.SetActive(true);

		mEnergyBarObj.SetActive(true);
		mEnergyBarRect.gameObject.SetActive(true);
		PCompSingleTon<StationCopyCtrl>.GetIns.mFirPar.SetActive(true);
	}
	void InitUINone()
	{
		mCreateBtn.gameObject.SetActive(false);
		mFireBtn.gameObject.SetActive(false);
		mCureBtn.gameObject.SetActive(false);
		mFixBtn.gameObject.SetActive(false);
		mBoomBtn.gameObject.SetActive(false);

		mEnergyBarObj.SetActive(false);
		mEnergyBarRect.gameObject.SetActive(false);
	}
	void InitUISelf()
	{
		mCreateBtn.gameObject.SetActive(true);
		mFireBtn.gameObject.SetActive(false);
		mCureBtn.gameObject.SetActive(true);
		mFixBtn.gameObject.SetActive(true);
		mBoomBtn.gameObject.SetActive(false);

		mEnergyBarObj.SetActive(true);
		mEnergyBarRect.gameObject.SetActive(true);
	}
	/// <summary>
	/// Reads the player's equipment bar: slot 0 is the main weapon, slot 4 the bomb and slot 5 the
	/// cure item, and an equipmentId above 0 means the slot is filled. A missing weapon clears
	/// mCurMainWeaponTbInfo, which stops UpdateCallback from firing. Bomb and cure buttons are only
	/// clickable when the pack still holds at least one of the item.
	/// </summary>
	void InitEquipBattle()
	{
		//武器
		if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[0].equipmentId > 0)
		{
			PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurMainWeaponTbInfo = Singleton<Table.EquipManager>.Instance.GetItem(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[0].equipmentId);
			mFirePressBtn.enabled = true;
			mFireBtn.interactable = true;
		}
		else
		{
			PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurMainWeaponTbInfo = null;
			mFirePressBtn.enabled = false;
			mFireBtn.interactable = false;
		}

		if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[4].equipmentId > 0)
		{
			mBoomColdDown = Singleton<Table.EquipManager>.Instance.GetItem(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[4].equipmentId).AttackSpeed;
			mBoomHaveNum = PCompSingleTon<DATA_PlayerInfo>.GetIns.GetPackItemNumByTid(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[4].equipmentId, (int)ERoldType.Main);
			mBoomHaveNumTxt.text = mBoomHaveNum.ToString();
			if (mBoomHaveNum <= 0)
			{
				mBoomBtn.interactable = false;
			}
			else
			{
				mBoomBtn.interactable = true;
			}
		}
		else
		{
			mBoomBtn.interactable = false;
			mBoomColdDown = 0f;
			mBoomHaveNumTxt.text = "0";
		}
		//治疗
		if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[5].equipmentId > 0)
		{
			mCureColdDown = Singleton<Table.EquipManager>.Instance.GetItem(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[5].equipmentId).AttackSpeed;
			mCureHaveNum = PCompSingleTon<DATA_PlayerInfo>.GetIns.GetPackItemNumByTid(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[5].equipmentId, (int)ERoldType.Main);
			mCureHaveNumTxt.text = mCureHaveNum.ToString();
			if (mCureHaveNum <= 0)
			{
				mCureBtn.interactable = false;
			}
			else
			{
				mCureBtn.interactable = true;
			}
		}
		else
		{
			mCureBtn.interactable = false;
			mCureColdDown = 0f;
			mCureHaveNumTxt.text = "0";
		}

	}
	/// <summary>
	/// Camp version of the setup: only the cure slot (5) is read, with the same rules as in
	/// InitEquipBattle.
	/// </summary>
	void InitEquip()
	{
		if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[5].equipmentId > 0)
		{
			mCureColdDown = Singleton<Table.EquipManager>.Instance.GetItem(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[5].equipmentId).AttackSpeed;
			mCureHaveNum = PCompSingleTon<DATA_PlayerInfo>.GetIns.GetPackItemNumByTid(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[5].equipmentId, (int)ERoldType.Main);
			mCureHaveNumTxt.text = mCureHaveNum.ToString();
			if (mCureHaveNum <= 0)
			{
				mCureBtn.interactable = false;
			}
			else
			{
				mCureBtn.interactable = true;
			}
		}
		else
		{
			mCureBtn.interactable = false;
			mCureColdDown = 0f;
			mCureHaveNumTxt.text = "0";
		}
	}


	/// <summary>
	/// Every frame this refreshes the clock, checks the time limit and keeps firing while the fire
	/// button is held. Once the state is Leave, the clock and the time-limit check both stop.
	/// </summary>
	protected override void UpdateCallback()
	{
		// The clock text refreshes once Time.time is at least one second past mSyncClock, as long
		// as settlement has not begun.
		if ((Time.time - mSyncClock) >= 1f)
		{
			//计算计时在这里 但是前提不能在结算状态中
			if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyState != EStationCopyState.Leave)
			{
				mClockCountTxt.text = PCompSingleTon<DATA_StationCopyInfo>.GetIns.GetClockStr();
			}
		}
		//计算全部时间到没到结算条件
		if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStartTime != 0
			&& PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyState != EStationCopyState.Leave
			&& (Time.time - PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStartTime) >= (PGlobalSetting.GetIns.mCopyBaseCD * 60))
		{
			OnStationCopyResult();
		}
		// The weapon check matters because OnFireBtnClk reads mCurMainWeaponTbInfo without testing
		// it for null.
		if (mFirePressBtn.IsPressing() && PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurMainWeaponTbInfo != null)
		{
			OnFireBtnClk();
		}
	}

	/// <summary>
	/// 更新能量血条
	/// </summary>
	public void ResetEnergyBar()
	{
		float energyPercent = (float)PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp / (float)PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.MaxEnergy;
		energyPercent = Mathf.Clamp(energyPercent, 0f, 1f);
		mEnergyBarRect.fillAmount = energyPercent;
	}

	/// <summary>
	/// 整理筛选背包数据
	/// </summary>
	private void CollectUseBagInfo()
	{
		PCompSingleTon<DATA_StationCopyInfo>.GetIns.mBagBuildUseList.Clear();
		for (int i = 0; i < PCompSingleTon<DATA_StationCopyInfo>.GetIns.mBagBuildInfoList.Count; i++)
		{
			//mTempLimitType用于筛选显示设施类型
			if (mTempLimitType != 0)
			{
				if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyType == EStationCopyType.CampFortress)
				{
					if (mTempLimitType != PCompSingleTon<DATA_StationCopyInfo>.GetIns.mBagBuildInfoList[i].tbInfo.BuildId)
					{
						continue;
					}
				}
				else if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyType == EStationCopyType.EnemyFortress)
				{
					if (mTempLimitType != PCompSingleTon<DATA_StationCopyInfo>.GetIns.mBagBuildInfoList[i].tbInfo.BuildId)
					{
						continue;
					}
				}
			}
			else
			{
				//不筛选时不能建造核心建筑
				if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mBagBuildInfoList[i].tbInfo.BuildId == (int)EFortressBuildType.Core)
				{
					continue;
				}
			}
			PCompSingleTon<DATA_StationCopyInfo>.GetIns.mBagBuildUseList.Add(PCompSingleTon<DATA_StationCopyInfo>.GetIns.mBagBuildInfoList[i]);
		}
	}

	public void UpdatePackData()
	{
	}

	/// <summary>
	/// 更新创建建筑的列表
	/// </summary>
	public void UpdateCreateUI()
	{
		CollectUseBagInfo();
		StartCoroutine(CreateBuildList());
	}

	/// <summary>
	/// Binds each widget to the bag entry at the same index, then lays out only widgets of the
	/// current category from left to right. x starts at 10, and each shown widget adds a 10 gap
	/// before its position and its own mWight after it. For example, two shown widgets 100 wide sit
	/// at 20 and 130, and the grid becomes 230 wide.
	/// </summary>
	private void RefreshUIListData()
	{
		//底部间隔大一些
		mPanelWight = 10f;
		for (int i = 0; i < mBuildItemUIList.Count; i++)
		{
			mBuildItemUIList[i].SetData(PCompSingleTon<DATA_StationCopyInfo>.GetIns.mBagBuildUseList[i]);
			if (mBuildItemUIList[i].mBagInfo.type == mCurShowType)
			{
				mPanelWight += 10f;
				mBuildItemUIList[i].SetShow();

				mBuildItemUIList[i].transform.localPosition = new Vector3(mPanelWight, mBuildItemUIList[i].transform.localPosition.y, 0f);
				mPanelWight += mBuildItemUIList[i].mWight;
			}
			else
			{
				mBuildItemUIList[i].SetHide();
			}
		}
		mGridRoot.sizeDelta = new Vector2(mPanelWight, mGridRoot.sizeDelta.y);
	}

	/// <summary>
	/// Grows or shrinks the widget pool to match mBagBuildUseList, then lays it out. Surplus
	/// widgets are destroyed from the front, and the rest are rebound by index in
	/// RefreshUIListData, so which widget shows which building can change.
	/// </summary>
	private IEnumerator CreateBuildList()
	{
		//当前建筑数量不够时候 则创建
		int tempcount = PCompSingleTon<DATA_StationCopyInfo>.GetIns.mBagBuildUseList.Count - mBuildItemUIList.Count;
		if (tempcount > 0)
		{
			for (int i = 0; i < tempcount; i++)
			{
				GameObject uiobj = PResMgr.GetObj("uiwidget__jianzhu_gezi");
				uiobj.transform.SetParent(mGridRoot.transform, false);
				UI_BuildItem temitem = uiobj.AddComponent<UI_BuildItem>();
				mBuildItemUIList.Add(temitem);
			}
		}
		else if (tempcount < 0)
		{
			//当UI数量过多时候 从头清
			tempcount = -tempcount;
			for (int i = 0; i < tempcount; i++)
			{
				GameObject.Destroy(mBuildItemUIList[0].gameObject);
				mBuildItemUIList.RemoveAt(0);
			}
		}
		//建筑列表有增减时候 脚本存在刷新延迟用这个方式等待脚本赋值
		yield return new WaitForEndOfFrame();
		RefreshUIListData();
	}

	/// <summary>
	/// Relayout only, used when the category tab changes; it does not rebind data. Unlike
	/// RefreshUIListData it adds a trailing 10, so the two shown widgets 100 wide from that example
	/// give a 240-wide grid.
	/// </summary>
	public void ResetUIList()
	{
		mPanelWight = 10f;
		for (int i = 0; i < mBuildItemUIList.Count; i++)
		{
			if (mBuildItemUIList[i].mBagInfo.type == mCurShowType)
			{
				mBuildItemUIList[i].SetShow();
				mPanelWight += 10f;
				mBuildItemUIList[i].transform.localPosition = new Vector3(mPanelWight, mBuildItemUIList[i].transform.localPosition.y, 0f);
				mPanelWight += mBuildItemUIList[i].mWight;
			}
			else
			{
				mBuildItemUIList[i].SetHide();
			}
		}
		mPanelWight += 10f;
		mGridRoot.sizeDelta = new Vector2(mPanelWight, mGridRoot.sizeDelta.y);
	}
	/// <summary>
	/// 火力按钮
	/// </summary>
	private void OnFireBtnClk()
	{
		if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyState == EStationCopyState.Leave)
		{
			return;
		}
		if (!PCompSingleTon<DATA_StationCopyInfo>.GetIns.mIsInBattle)
		{
			//进入战斗状态
			StartBattle();
		}
		mIsOperate = true;

		if (Time.time - mShootTime < PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurMainWeaponTbInfo.AttackSpeed)
		{
			return;
		}
		// Each shot spawns a new bullet object from the controller's template and gives it a fresh
		// WeaponBulletRole that targets fortress roles and fortress buildings.
		GameObject bullObj = PResMgr.GetObj(PCompSingleTon<StationCopyCtrl>.GetIns.mTempBullObj);
		bullObj.name = "BULL";
		bullObj.SetActive(true);
		//设置当前子弹角色信息
		WeaponBulletRole bullRole = bullObj.AddComponent<WeaponBulletRole>();
		//设置攻击对象
		bullRole.mTargetTypeList = new List<EBattleRoleType>();
		EBattleRoleType temFortress = EBattleRoleType.FortressRole;
		EBattleRoleType temBuild = EBattleRoleType.FortressBuild;
		bullRole.mTargetTypeList.Add(temFortress);
		bullRole.mTargetTypeList.Add(temBuild);
		//先暴击再伤害
		if (CheckCritical())
		{
			bullRole.mCriticalValue = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.CriticalDamage + PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurMainWeaponTbInfo.CriticalDamage;
		}
		else
		{
			bullRole.mCriticalValue = 0;
		}
		//命中计算 在打的时候计算
		bullRole.mHurtValue = (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.AttackValue
				+ PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurMainWeaponTbInfo.AttackValue)
				* UnityEngine.Random.Range(PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurMainWeaponTbInfo.Accuracy + PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.Accuracy, 101) / 100;
		//设置出现位置(腰部)
		bullRole.mShootStart = PCompSingleTon<MainRole>.GetIns.transform.position + Vector3.up + PCompSingleTon<MainRole>.GetIns.transform.forward.normalized * 3f;
		bullRole.mShootTarget = PCompSingleTon<MainRole>.GetIns.transform.position + PCompSingleTon<MainRole>.GetIns.transform.forward.normalized * PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.ViewRadius + Vector3.up * 2f;
		//设置起飞时间
		bullRole.mShootTime = PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurMainWeaponTbInfo.AttackTime;
		PCompSingleTon<StationCopyCtrl>.GetIns.mFirPar.transform.position = bullRole.mShootStart;
		PGameObjectExtend.PlayParticle(PCompSingleTon<StationCopyCtrl>.GetIns.mFirPar);
		if (UnityEngine.Random.Range(0, 2) > 0)
		{
			PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_map_w01_kq01", false, false);
		}
		else
		{
			PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_map_w01_kq02", false, false);
		}
		mShootTime = Time.time;
	}

	/// <summary>
	/// 检测暴击
	/// </summary>
	/// <returns></returns>
	private bool CheckCritical()
	{
		int temrate = UnityEngine.Random.Range(0, 101);
		if (temrate <= (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.CriticalRate + PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurMainWeaponTbInfo.CriticalRate))
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// 炸弹按钮
	/// </summary>
	private void OnBoomBtnClk()
	{
		if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyState == EStationCopyState.Leave)
		{
			return;
		}
		mIsOperate = true;
		//占用一个战斗状态 不能造建筑了
		if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyState != EStationCopyState.Battle)
		{
			PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyState = EStationCopyState.Battle;
		}
		PCompSingleTon<DATA_StationCopyInfo>.GetIns.mUseBoomTbInfo = Singleton<Table.EquipManager>.Instance.GetItem(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[4].equipmentId);
		PCompSingleTon<DATA_StationCopyInfo>.GetIns.mIsPreUseBoom = true;
		//显示子UI的遮罩
		PCompSingleTon<StationCopyCtrl>.GetIns.mBoomRangeUI.SetActive(true);
		mBoomChooseBg.SetActive(true);
	}
	/// <summary>
	/// 使用炸弹 由BoomChooseRole发动
	/// </summary>
	public void OnUseBoom()
	{
		//到这里开始后自动判断战斗状态
		if (!PCompSingleTon<DATA_StationCopyInfo>.GetIns.mIsInBattle)
		{
			//进入战斗状态
			StartBattle();
		}
		PCompSingleTon<StationCopyCtrl>.GetIns.mBoomRangeUI.SetActive(false);
		PCompSingleTon<DATA_StationCopyInfo>.GetIns.mIsPreUseBoom = false;
		//把当前物品数量-1
		PCompSingleTon<DATA_PlayerInfo>.GetIns.DeletePackageItemByIDAndNum(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[4].equipmentId, 1, (int)ERoldType.Main);
		mBoomHaveNum = PCompSingleTon<DATA_PlayerInfo>.GetIns.GetPackItemNumByTid(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[4].equipmentId, (int)ERoldType.Main);
		mBoomHaveNumTxt.text = mBoomHaveNum.ToString();
		mBoomChooseBg.SetActive(false);
		if (mBoomHaveNum <= 0)
		{
			mBoomBtn.interactable = false;
			mBoomHaveNum = 0;
		}
		else
		{
			mBoomBtnCDClock.SetCountInfo(mBoomColdDown);
		}
	}

	/// <summary>
	/// 治疗按钮
	/// </summary>
	private void OnCureBtnClk()
	{
		if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyState == EStationCopyState.Leave)
		{
			return;
		}
		if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp >= PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.MaxEnergy)
		{
			PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage((int)EStringTable.E_String_Base_Max_Energy);
		}
		else
		{
			OnCureBtnUse();
		}
	}
	/// <summary>
	/// 治疗用服务器实时发送
	/// </summary>
	private void OnCureBtnUse()
	{
		JsonData itemUseIn = new JsonData();
		//设置物品ID
		itemUseIn["equipmentId"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[5].equipmentId;
		itemUseIn["fortressId"] = (int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData.id;
		PCompSingleTon<GameClient>.GetIns.SendHttpReq((int)EMsgCfg.ItemUse, itemUseIn);
		mIsOperate = true;
		OnUseCure();
	}
	//回调回血
	public void OnUseCure()
	{
		PGameObjectExtend.PlayParticle(mGetEnergyPar);
		PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp += Singleton<Table.EquipManager>.Instance.GetItem(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[5].equipmentId).CurEnergy;
		if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp >= PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.MaxEnergy)
		{
			PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.MaxEnergy;
		}
		PCompSingleTon<DATA_PlayerInfo>.GetIns.DeletePackageItemByIDAndNum(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[5].equipmentId, 1, (int)ERoldType.Main);
		mCureHaveNum = PCompSingleTon<DATA_PlayerInfo>.GetIns.GetPackItemNumByTid(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[5].equipmentId, (int)ERoldType.Main);
		mCureHaveNumTxt.text = mCureHaveNum.ToString();
		if (mCureHaveNum <= 0)
		{
			mCureBtn.interactable = false;
		}
		else
		{
			mCureBtnCDClock.SetCountInfo(mCureColdDown);
		}
		ResetEnergyBar();
	}

	/// <summary>
	/// 开始战斗时候激活建筑攻击节点
	/// </summary>
	private void StartBattle()
	{
		if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyState != EStationCopyState.Battle)
		{
			PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyState = EStationCopyState.Battle;
		}
		PCompSingleTon<DATA_StationCopyInfo>.GetIns.mIsInBattle = true;
		//激活建筑物每帧攻击
		StationCopyCtrl.GetIns.AddBuildsAITarget(PCompSingleTon<MainRole>.GetIns.mBattleRole);
		//播放区域特效
		PCompSingleTon<StationCopyCtrl>.GetIns.PlayRangParBattle();
	}


	/// <summary>
	/// Ignored once settlement has begun. Otherwise it asks for confirmation, with battle-specific
	/// text in an enemy fortress that is at war, and runs OnStationCopyResult on confirm.
	/// </summary>
	private void OnBackBtnClk()
	{
		if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyState == EStationCopyState.Leave)
		{
			return;
		}
		PUISingleTon<UI_MessageBox>.GetIns.mTipContent = EMSGBOX_CONTENT.DoubleBtn;
		//如果进入的是敌占区 则需要判断是否开战了来设置提示框
		if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyType == EStationCopyType.EnemyFortress)
		{
			if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mIsInBattle)
			{
				PUISingleTon<UI_MessageBox>.GetIns.SetContentStr(Singleton<Table.StrDicManager>.Instance.GetItem((int)EStringTable.E_String_Fortress_Base_Abandon_When_Battle).Str);
			}
			else
			{
				PUISingleTon<UI_MessageBox>.GetIns.SetContentStr(Singleton<Table.StrDicManager>.Instance.GetItem((int)EStringTable.E_String_Fortress_Base_Abandon).Str);
			}
		}
		else
		{
			PUISingleTon<UI_MessageBox>.GetIns.SetContentStr(Singleton<Table.StrDicManager>.Instance.GetItem((int)EStringTable.E_String_Fortress_Base_Abandon).Str);
		}
		PUISingleTon<UI_MessageBox>.GetIns.OpenUI();
		//设置回调方法
		PUISingleTon<UI_MessageBox>.GetIns.OnConfirmClk = OnStationCopyResult;
	}

	/// <summary>
	/// 结算传值
	/// </summary>
	public void OnStationCopyResult()
	{
		//只发送一次
		if (mIsSend)
		{
			return;
		}
		mIsSend = true;
		if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mIsInBattle)
		{
			//只有开战了才上传操作队列 如果没开战则不上传 而直接告诉服务器退出了
			//上送自己的数据
			JsonData itemAttackIn = new JsonData();
			itemAttackIn.SetJsonType(JsonType.Array);
			JsonData msgIn = new JsonData();
			msgIn["fortressId"] = (int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData.id;
			msgIn["fortressEnergy"] = (int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData.electricEnergy;
			msgIn["fortressBattleFlag"] = PCompSingleTon<DATA_StationCopyInfo>.GetIns.mFortressBattleFlag;
			// A win sends code 1 with an empty buildInfos array; a loss sends code 0 with the
			// building state from MakeInfoAfterBattle. attackOperations is always sent as an empty
			// array.
			if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mIsBattleWin)
			{
				msgIn["settlementStatusCode"] = 1;
				JsonData msgInData = new JsonData();
				msgInData.SetJsonType(JsonType.Array);
				msgIn["buildInfos"] = msgInData;
			}
			else
			{
				msgIn["settlementStatusCode"] = 0;
				msgIn["buildInfos"] = StationCopyCtrl.GetIns.MakeInfoAfterBattle();
			}
			msgIn["attackOperations"] = itemAttackIn;
			Debuger.Log(msgIn.ToJson());
			PCompSingleTon<GameClient>.GetIns.SendHttpReq((int)EMsgCfg.FortressBattleEnd, msgIn);
			//设置离开状态
			PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyState = EStationCopyState.Leave;
		}
		else
		{
			JsonData msgIn = new JsonData();
			msgIn["fortressId"] = (int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData.id;
			if (mIsOperate)
			{
				msgIn["isOperation"] = 1;
			}
			else
			{
				msgIn["isOperation"] = 0;
			}
			PCompSingleTon<GameClient>.GetIns.SendHttpReq((int)EMsgCfg.FortressIntrusionEnd, msgIn);
			OnLeaveStationCopy();
		}
	}

	/// <summary>
	/// 副本战斗结果
	/// </summary>
	public void OnCopyBattleResult()
	{
		//开启UI 传值   成功 / 失败 界面
		if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mIsBattleWin)
		{
			//播放胜利
			PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_jssl", false, false);
			mBattleWinPanel.gameObject.SetActive(true);
			mBattleFailPanel.gameObject.SetActive(false);
			for (int i = 0; i < mBattleWinRewardList.Count; i++)
			{
				if (i < PCompSingleTon<DATA_StationCopyInfo>.GetIns.mRewardList.Count)
				{
					mBattleWinRewardList[i].gameObject.SetActive(true);
					mBattleWinRewardList[i].sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(Singleton<Table.ItemManager>.Instance.GetItem((int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mRewardList[i].tbId).Icon);
				}
				else
				{
					mBattleWinRewardList[i].gameObject.SetActive(false);
				}
			}
		}
		else
		{
			//播放失败
			PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_jssb", false, false);
			mBattleWinPanel.gameObject.SetActive(false);
			mBattleFailPanel.gameObject.SetActive(true);
			for (int i = 0; i < mBattleFailRewardList.Count; i++)
			{
				if (i < PCompSingleTon<DATA_StationCopyInfo>.GetIns.mRewardList.Count)
				{
					mBattleFailRewardList[i].gameObject.SetActive(true);
					mBattleFailRewardList[i].sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(Singleton<Table.ItemManager>.Instance.GetItem((int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mRewardList[i].tbId).Icon);
				}
				else
				{
					mBattleFailRewardList[i].gameObject.SetActive(false);
				}
			}
		}
	}
	/// <summary>
	/// Bound to both close buttons on the result panels and called directly after a non-battle
	/// settlement. If anything was done during the visit, fresh fortress and bag data are
	/// requested. The copy's buildings and blocks are then removed, this UI is closed, the map is
	/// shown again, the timer is zeroed so UpdateCallback stops its limit check, and the music from
	/// OnOpenUI is swapped back.
	/// </summary>
	public void OnLeaveStationCopy()
	{
		if (mIsOperate)
		{
			//更新据点信息
			JsonData packData = new JsonData();
			PCompSingleTon<GameClient>.GetIns.SendHttpReq((int)EMsgCfg.FortressInfo, packData);
			//更新背包
			JsonData queryData = new JsonData();
			PCompSingleTon<GameClient>.GetIns.SendHttpReq((int)EMsgCfg.BagInfo, queryData);
		}
		if (PCompSingleTon<DATA_SceneData>.GetIns.IsContainByID(PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressID))
		{
		}
		//UI显示
		PCompSingleTon<SceneCtrl>.GetIns.OnLeaveCopyShow();
		//位置显示处理
		PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressRole.OnLeaveCopy();
		//销毁建筑
		StationCopyCtrl.GetIns.ClearBuilds();
		StationCopyCtrl.GetIns.ClearBlocks();
		//界面管理
		PUISingleTon<UI_MainStationCopy>.GetIns.CloseUI();
		//地图恢复显示
		PCompSingleTon<MainMap>.GetIns.OnOutStationCopy();
		PUISingleTon<UI_MainUI>.GetIns.OnLeaveFortressCopy();
		//设置退出据点
		Main.Ins.mIsInStationCopy = false;
		PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStartTime = 0;
		//关闭出生范围
		StationCopyCtrl.GetIns.mStationAreaPar.SetActive(false);
		StationCopyCtrl.GetIns.mStationRangePar.SetActive(false);
		//切换背景音乐
		PCompSingleTon<SoundCtrl>.GetIns.StopSoundByName("sound__bgm_fbzd01");
		PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__bgm_game01", true, true);
	}

	/// <summary>
	/// Not available during settlement or battle. Either action sets Normal state, which also ends
	/// repair mode. Opening refreshes the list and shows the grid blocks, and closing hides the
	/// blocks if they are visible.
	/// </summary>
	private void OnCreateBtnClk()
	{
		if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyState == EStationCopyState.Leave)
		{
			return;
		}
		else if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyState == EStationCopyState.Battle)
		{
			return;
		}
		mIsOperate = true;
		PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyState = EStationCopyState.Normal;
		if (mIsOpenBuild)
		{
			mBuildPanel.transform.localScale = Vector3.zero;
			mIsOpenBuild = false;
			if (StationCopyCtrl.GetIns.mIsBlockShow)
			{
				StationCopyCtrl.GetIns.HideBlcoks();
			}
		}
		else
		{
			mBuildPanel.transform.localScale = Vector3.one;
			mIsOpenBuild = true;
			UpdateCreateUI();
			StationCopyCtrl.GetIns.ShowBlcoks();
		}
	}

	/// <summary>
	/// 维修按钮
	/// </summary>
	private void OnFixBtnClk()
	{
		if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyState == EStationCopyState.Leave)
		{
			return;
		}
		mIsOperate = true;
		if (mIsOpenBuild)
		{
			mBuildPanel.transform.localScale = Vector3.zero;
			mIsOpenBuild = false;
		}
		if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyState != EStationCopyState.Fix)
		{
			PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyState = EStationCopyState.Fix;
			if (!StationCopyCtrl.GetIns.mIsBlockShow)
			{
				StationCopyCtrl.GetIns.ShowBlcoks();
			}
		}
		else
		{
			PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyState = EStationCopyState.Normal;
			if (StationCopyCtrl.GetIns.mIsBlockShow)
			{
				StationCopyCtrl.GetIns.HideBlcoks();
			}
		}
	}

	/// <summary>
	/// UI拖动
	/// </summary>
	/// <param name="val"></param>
	public void OnSelfItemDrag(Vector2 val)
	{
		// temrect is the same object as mGridRoot, so only the horizontal part of the drag moves
		// the list.
		RectTransform temrect = mGridRoot;
		temrect.localPosition = temrect.localPosition + new Vector3(val.x, 0f, 0f);
	}
	/// <summary>
	/// Returns false only when the pointer is above the top edge of the background and strictly
	/// inside its horizontal span. For example, with xMin -300, xMax 300 and yMax -200, the point
	/// (0,-100) gives false, and both (0,-250) and (400,-100) give true.
	/// </summary>
	public bool CheckInRect()
	{
		mCheckPoint = PCommon.ConvertTo2DPos(Input.mousePosition);
		if (mCheckPoint.y > mCheckRect.yMax
			&& mCheckPoint.x > mCheckRect.xMin
			&& mCheckPoint.x < mCheckRect.xMax
			)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// 升级建筑
	/// </summary>
	public void OnBuildLevelUp()
	{
		if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChosedCopyBuild != null)
		{
			PUISingleTon<UI_BuildingDetail>.GetIns.OpenUI();
			PUISingleTon<UI_BuildingDetail>.GetIns.UpadeDetailUI();
		}
	}

	public void ShowBuildingDetail()
	{
		if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChosedCopyBuild != null)
		{
			PUISingleTon<UI_BuildingDetail>.GetIns.OpenUI();
			PUISingleTon<UI_BuildingDetail>.GetIns.UpadeDetailUI();
		}
	}

	/// <summary>
	/// Refreshes the detail window before closing it.
	/// </summary>
	private void CloseLevelUp()
	{
		//当点击完成或者直接点开其他建筑的时候 需要关闭
		PUISingleTon<UI_BuildingDetail>.GetIns.UpadeDetailUI();
		PUISingleTon<UI_BuildingDetail>.GetIns.CloseUI();
	}

	//选择显示类型
	private void OnSelectDefendBtnClk()
	{
		if (mCurShowType != ECreateBuildType.Defend)
		{
			mCurShowType = ECreateBuildType.Defend;
			ResetUIList();
			mSelectDefendImage.color = mColorChose;
			mSelectResImage.color = mColorUnChose;
			mSelectSupportImage.color = mColorUnChose;
		}
	}
	private void OnSelectResBtnClk()
	{
		if (mCurShowType != ECreateBuildType.Res)
		{
			mCurShowType = ECreateBuildType.Res;
			ResetUIList();
			mSelectDefendImage.color = mColorUnChose;
			mSelectResImage.color = mColorChose;
			mSelectSupportImage.color = mColorUnChose;
		}
	}
	private void OnSelectSupportBtnClk()
	{
		if (mCurShowType != ECreateBuildType.Support)
		{
			mCurShowType = ECreateBuildType.Support;
			ResetUIList();
			mSelectDefendImage.color = mColorUnChose;
			mSelectResImage.color = mColorUnChose;
			mSelectSupportImage.color = mColorChose;
		}
	}


	//奖励查询


	private void OnRewardIcon01BtnClk()
	{
		PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo((int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mRewardList[0].tbId);
		PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
	}
	private void OnRewardIcon02BtnClk()
	{
		PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo((int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mRewardList[1].tbId);
		PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
	}
	private void OnRewardIcon03BtnClk()
	{
		PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo((int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mRewardList[2].tbId);
		PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
	}
	private void OnRewardIcon04BtnClk()
	{
		PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo((int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mRewardList[3].tbId);
		PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
	}
	private void OnRewardIcon05BtnClk()
	{
		PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo((int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mRewardList[4].tbId);
		PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
	}


	/// <summary>
	/// Fail-panel icons read the same shared mRewardList by index as the win-panel icons.
	/// </summary>
	private void OnRewardFIcon01BtnClk()
	{
		PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo((int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mRewardList[0].tbId);
		PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
	}
	private void OnRewardFIcon02BtnClk()
	{
		PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo((int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mRewardList[1].tbId);
		PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
	}
	private void OnRewardFIcon03BtnClk()
	{
		PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo((int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mRewardList[2].tbId);
		PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
	}
	private void OnRewardFIcon04BtnClk()
	{
		PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo((int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mRewardList[3].tbId);
		PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
	}
	private void OnRewardFIcon05BtnClk()
	{
		PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo((int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mRewardList[4].tbId);
		PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
	}
}
