/*
 * Central store of the local player's state: the received PlayerData, terminal info and the battle
 * stats derived from it, a flat bag list, GPS positions, upload tokens and shared materials.
 * OnPlayerData must run before the other On and Set methods that write through mData.
 * OnTerminalInfo must run before SetPlayerEnergy, which clamps against the derived MaxEnergy.
 * OnBackPack rebuilds mPackItemDataList from the package arrays, and the add, delete and count
 * methods then work on that list, where key items (tbId 18) are told apart by fortressId. PackItem
 * is a reference type, so count edits on list entries also show through the package arrays that
 * hold the same objects.
 */
using System.Collections.Generic;
using UnityEngine;
using Table;

public class DATA_PlayerInfo : PCompSingleTon<DATA_PlayerInfo>
{
	#region var
	public PlayerData mData;
	public TerminalInfo mTData;
	public TerminalBattleInfo mTBattleInfo;
	public Table.Terminal mCurTbData;
	public bool mIsChangeEquip;
	//基站传送接口
	public int mCreatePlayerId;
	public string mCreatePlayerName;
	public ECampType mCreatePlayerCamp;
	public string mCreateHeadImage;
	public int mCreateHeadVersion;
	
	public Dictionary<int,string> mItemDic;
	public Dictionary<int,string> mEquipDic;
	public Dictionary<int,string> mEquipPropertyDic;
	public ChestRole mCurChoseChest;
	//使用物品背包数据集合
	public List<PackItem> mPackItemDataList;
	//交易窗口显示物品集合
	public List<PackItem> mTradeWindowItemDataList;
	//被交易玩家显示集合
	public List<PackItem> mOtherTradeDataList;
	//逐一进行交易玩家信息
	public int mTradePlayerID;
	public string mTradePlayerName;
	public int mTradePlayerLvl;
	public int mTradePlayerCamp;
	//类似操作物品
	public PackItem mDeletePackItem;
	//交易删除物品
	public PackItem mDeleteTradePackItem;
	//背包 最大数量
	public int mBagTotalNum;
	//点击要合成的背包物品
	public List<int> mSynthesizeItemList;
	public Texture2D mHeadTexture2D;
	public Sprite mHeadSprite;
	public Sprite mNormalSprite;
	public string mUpLoadHeadKey;
	public string mUpLoadHeadToken;
	public float mUpLoadFreshTime;
	
	public string mUpLoadFortressKey;
	public string mUpLoadFortressToken;
	public string mUpLoadFortressInfoToken;
	public float mUpLoadFortressTime;
	
	//头像是否改变
	public bool mIsHeadChange;
	//是否收到资料更新的信忠
	public bool mIsHeadRefresh;
	
	public int mIsUseCamera = 1;
	
	public int mCurHp = 1000;
	
	//是否正在检测基站是否存在 方便客户端与服务器连接
	public bool mIsCheckStation;
	public bool mIsCanUpOnline = true;
	public bool mIsCanSyncEnergy = true;
	public bool mIsCanUpPos = true;
	
	public Texture mBlueModelTex;
	public Texture mGreenModelTxt;
	public Texture mWhiteModelTxt;
	public Material mBlueMat;
	public Material mGreenMat;
	public Material mWhiteMat;
	public Material mUIGreyMat;
	//当前探测范围只用于显示
	public float mScanDis;
	public float mViewRange;
	public Vector3 mGyroFront = Vector3.forward;
	
	public Vector2 mGPSPos;
	public Vector2 mInitGPSPos;
	
	public Vector2 mCurGPSPos;
	public string mCurGPSAreaIndex;
	public string mCurGPSStr;
	
	public stLinesInfo mCreateLineInfo;
	public List<stAreasInfo> mCreateAreaInfoList;
	
	public bool mIsDead;
	public bool mIsLowPower;
	
	public List<stConnectKeys> mConnetKeysList;
	public List<stEquipPorperty> mEquipPorperyList;
	public int mCampGreenAreaNum = -1;
	public int mCampBlueAreaNum = -1;
	public bool mIsCanCampArea = true;
	// key装备Tid  value装备ID
	public Dictionary<int,int> mTEquipedDic = new Dictionary<int, int>();
	
	public int mWhetherHaveName;		//是否拥有名字
	public int mWhetherHaveHeadImage;//是否拥有头像
	public int mWhetherHaveCamp;		//是否拥有阵营
	public string registrationTime;	//与OC通信测试
	
	public stContactInfo mGuider;
	public string mAddressStr;
	#endregion
	
	#region func

	/// <summary>
	/// These accessors dereference mData, so they throw NullReferenceException until OnPlayerData
	/// has run.
	/// </summary>
	public PlayerData Data
	{
		get { return mData; }
	}
	
	public MainAttrib Attrib
	{
		get { return mData.attrib; }
	}
	
	public Package BackPack
	{
		get { return mData.packages.BackPack; }
	}
	
	protected override void AwakeCallback()
	{
		#region List
		mPackItemDataList = new List<PackItem>();
		mTradeWindowItemDataList = new List<PackItem>();
		mOtherTradeDataList = new List<PackItem>();
		mSynthesizeItemList = new List<int>();
		mConnetKeysList = new List<stConnectKeys>();
		mCreateAreaInfoList = new List<stAreasInfo>();
		#endregion
		
		mGuider = new stContactInfo();
		// The guider contact starts with playerId -1 and a default head image name.
		mGuider.playerId = -1;
		mGuider.playerName = "灵徒";
		mGuider.playerHeadImage = "default";
		mGuider.playerCamp = 0;
		mCurGPSAreaIndex = string.Empty;
		
		// A fixed default position is sent to Common.GamePosRoot at wake; SetInitGPSPos later
		// re-roots with the device location.
		mGPSPos = new Vector2(40.005530f,116.349880f);
		Common.GamePosRoot(mGPSPos.x,mGPSPos.y,0);
		mViewRange = 150f;
		mTBattleInfo = new TerminalBattleInfo();
		mHeadTexture2D = Resources.Load("TestUI/NormalHead") as Texture2D; 
		// mHeadSprite and mNormalSprite are separate sprites built from the same default texture,
		// so replacing one leaves the other unchanged.
		mHeadSprite = Sprite.Create(mHeadTexture2D,new Rect(0f,0f,mHeadTexture2D.width,mHeadTexture2D.height), Vector2.zero);
		mNormalSprite = Sprite.Create(mHeadTexture2D,new Rect(0f,0f,mHeadTexture2D.width,mHeadTexture2D.height), Vector2.zero);
		mBlueModelTex = Resources.Load("TestUI/jz_fb_blue") as Texture;
		mGreenModelTxt = Resources.Load("TestUI/jz_fb_green") as Texture;
		mWhiteModelTxt = Resources.Load("TestUI/jz_fb_white") as Texture;
		// Each colour gets its own Material on the same unlit shader, differing only in _MainTex.
		mBlueMat = new Material(Shader.Find("Mobile/Unlit (Supports Lightmap)"));
		mBlueMat.SetTexture("_MainTex",mBlueModelTex);
		mGreenMat = new Material(Shader.Find("Mobile/Unlit (Supports Lightmap)"));
		mGreenMat.SetTexture("_MainTex",mGreenModelTxt);
		mWhiteMat = new Material(Shader.Find("Mobile/Unlit (Supports Lightmap)"));
		mWhiteMat.SetTexture("_MainTex",mWhiteModelTxt);
		
		mUIGreyMat = new Material(Shader.Find ("UI/Default Grey"));

		mItemDic = new Dictionary<int, string>();
		mEquipDic = new Dictionary<int, string>();
		mEquipPropertyDic = new Dictionary<int, string>();

		#region items
		// These tables map type ids to display labels; the property labels are format strings
		// whose {0} takes the value.
		mItemDic.Add(1,"大地图能量");
		mItemDic.Add(2,"恢复物品");
		mItemDic.Add(3,"创建基站用");
		mItemDic.Add(4,"创建宠物用");
		mItemDic.Add(5,"基站密钥");
		mItemDic.Add(6,"资源");
		mItemDic.Add(7,"建筑");
		mItemDic.Add(8,"合成公式");
		mItemDic.Add(9,"金币");
		#endregion

		#region equip
		mEquipDic.Add(1,"近程武器");
		mEquipDic.Add(2,"主武器");
		mEquipDic.Add(3,"副武器");
		mEquipDic.Add(4,"防御道具");
		mEquipDic.Add(5,"治疗道具");
		mEquipDic.Add(6,"增益道具");
		mEquipDic.Add(7,"攻击道具");
		mEquipDic.Add(10,"攻城武器");
		mEquipDic.Add(11,"攻城特殊武器");
		mEquipDic.Add(12,"攻城治疗装备");
		mEquipDic.Add(20,"强化模块");
		#endregion

		#region properties
		mEquipPropertyDic.Add(1,"影响范围　{0}米");
		mEquipPropertyDic.Add(2,"持续时间　{0}秒");
		mEquipPropertyDic.Add(3,"攻击力　　+{0}");
		mEquipPropertyDic.Add(4,"防御力　　+{0}");
		mEquipPropertyDic.Add(5,"当前能量值　+{0}");
		mEquipPropertyDic.Add(6,"能量值上限　+{0}");
		mEquipPropertyDic.Add(7,"攻击速度　{0}秒");
		mEquipPropertyDic.Add(8,"精准度　　+{0}%");
		mEquipPropertyDic.Add(9,"暴击率　　+{0}%");
		mEquipPropertyDic.Add(10,"暴击伤害　+{0}%");
		mEquipPropertyDic.Add(11,"视野范围　+{0}米");
		mEquipPropertyDic.Add(12,"探测消耗能量值降低　{0}%");
		mEquipPropertyDic.Add(13,"获得经验时额外增加　{0}%");
		mEquipPropertyDic.Add(14,"给基站充能时额外增加　{0}%");
		mEquipPropertyDic.Add(15,"终端恢复能量值　+{0}");
		mEquipPropertyDic.Add(16,"冷却时间　　{0}秒");
		#endregion
		mEquipPorperyList = new List<stEquipPorperty>();
	}
	
	//整体设置
	public void OnPlayerData(PlayerData data)
	{
		mData = data;
		mData.Init();
		// After Init, the trajectory status and its timestamp are copied from the new attrib onto
		// Main.
		Main.Ins.mPlayerTrajectoryStatus = (int)Attrib.playerTrajectoryStatus;
		Main.Ins.mPlayerStatusTimeStamp = Attrib.playerStatusTimeStamp;
	}
	
	//设置属性主
	public void OnMainAttrib(MainAttrib data)
	{
		mData.attrib = data;
	}
	
	//设置属性辅
	public void OnRecordInfo(RecordInfo data)
	{
		mData.recordInfo = data;
	}
	
	//设置背包属性辅
	public void OnBackPack(Package data)
	{
		mData.packages.BackPack = data;
		mPackItemDataList.Clear();
		// mBagTotalNum counts entries, not quantities: a stack of 5 counts as 1, matching the
		// later recounts from mPackItemDataList.Count.
		mBagTotalNum = mData.packages.BackPack.noStackItems.Length + mData.packages.BackPack.yesStackItems.Length + mData.packages.BackPack.yesFortressKeys.Length;
		for (int i =0; i<mData.packages.BackPack.noStackItems.Length; i++) 
		{
			// These writes go into the shared PackItem objects, so the package arrays see the type
			// and index changes too.
			mData.packages.BackPack.noStackItems[i].type = 3;//EPackageType.COMMON;
			mPackItemDataList.Add(mData.packages.BackPack.noStackItems[i]);
		}

		for (int i =0; i<mData.packages.BackPack.yesStackItems.Length; i++) 
		{
			// Stackable items and keys get index 0; DeletePackItemData treats index 0 as taking
			// one unit and a positive index as removing the whole entry.
			mData.packages.BackPack.yesStackItems[i].index = 0;
			mData.packages.BackPack.yesStackItems[i].type = 3;//EPackageType.COMMON;
			mPackItemDataList.Add(mData.packages.BackPack.yesStackItems[i]);
		}
		// Keys are sorted in place before they are appended, so the list holds non-stackable
		// items, then stackable items, then keys nearest the player first.
		FortressKeysSort();
		for (int i =0; i<mData.packages.BackPack.yesFortressKeys.Length; i++) 
		{
			mData.packages.BackPack.yesFortressKeys[i].index = 0;
			mPackItemDataList.Add(mData.packages.BackPack.yesFortressKeys[i]);
		}
	}
	
	private void FortressKeysSort()
	{
		// Bubble sort on the distance from the MainRole transform to each key's GPS point,
		// converted with Common.GamePosOfGps; both distances are recomputed on every comparison.
		// Example: distances 30, 10, 20 become 10, 20, 30 after the first pass.
		for(int i = 0;i<mData.packages.BackPack.yesFortressKeys.Length - 1;i++)   
		{   
			for(int j = 0;j<mData.packages.BackPack.yesFortressKeys.Length -1-i;j++) 
			{
				float x = (PCompSingleTon<MainRole>.GetIns.transform.position - Common.GamePosOfGps(mData.packages.BackPack.yesFortressKeys[j].latitude,mData.packages.BackPack.yesFortressKeys[j].longitude,0)).magnitude;
				float y = (PCompSingleTon<MainRole>.GetIns.transform.position - Common.GamePosOfGps(mData.packages.BackPack.yesFortressKeys[j+1].latitude,mData.packages.BackPack.yesFortressKeys[j+1].longitude,0)).magnitude;
			
				if(x > y)   
				{   
					PackItem tem = mData.packages.BackPack.yesFortressKeys[j];   
					mData.packages.BackPack.yesFortressKeys[j] = mData.packages.BackPack.yesFortressKeys[j+1];   
					mData.packages.BackPack.yesFortressKeys[j+1] = tem;   
				}  
			}   
		}   
	}
	
	//终端等级
	public void OnTerminalInfo(TerminalInfo info)
	{
		mTData = info;
		// The terminal table row is looked up by the received level before the battle stats are
		// derived.
		mCurTbData = Singleton<TerminalManager>.Instance.GetItem(1,(int)mTData.level);
		SyncTerminalInfo();
	}
	
	public void SyncTerminalInfo()
	{
		// Each stat is the base value plus one slot of terminalStrengthenAVS, except detect cost
		// and recharge, which are percent adjustments. Example: PerDetectEnergyUse 200 with slot 7
		// at 25 gives 200*75/100 = 150; Recharge 40 with slot 9 at 50 gives 40*150/100 = 60.
		mTBattleInfo.AttackValue = mTData.baseValue.AttackValue + mTData.terminalStrengthenAVS[0];
		mTBattleInfo.MaxEnergy = mTData.baseValue.MaxEnergy + mTData.terminalStrengthenAVS[2];
		mTBattleInfo.PerDetectEnergyUse = mTData.baseValue.PerDetectEnergyUse*(100 - mTData.terminalStrengthenAVS[7])/100;
		mTBattleInfo.ViewRadius = mTData.baseValue.ViewRadius + mTData.terminalStrengthenAVS[6];
		mTBattleInfo.DefenceValue = mTData.baseValue.DefenceValue + mTData.terminalStrengthenAVS[1];
		mTBattleInfo.HealSpeed = mTData.baseValue.HealSpeed + mTData.terminalStrengthenAVS[10];
		mTBattleInfo.Accuracy = mTData.baseValue.Accuracy + mTData.terminalStrengthenAVS[3];
		mTBattleInfo.CriticalRate = mTData.baseValue.CriticalRate + mTData.terminalStrengthenAVS[4];
		mTBattleInfo.CriticalDamage = mTData.baseValue.CriticalDamage + mTData.terminalStrengthenAVS[5];
		mTBattleInfo.Recharge = mTData.baseValue.Recharge*(100 + mTData.terminalStrengthenAVS[9])/100;
	}

	public void DeletePackItemData()
	{
		// A positive index marks a non-stackable item, which is removed whole; otherwise one unit
		// is taken and the entry leaves the list when its count reaches 0.
		if(mDeletePackItem.index>0)
		{
			mPackItemDataList.Remove(mDeletePackItem);
		}
		else{
			mDeletePackItem.num--;
			if(mDeletePackItem.num<=0)
			{
				mPackItemDataList.Remove(mDeletePackItem);
			}
		}
		mBagTotalNum = mPackItemDataList.Count;
	}
	
	public void DeletePackageItemByIDAndNum(int ID,int num,int fortressid = 0)
	{
		// Only the first matching entry is changed. A key item (tbId 18) must also match
		// fortressid; keys with another fortressId are skipped and the scan goes on.
		for (int i = 0;i<mPackItemDataList.Count;i++) 
		{
			if(mPackItemDataList[i].tbId == ID)
			{
				if(mPackItemDataList[i].tbId == 18)
				{
					if(mPackItemDataList[i].fortressId == fortressid)
					{
						// When the stock is not larger than num the entry is removed outright, so
						// asking for more than is held removes it rather than leaving a negative
						// count.
						if(mPackItemDataList[i].num > num)
						{
							mPackItemDataList[i].num -= num;
						}
						else
						{
							mPackItemDataList.RemoveAt(i);
						}
						break;
					}
				}
				else{
					if(mPackItemDataList[i].num > num)
					{
						mPackItemDataList[i].num -= num;
					}
					else
					{
						// The count is zeroed before removal so other holders of this PackItem
						// object see 0.
						mPackItemDataList[i].num = 0;
						mPackItemDataList.RemoveAt(i);
					}
					break;
				}
			}
		}
		mBagTotalNum = mPackItemDataList.Count;
	}
	
	public void AddPackageItemByIDAndNum(int ID,int num,int fortressid = 0,string name = "Key")
	{
		// Ids 0, 16 and 17 are refused with an error log and nothing is added.
		if(ID==0||ID==16||ID==17)
		{
			Debug.LogError("生成非法物品！它的ID是："+ID);
			return;
		}
		bool isin = false;
		for (int i = 0;i<mPackItemDataList.Count;i++) 
		{
			if(mPackItemDataList[i].tbId == ID)
			{
				// Keys merge only with an entry of the same fortressId; any other id merges into
				// the first entry with the same tbId.
				if(ID == 18)
				{
					if(fortressid == mPackItemDataList[i].fortressId)//key已经存在
					{
						mPackItemDataList[i].num += num;
						isin = true;
						break;
					}
				}
				else{
					mPackItemDataList[i].num += num;
					isin = true;
					break;
				}
			}
		}
		if(!isin)
		{
			// New entries get index 0, so DeletePackItemData treats them as stackable; keys also
			// carry type 6, their fortress id and their name.
			PackItem tipackitem = new PackItem();
			tipackitem.tbId = ID;
			tipackitem.num = num;
			if(tipackitem.tbId == 18){
				tipackitem.type = 6;//EPackageType.KEY;
				tipackitem.fortressId = fortressid;
				tipackitem.fortressName = name;
			}
			else{
				tipackitem.type = 3;//EPackageType.COMMON;
			}
			tipackitem.index = 0;
			mPackItemDataList.Add(tipackitem);
		}
		mBagTotalNum = mPackItemDataList.Count;
	}
	
	//传id查询玩家拥有物品的数量
	public int GetPackItemNumByTid(int tid,int fortressid = 0)
	{
		// Returns the count of the first matching entry, or 0 if none. For keys only the entry
		// with the given fortressid counts, so the default fortressid 0 finds only a key stored
		// with fortressId 0.
		for (int i = 0;i<mPackItemDataList.Count;i++) {
			if(mPackItemDataList[i].tbId == tid)
			{
				if(mPackItemDataList[i].tbId == 18)
				{
					if(mPackItemDataList[i].fortressId == fortressid)
					{
						return mPackItemDataList[i].num;
					}
				}
				else{
					return mPackItemDataList[i].num;
				}
			}
		}
		return 0;
	}
	
	
	//设置玩家等级
	public void SetPlayerLevel(int level)
	{
		mData.attrib.level = level;
	}

	//设置玩家经验总和
	public void SetPlayerExp(int totalexp)
	{
		mData.attrib.experience = totalexp;
	}

	//设置玩家当前经验值
	public void SetPlayerCurExp(int curexp)
	{
		mData.attrib.currentExperience = curexp;
	}


	//设置终端当前经验值
	public void SetTCurExp(int curexp)
	{
		mTData.currentExperience = curexp;
	}
	
	//增加终端当前经验值
	public void SetTCurExpADD(int curexp)
	{
		mTData.currentExperience += curexp;
	}

	//设置玩家金币的值
	public void SetPlayerMoney(int money)
	{
		// The UI is told of the new amount before it is stored; SetPlayerMoneyAdd changes the
		// value without notifying the UI.
		PUISingleTon<UI_MainUI>.GetIns.GoldChange(money);
		mData.attrib.money = money;
	}

	//设置玩家金币的值
	public void SetPlayerMoneyAdd(int money)
	{		
		mData.attrib.money += money;
	}

	public void SetPlayerEnergy(int energy)
	{
		// Values above the derived MaxEnergy are cut to it, so OnTerminalInfo must have filled
		// mTBattleInfo first. Example: MaxEnergy 500 and energy 620 store 500, and the low or safe
		// UI call is then chosen from the stored value.
		if(energy>mTBattleInfo.MaxEnergy)
		{
			energy = mTBattleInfo.MaxEnergy;
		}
		mTData.electricEnergy = energy;
		if (mTData.electricEnergy <= PGlobalSetting.GetIns.mEnergyLowWarning)
		{
			PUISingleTon<UI_MainUI>.GetIns.EnergyTooLow();
		}else{
			PUISingleTon<UI_MainUI>.GetIns.EnergyBanckToSafe();
		}
	}
	
	//设置玩家名字
	public void SetPlayerName(string name)
	{
		mData.attrib.name = name;
	}

	public void SetInitGPSPos()
	{
		// Takes the location SDK's current position as the start point and re-roots game
		// coordinates on it.
		mInitGPSPos = PCompSingleTon<SDK_Location>.GetIns.mLocationPos;
		Common.GamePosRoot(mInitGPSPos.x,mInitGPSPos.y,0);
	}
	
	//设置头像七牛Token
	public void SetHeadToken(string token,string key)
	{
		mUpLoadHeadKey = key;
		mUpLoadHeadToken = token;
		// Time.time is stored so callers can tell how old the upload token is.
		mUpLoadFreshTime = Time.time;
	}

	public void GetEquipProperty(Table.Equip tbdata)
	{
		// The list is cleared first so it holds only this equip's properties, in this fixed order,
		// each added only when its value is nonzero.
		mEquipPorperyList.Clear ();
		if(tbdata.EffectType == 2 && tbdata.EffectArea != 0)//装备类型☞效果分类 == 装备效果范围 && 装备影响区域不为0
		{
			stEquipPorperty newproperty;
			newproperty = new stEquipPorperty();
			newproperty.propertyType = EEquipProperty.EffectArea;
			newproperty.value = tbdata.EffectArea;
			mEquipPorperyList.Add(newproperty);
		}
		
		if(tbdata.EffectType == 2 && tbdata.Duration != 0)
		{
			stEquipPorperty newproperty;
			newproperty = new stEquipPorperty();
			newproperty.propertyType = EEquipProperty.Duration;
			newproperty.value = tbdata.Duration;
			mEquipPorperyList.Add(newproperty);
		}
		
		if(tbdata.AttackValue != 0)
		{
			stEquipPorperty newproperty;
			newproperty = new stEquipPorperty();
			newproperty.propertyType = EEquipProperty.AttackValue;
			newproperty.value = tbdata.AttackValue;
			mEquipPorperyList.Add(newproperty);
		}
		
		if(tbdata.DefenceValue != 0)
		{
			stEquipPorperty newproperty;
			newproperty = new stEquipPorperty();
			newproperty.propertyType = EEquipProperty.DefenceValue;
			newproperty.value = tbdata.DefenceValue;
			mEquipPorperyList.Add(newproperty);
		}
		
		if(tbdata.EffectType == 1 && tbdata.AttackSpeed != 0)
		{
			stEquipPorperty newproperty;
			newproperty = new stEquipPorperty();
			newproperty.propertyType = EEquipProperty.AttackSpeed;
			newproperty.value = tbdata.AttackSpeed;
			mEquipPorperyList.Add(newproperty);
		}
		
		if(tbdata.Accuracy != 0)
		{					
			stEquipPorperty newproperty;
			newproperty = new stEquipPorperty();
			newproperty.propertyType = EEquipProperty.Accuracy;
			newproperty.value = tbdata.Accuracy;
			mEquipPorperyList.Add(newproperty);
		}

		// A ColdDown entry is added when EffectType is 2 or AttackSpeed is 3, and EffectArea is
		// also nonzero; its value is AttackSpeed.
		if(tbdata.EffectType == 2 || tbdata.AttackSpeed == 3)//装备类型☞效果分类 == 装备效果范围
		{
			if(tbdata.EffectArea != 0)
			{
				stEquipPorperty newproperty;
				newproperty = new stEquipPorperty();
				newproperty.propertyType = EEquipProperty.ColdDown;
				newproperty.value = tbdata.AttackSpeed;
				mEquipPorperyList.Add(newproperty);
			}
		}
		
		
		if(tbdata.CurEnergy != 0)
		{
			stEquipPorperty newproperty;
			newproperty = new stEquipPorperty();
			newproperty.propertyType = EEquipProperty.CurEnergy;
			newproperty.value = tbdata.CurEnergy;
			mEquipPorperyList.Add(newproperty);
		}
		
		if(tbdata.MaxEnergy != 0)
		{
			stEquipPorperty newproperty;
			newproperty = new stEquipPorperty();
			newproperty.propertyType = EEquipProperty.MaxEnergy;
			newproperty.value = tbdata.MaxEnergy;
			mEquipPorperyList.Add(newproperty);
		}
		
		if(tbdata.CriticalRate != 0)
		{
			stEquipPorperty newproperty;
			newproperty = new stEquipPorperty();
			newproperty.propertyType = EEquipProperty.CriticalRate;
			newproperty.value = tbdata.CriticalRate;
			mEquipPorperyList.Add(newproperty);
		}
		
		if(tbdata.CriticalDamage != 0)
		{
			stEquipPorperty newproperty;
			newproperty = new stEquipPorperty();
			newproperty.propertyType = EEquipProperty.CriticalDamage;
			newproperty.value = tbdata.CriticalDamage;
			mEquipPorperyList.Add(newproperty);
		}
		
		if(tbdata.ViewRadius != 0)
		{
			stEquipPorperty newproperty;
			newproperty = new stEquipPorperty();
			newproperty.propertyType = EEquipProperty.ViewRadius;
			newproperty.value = tbdata.ViewRadius;
			mEquipPorperyList.Add(newproperty);
		}
		
		if(tbdata.DesDetectEnergyUse != 0)
		{
			stEquipPorperty newproperty;
			newproperty = new stEquipPorperty();
			newproperty.propertyType = EEquipProperty.DesDetectEnergyUse;
			newproperty.value = tbdata.DesDetectEnergyUse;
			mEquipPorperyList.Add(newproperty);
		}
		
		if(tbdata.AddExp != 0)
		{
			stEquipPorperty newproperty;
			newproperty = new stEquipPorperty();
			newproperty.propertyType = EEquipProperty.AddExp;
			newproperty.value = tbdata.AddExp;
			mEquipPorperyList.Add(newproperty);
		}
		
		if(tbdata.AddRecharge != 0)
		{
			stEquipPorperty newproperty;
			newproperty = new stEquipPorperty();
			newproperty.propertyType = EEquipProperty.AddRecharge;
			newproperty.value = tbdata.AddRecharge;
			mEquipPorperyList.Add(newproperty);
		}
		
		if(tbdata.HealSpeed != 0)
		{
			stEquipPorperty newproperty;
			newproperty = new stEquipPorperty();
			newproperty.propertyType = EEquipProperty.HealSpeed;
			newproperty.value = tbdata.HealSpeed;
			mEquipPorperyList.Add(newproperty);
		}
		
	}

	public void RefreshTEquipedDic()
	{
		// Counts how many terminalStrengthen slots hold each nonzero tid, so the dictionary value
		// is that count. Example: slots 5, 0, 5, 7 give {5: 2, 7: 1}.
		int length = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen.Length;
		int everytid = 0;
		mTEquipedDic.Clear();
		for (int i = 0; i < length; i++) 
		{
			everytid = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen[i];
			if (everytid != 0) 
			{
				if(mTEquipedDic.ContainsKey(everytid))
				{
					mTEquipedDic[everytid] += 1;
				}
				else{
					mTEquipedDic.Add(everytid,1);
				}
			}
		}
	}
	//mc hunluan
	public int ConfusionId(int id)
	{
		// Applies an affine formula to the id: add the first constant, multiply by the second, add
		// the third, with all three read from PGlobalSetting.
		return (id + PGlobalSetting.GetIns.PlayerIdConfuseNum) * PGlobalSetting.GetIns.PlayerIdConfuseNum2 + PGlobalSetting.GetIns.PlayerIdConfuseNum3;
	}
	
	//mc hunluan
	public int CancelConfusionId(int id)
	{
		// Reverses ConfusionId step by step: subtract the third constant, divide by the second,
		// subtract the first; the integer division is exact for any value ConfusionId produced
		// without overflow.
		return ((id - PGlobalSetting.GetIns.PlayerIdConfuseNum3)/PGlobalSetting.GetIns.PlayerIdConfuseNum2) - PGlobalSetting.GetIns.PlayerIdConfuseNum;
	}
	#endregion
}
