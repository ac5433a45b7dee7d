/*
 * Shows an info panel for one AR copy and starts a challenge from it. AwakeCallback loads the
 * panel prefab, and FindObj caches its widgets and wires the buttons. OnSetData must run before
 * the panel opens: it loads the copy row, its four battle-rating rows and the reward items, and
 * OnOpenUI then reads those fields and shows the S grade by default. A challenge click checks
 * area, level, equipment and copy visibility, then sends request 41. OnCanEnterBattle copies the
 * chosen copy and NPC into the shared DATA_ARCopyinfo before the battle starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ARCopyInfo : PUISingleTon<UI_ARCopyInfo>
{
    //UI
    Button mCloseBtn;
	Button mChallengeBtn;
	Text mChallengeBtnTxt;
	Button mChooseLvlCBtn;
	Button mChooseLvlBBtn;
	Button mChooseLvlABtn;
	Button mChooseLvlSBtn;
	
	/// <summary>
	/// Selection markers: one "xz" child under each grade button, toggled by UnChoseAll and the
	/// grade handlers so that only one shows.
	/// </summary>
	GameObject mChooseC;
	GameObject mChooseB;
	GameObject mChooseA;
	GameObject mChooseS;
	
	Image mIconImage;
	Text mLevelNeedTxt;
	Text mChallengeName;
	Text mChallengeNum;
	Text mWinNeedTxt;
	
	Text mResultlevelTitle;
	Text mResultlevel01;
	Text mResultlevel02;
	Text mResultlevel03;
	Text mResultlevel04;
	
	Image mRewardImage01;
	Image mRewardImage02;
	Image mRewardImage03;
	Image mRewardImage04;
	
	Button mReward01Btn;
	Button mReward02Btn;
	Button mReward03Btn;
	Button mReward04Btn;

    GameObject mDestroyTimeObj;
    Text mDestroyTimeTxt;
	
    /// <summary>
    /// Copied field by field into DATA_ARCopyinfo.mBattleNpc in OnCanEnterBattle when the copy is
    /// not local.
    /// </summary>
    public stEntitiesBase mChoseNpc;
	Table.Copy mTableCopyInfo;
	/// <summary>
	/// The four rating rows come from the same RateID, each looked up with its own second key in
	/// OnSetData.
	/// </summary>
	Table.CopyBattleRating mTableCopyRatingSInfo;
	Table.CopyBattleRating mTableCopyRatingAInfo;
	Table.CopyBattleRating mTableCopyRatingBInfo;
	Table.CopyBattleRating mTableCopyRatingCInfo;
	Table.Item mRewardItem01;
	Table.Item mRewardItem02;
	Table.Item mRewardItem03;
	Table.Item mRewardItem04;
	Vector3 mTempPos;

	/// <summary>
	/// OnChallengeClk stops with message 231 unless this is true, and it starts out false.
	/// </summary>
	public bool mIsInArea;

    protected override void AwakeCallback()
    {
        // The panel prefab is loaded and parented before FindObj runs, because FindObj searches
        // this.gameObject for the prefab's child names.
        this.SetDestroyImmediate(true);
        this.SetUILayer(EUIlayer.System);
		mUIRoot = PResMgr.GetObj("uiwidget__cj_guai_xinxi");
		// Passing false keeps the prefab's local layout rather than its world position under the
		// new parent.
		this.mUIRoot.transform.SetParent(this.transform, false);
		
		FindObj();
		mChoseNpc = default(stEntitiesBase);
    }
	
    void FindObj()
    {
        mCloseBtn = this.PGetChild(this.gameObject, "close_Button").GetComponent<Button>();
        mCloseBtn.onClick.AddListener(this.CloseUI);
		
		mChallengeBtn = this.PGetChild(this.gameObject, "tz_botton").GetComponent<Button>();
        mChallengeBtn.onClick.AddListener(OnChallengeClk);
        mChallengeBtnTxt = this.PGetChild(mChallengeBtn.gameObject, "Text_queren").GetComponent<Text>();
      
        mChooseLvlABtn = this.PGetChild(this.gameObject, "a_button").GetComponent<Button>();
        mChooseLvlABtn.onClick.AddListener(OnChooseLvlABtnClk);
		
        mChooseLvlBBtn = this.PGetChild(this.gameObject, "b_button").GetComponent<Button>();
        mChooseLvlBBtn.onClick.AddListener(OnChooseLvlBBtnClk);

        mChooseLvlCBtn = this.PGetChild(this.gameObject, "c_button").GetComponent<Button>();
        mChooseLvlCBtn.onClick.AddListener(OnChooseLvlCBtnClk);

        mChooseLvlSBtn = this.PGetChild(this.gameObject, "s_button").GetComponent<Button>();
        mChooseLvlSBtn.onClick.AddListener(OnChooseLvlSBtnClk);

		// The markers are looked up under their own buttons because each one is named "xz", so a
		// search from the root could not tell them apart.
		mChooseS = this.PGetChild(mChooseLvlSBtn.gameObject, "xz");
		mChooseA = this.PGetChild(mChooseLvlABtn.gameObject, "xz");
		mChooseB = this.PGetChild(mChooseLvlBBtn.gameObject, "xz");
		mChooseC = this.PGetChild(mChooseLvlCBtn.gameObject, "xz");

        mDestroyTimeObj = this.PGetChild(this.gameObject, "fb_time");
        // The timer block is hidden here, and nothing else in this class shows it.
        mDestroyTimeObj.SetActive(false);
        mDestroyTimeTxt = this.PGetChild(mDestroyTimeObj, "time").GetComponent<Text>();

        mLevelNeedTxt = this.PGetChild(this.gameObject, "fb_lv01").GetComponent<Text>();
        mChallengeNum = this.PGetChild(this.gameObject, "fb_renshu").GetComponent<Text>();
        mChallengeName = this.PGetChild(this.gameObject, "name").GetComponent<Text>();
        mWinNeedTxt = this.PGetChild(this.gameObject, "sl_neirong").GetComponent<Text>();
		
        mResultlevelTitle = this.PGetChild(this.gameObject, "neirong01").GetComponent<Text>();
        mResultlevel01 = this.PGetChild(this.gameObject, "neirong02").GetComponent<Text>();
        mResultlevel02 = this.PGetChild(this.gameObject, "neirong03").GetComponent<Text>();
        mResultlevel03 = this.PGetChild(this.gameObject, "neirong04").GetComponent<Text>();
        mResultlevel04 = this.PGetChild(this.gameObject, "neirong05").GetComponent<Text>();
		
		mRewardImage01 = this.PGetChild(this.PGetChild(this.gameObject, "gezi01"), "icon").GetComponent<Image>();
		mRewardImage02 = this.PGetChild(this.PGetChild(this.gameObject, "gezi02"), "icon").GetComponent<Image>();
        mRewardImage03 = this.PGetChild(this.PGetChild(this.gameObject, "gezi03"), "icon").GetComponent<Image>();
        mRewardImage04 = this.PGetChild(this.PGetChild(this.gameObject, "gezi04"), "icon").GetComponent<Image>();

        // Reward icons are switched on only here; OnSetData only switches off those whose award id
        // is 0.
        mRewardImage01.gameObject.GSetActive(true);
        mRewardImage02.gameObject.GSetActive(true);
        mRewardImage03.gameObject.GSetActive(true);
        mRewardImage04.gameObject.GSetActive(true);

        // Each reward icon carries its own Button, so clicking the icon opens that reward's
        // detail.
        mReward01Btn = mRewardImage01.gameObject.GetComponent<Button>();
        mReward01Btn.onClick.AddListener(OnReward01BtnClk);
        mReward02Btn = mRewardImage02.gameObject.GetComponent<Button>();
        mReward02Btn.onClick.AddListener(OnReward02BtnClk);
        mReward03Btn = mRewardImage03.gameObject.GetComponent<Button>();
        mReward03Btn.onClick.AddListener(OnReward03BtnClk);
        mReward04Btn = mRewardImage04.gameObject.GetComponent<Button>();
        mReward04Btn.onClick.AddListener(OnReward04BtnClk);

        mIconImage = this.PGetChild(this.gameObject, "icon").GetComponent<Image>();
    }

    /// <summary>
    /// Loads everything OnOpenUI and the click handlers read, so it has to be called before the
    /// panel opens. mTableCopyInfo is used without a null check, so id must exist in the copy
    /// table.
    /// </summary>
    public void OnSetData(int id, Vector3 pos)
    {
        mIconImage.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite("sprite__icon_fuben");
        mTableCopyInfo = Table.CopyManager.Instance.GetItem(id);
		// One RateID selects a group of rating rows, and the second argument picks the row for
		// each grade: 10 for S, 20 for A, 30 for B and 50 for C.
		mTableCopyRatingSInfo = Table.CopyBattleRatingManager.Instance.GetItem(mTableCopyInfo.RateID, 10);
		mTableCopyRatingAInfo = Table.CopyBattleRatingManager.Instance.GetItem(mTableCopyInfo.RateID, 20);
        mTableCopyRatingBInfo = Table.CopyBattleRatingManager.Instance.GetItem(mTableCopyInfo.RateID, 30);
        mTableCopyRatingCInfo = Table.CopyBattleRatingManager.Instance.GetItem(mTableCopyInfo.RateID, 50);

        // An award id of 0 means the slot is empty, so its icon is hidden and its item field keeps
        // whatever value it already had.
        if (mTableCopyInfo.CopyDetailAwards1 != 0)
        {
            mRewardItem01 = Table.ItemManager.Instance.GetItem(mTableCopyInfo.CopyDetailAwards1);
            mRewardImage01.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(mRewardItem01.Icon);
        }
        else
        {
            mRewardImage01.gameObject.GSetActive(false);
        }

        if (mTableCopyInfo.CopyDetailAwards2 != 0)
        {
            mRewardItem02 = Table.ItemManager.Instance.GetItem(mTableCopyInfo.CopyDetailAwards2);
            mRewardImage02.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(mRewardItem02.Icon);
        }
        else
        {
            mRewardImage02.gameObject.GSetActive(false);
        }
        
        if (mTableCopyInfo.CopyDetailAwards3 != 0)
        {
            mRewardItem03 = Table.ItemManager.Instance.GetItem(mTableCopyInfo.CopyDetailAwards3);
            mRewardImage03.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(mRewardItem03.Icon);
        }
        else
        {
            mRewardImage03.gameObject.GSetActive(false);
        }

        if (mTableCopyInfo.CopyDetailAwards4 != 0)
        {
            mRewardItem04 = Table.ItemManager.Instance.GetItem(mTableCopyInfo.CopyDetailAwards4);
            mRewardImage04.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(mRewardItem04.Icon);
        }
        else
        {
            mRewardImage04.gameObject.GSetActive(false);
        }

        // Only stored here; no method in this class reads it back.
        mTempPos = pos;
    }
	
    /// <summary>
    /// Reads the rows that OnSetData loaded. The S handler runs last so the panel opens with S
    /// selected and its criteria filled in.
    /// </summary>
    protected override void OnOpenUI()
    {
        mChallengeName.text = mTableCopyInfo.Name;
        // A count of exactly 1 shows dictionary string 113 instead of the number; a count of 3
        // shows "3".
        if (1 == mTableCopyInfo.ChallengePeopleNum)
        {
        	mChallengeNum.text = Table.StrDicManager.Instance.GetItem(113).Str;
      	}
        else
        {
        	mChallengeNum.text = mTableCopyInfo.ChallengePeopleNum.ToString();
        }
        mLevelNeedTxt.text = mTableCopyInfo.ChallengeLevel.ToString();
		mWinNeedTxt.text = mTableCopyInfo.Description;
		
		OnChooseLvlSBtnClk();
    }
	
    /// <summary>
    /// Commits the chosen copy as the active battle. It closes the panel and flags the battle, sets
    /// current HP from electricEnergy, resets the weapon data, then stores the copy row.
    /// </summary>
    public void OnCanEnterBattle()
    {
        CloseUI();
		Main.Ins.mIsInBattle = true;
        //数据变化
        PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.electricEnergy;
        	
		//传的数据
		PCompSingleTon<DATA_ARCopyinfo>.GetIns.InitARWeaponData();
		PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleCopyTbInfo = mTableCopyInfo;
		// A local copy is entered through the map's selected copy object, which is skipped if none
		// is selected. Otherwise the chosen NPC's fields are copied one by one into the shared
		// battle NPC.
		if(PCompSingleTon<DATA_ARCopyinfo>.GetIns.mIsLocalARCopy)
		{
			if(PCompSingleTon<MapCopyCtrl>.GetIns.mCurChoseARCopy != null)
			{
				PCompSingleTon<MapCopyCtrl>.GetIns.mCurChoseARCopy.OnEnterARCopy();
			}
		}
		else
		{
			PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleNpc.campType = mChoseNpc.campType;
			PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleNpc.detectionIndex = mChoseNpc.detectionIndex;
			PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleNpc.fortressId = mChoseNpc.fortressId;
			PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleNpc.id = mChoseNpc.id; 
			PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleNpc.latitude = mChoseNpc.latitude;
			PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleNpc.longitude = mChoseNpc.longitude;
			PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleNpc.posIndex = mChoseNpc.posIndex;
			PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleNpc.timeStamp = mChoseNpc.timeStamp;
			PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleNpc.type = mChoseNpc.type;
		}
       
		// The player's position at this moment becomes the battle centre. It is set before
		// BattleDataStart and ShowEnterARCover are called.
		PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleCenterPos = PCompSingleTon<MainRole>.GetIns.transform.position;
		PCompSingleTon<DATA_ARCopyinfo>.GetIns.BattleDataStart();
        PCompSingleTon<ARCopyCtrl>.GetIns.ShowEnterARCover();
    }

    /// <summary>
    /// Checks run in order, and each failing check shows its own message and returns: area (231),
    /// level (117), equipment slot 0 (296), then, for local copies only, a selected and visible
    /// copy (231).
    /// </summary>
    void OnChallengeClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);
		if(!mIsInArea)
		{
			PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(231);
	        return;
		}
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level >= mTableCopyInfo.ChallengeLevel)
        {
			// An equipmentId of 0 or less in the first AR equipment slot blocks the challenge.
			if(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[0].equipmentId <= 0)
			{
				PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(Table.StrDicManager.Instance.GetItem(296).Str);
				return;
			}

			if(PCompSingleTon<DATA_ARCopyinfo>.GetIns.mIsLocalARCopy)
			{
				if(PCompSingleTon<MapCopyCtrl>.GetIns.mCurChoseARCopy != null)
				{
					if(!PCompSingleTon<MapCopyCtrl>.GetIns.mCurChoseARCopy.mIsVisible)
					{
						PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(231);
						return;
					}
				}
				else
				{
					PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(231);
					return;
				}
			}
			// Disabling the button before sending the request stops repeated clicks from sending
			// it again.
			mChallengeBtn.interactable = false;
			mChallengeBtnTxt.color = Global.SetBtnEnableTxtColor(mChallengeBtnTxt);
			
			// The brush list for the copy's BrushID is stored before the request goes out.
			PCompSingleTon<DATA_ARCopyinfo>.GetIns.mTableBrushInfoList = Table.CopyBrushManager.Instance.GetItemByBrushID(mTableCopyInfo.BrushID);

			// The request body holds only copyId, and it is sent under request code 41 with a null
			// third argument.
			LitJson.JsonData _data = new LitJson.JsonData();
			_data["copyId"] = mTableCopyInfo.ID;
			PCompSingleTon<GameClient>.GetIns.SendHttpReq(41, _data, null);
        }
        else
        {
        	PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(117);
        }
    }
	
    /// <summary>
    /// Fills the four criteria lines from the A rating row. A value of 0 in any field shows a
    /// Global fallback text in place of the number.
    /// </summary>
    void OnChooseLvlABtnClk()
    {
    	UnChoseAll();
    	mChooseA.SetActive(true);
    	mResultlevelTitle.text = "A级";
		if(0 == mTableCopyRatingAInfo.CleanTime)
		{
			mResultlevel01.text = "挑战时长：" + Global.mARCopyTxt;
		}
		else
		{
			// The time and energy values are formatted through Global templates, so CleanTime 120
			// gives string.Format(mARCopyTxtTime, "120"). Kill count and hit rate are appended
			// raw.
			mResultlevel01.text = "挑战时长：" + string.Format(Global.mARCopyTxtTime, mTableCopyRatingAInfo.CleanTime.ToString());
		}
		if(0 == mTableCopyRatingAInfo.KillMonster)
		{
			// A zero kill count uses its own fallback, mARCopyTxtKill, while the other three
			// fields share mARCopyTxt.
			mResultlevel02.text = "杀怪总数：" + Global.mARCopyTxtKill;
		}
		else
		{
			mResultlevel02.text = "杀怪总数：" + mTableCopyRatingAInfo.KillMonster;
		}
		if(0 == mTableCopyRatingAInfo.EnergyLoss)
		{
			mResultlevel03.text = "能量损耗：" + Global.mARCopyTxt;
		}
		else
		{
			mResultlevel03.text = "能量损耗：" + string.Format(Global.mARCopyTxtEnergy, mTableCopyRatingAInfo.EnergyLoss.ToString());
		}
		if(0 == mTableCopyRatingAInfo.HitRate)
		{
			mResultlevel04.text = "命中率：" + Global.mARCopyTxt;
		}
		else
		{
			mResultlevel04.text = "命中率：" + mTableCopyRatingAInfo.HitRate;
		}
    }

    /// <summary>
    /// Same layout as the A handler, but it reads the B rating row.
    /// </summary>
    void OnChooseLvlBBtnClk()
    {
    	UnChoseAll();
    	mChooseB.SetActive(true);
    	mResultlevelTitle.text = "B级";
        
		if(0 == mTableCopyRatingBInfo.CleanTime)
		{
			mResultlevel01.text = "挑战时长：" + Global.mARCopyTxt;
		}
		else
		{
			mResultlevel01.text = "挑战时长：" + string.Format(Global.mARCopyTxtTime, mTableCopyRatingBInfo.CleanTime.ToString());
		}
		if(0 == mTableCopyRatingBInfo.KillMonster)
		{
			mResultlevel02.text = "杀怪总数：" + Global.mARCopyTxtKill;
		}
		else
		{
			mResultlevel02.text = "杀怪总数：" + mTableCopyRatingBInfo.KillMonster;
		}
		
		if(0 == mTableCopyRatingBInfo.EnergyLoss)
		{
			mResultlevel03.text = "能量损耗：" + Global.mARCopyTxt;
		}
		else
		{
			mResultlevel03.text = "能量损耗：" + string.Format(Global.mARCopyTxtEnergy, mTableCopyRatingBInfo.EnergyLoss.ToString());
		}
		if(0 == mTableCopyRatingBInfo.HitRate)
		{
			mResultlevel04.text = "命中率：" + Global.mARCopyTxt;
		}
		else
		{
			mResultlevel04.text = "命中率：" + mTableCopyRatingBInfo.HitRate;
		}
    }
	
    /// <summary>
    /// The C grade shows only dictionary string 116 and blanks the other three lines. It does not
    /// read the C rating row.
    /// </summary>
    void OnChooseLvlCBtnClk()
    {
    	UnChoseAll();
    	mChooseC.SetActive(true);
    	mResultlevelTitle.text = "C级";
        
    	mResultlevel01.text = Table.StrDicManager.Instance.GetItem(116).Str;
    	mResultlevel02.text = "";
    	mResultlevel03.text = "";
    	mResultlevel04.text = "";
    }

    /// <summary>
    /// Same layout as the A handler, but it reads the S rating row. OnOpenUI also calls it, so it
    /// needs OnSetData to have run first.
    /// </summary>
    void OnChooseLvlSBtnClk()
    {
    	UnChoseAll();
    	mChooseS.SetActive(true);
    	mResultlevelTitle.text = "S级";
        
		if(0 == mTableCopyRatingSInfo.CleanTime)
		{
			mResultlevel01.text = "挑战时长：" + Global.mARCopyTxt;
		}
		else
		{
			mResultlevel01.text = "挑战时长：" + string.Format(Global.mARCopyTxtTime, mTableCopyRatingSInfo.CleanTime.ToString());
		}
		if(0 == mTableCopyRatingSInfo.KillMonster)
		{
			mResultlevel02.text = "杀怪总数：" + Global.mARCopyTxtKill;
		}
		else
		{
			mResultlevel02.text = "杀怪总数：" + mTableCopyRatingSInfo.KillMonster;
		}
		
		if(0 == mTableCopyRatingSInfo.EnergyLoss)
		{
			mResultlevel03.text = "能量损耗：" + Global.mARCopyTxt;
		}
		else
		{
			mResultlevel03.text = "能量损耗：" + string.Format(Global.mARCopyTxtEnergy, mTableCopyRatingSInfo.EnergyLoss.ToString());
		}
		if(0 == mTableCopyRatingSInfo.HitRate)
		{
			mResultlevel04.text = "命中率：" + Global.mARCopyTxt;
		}
		else
		{
			mResultlevel04.text = "命中率：" + mTableCopyRatingSInfo.HitRate;
		}
    }

    /// <summary>
    /// SetCheckInfo has to come before OpenUI so the detail panel opens with this slot's award id.
    /// A hidden slot's icon cannot be clicked, so id 0 does not reach this handler through the
    /// icon.
    /// </summary>
    void OnReward01BtnClk()
    {
        PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo(mTableCopyInfo.CopyDetailAwards1);
        PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
    }
    void OnReward02BtnClk()
    {
        PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo(mTableCopyInfo.CopyDetailAwards2);
        PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
    }
    void OnReward03BtnClk()
    {
        PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo(mTableCopyInfo.CopyDetailAwards3);
        PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
    }
    void OnReward04BtnClk()
    {
        PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo(mTableCopyInfo.CopyDetailAwards4);
        PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
    }

    /// <summary>
    /// Every grade handler calls this first, so exactly one marker is on after any selection.
    /// </summary>
    void UnChoseAll()
    {
    	mChooseA.SetActive(false);
    	mChooseB.SetActive(false);
    	mChooseC.SetActive(false);
    	mChooseS.SetActive(false);
    }
	
}
