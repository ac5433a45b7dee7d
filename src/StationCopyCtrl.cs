/*
 * Runs the station copy map in the scene: grid blocks, placed builds, the ghost build that follows
 * the cursor, bomb and click input, and the visual and sound effects. StartInit must run first; it
 * builds four child roots, keeps single reusable effect objects under mTempRoot, and for other
 * effects keeps only a resource name so each call loads a fresh instance with a timed destroy.
 * Grid blocks and builds live in the shared lists and dictionary of DATA_StationCopyInfo. Placing
 * a build goes CreateTempBuild, cursor tracking in UpdateCallback, ApplyCreateBuild sending
 * request 63, then OnApplyBuildSuc or OnApplyBuildFail.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Table;
using LitJson;

public class StationCopyCtrl : PCompSingleTon<StationCopyCtrl>
{
	public GameObject mBuildRoot;
	public GameObject mBuildObjRoot;

	public GameObject mBlockRoot;
	public GameObject mTempRoot;

	public GameObject mBoomPar;
	public GameObject mBoomRangeUI;

	public GameObject mCreateBuildPar;
	public GameObject mCreateBuildParBlue;
	public GameObject mCreateBuildParGreen;

	/// <summary>
	/// Ghost model for the build being placed. CreateTempBuild creates it, UpdateCallback moves it
	/// with the cursor during PreBuild, and CreateBuilds(true) reads its position for the
	/// construction effect.
	/// </summary>
	public GameObject mTempBuildObj;

	public string mTempHitPar;//普通箭塔子弹击中特效
	public string mTempCHitPar;//暴击箭塔子弹击中特效
	public string mJUJIHitPar;//拒击箭塔子弹击中特效
	public string mJQBullet;//拒击箭塔子弹特效
	public GameObject mLightningPar;//闪电箭塔
	public Material mLightningMat;
	public GameObject mStationParRoot;//要塞缘
	public GameObject mStationHitPar;//要塞受击
	public GameObject mStationAreaPar;//要塞光圈
	public GameObject mStationRangePar;
	public GameObject mStationRangeParLine;
	public GameObject mStationRangeParPoint;
	private GameObject mFortressNormalRangePar;
	private ParticleSystem mFNormalRangeParSys;

	private string mFortressDeadParBlue;
	private string mFortressDeadParGree;
	private string mFortressDeadParWhite;
	private string mFortressUpParBlue;
	private string mFortressUpParGree;
	private string mFortressUpParWhite;

	private string mFortressCreatePar;//要塞建造闪光
	private GameObject mStationCopyDead;//要塞摧毁

	private string mBuildShowPar;//建筑出现
	private string mBuildHidePar;//建筑消失
	private string mFortressCreateLinePar;//要塞建造连线
	private string mLineCreateBluePar;//连线建造点
	private string mLineCreateGreePar;
	private string mBuildBoomWhitePar;//建筑摧毁白色
	private string mBuildBoomBluePar;//建筑摧毁蓝色
	private string mBuildBoomGreePar;//建筑摧毁绿色

	public GameObject mBlockAvailableObj;//蓝格子
	public GameObject mBlockHasBuildObj;//红格子
	public GameObject mCopyReChargePar_B;//蓝色基站治疗
	public GameObject mCopyReChangePar_G;//绿色基站治疗

	public string mTempBullObj;//测试用弹头
	public GameObject mFirPar;

	/// <summary>
	/// Set on left mouse press and read on release. It is true only when the press started off the
	/// GUI, so a drag that begins on a UI panel and ends over the map does not count as a map
	/// click.
	/// </summary>
	private bool mCanCheckUp;

	/// <summary>
	/// False from AwakeCallback until InitAwakes has passed one end-of-frame wait after creating
	/// every root and effect object.
	/// </summary>
	public bool mIsInitDone;
	/// <summary>
	/// Follows the last ShowBlcoks or HideBlcoks call. CreateBlocks sets it to false because it
	/// hides every block it lays out.
	/// </summary>
	public bool mIsBlockShow;
	/// <summary>
	/// Scratch ray state reused by each raycast in UpdateCallback, so no new values are needed per
	/// frame.
	/// </summary>
	private Vector3 mTempHitPoint;
	private Ray mTempRay;
	private RaycastHit mTempRayHit;
	private RaycastHit[] mTempRayHits;

	/// <summary>
	/// Holds the last clicked ColliderTrigger. It is only read in the same step that assigns it.
	/// </summary>
	private ColliderTrigger clktriger;

	protected override void AwakeCallback()
	{
		// Starts false so callers can wait on mIsInitDone until InitAwakes completes.
		mIsInitDone=false;
	}

	public void StartInit()
	{
		// StartCoroutine runs InitAwakes up to its first yield at once, so every field it assigns
		// is set when this returns. Only mIsInitDone waits for the end of the frame.
		StartCoroutine(InitAwakes());
	}

	private IEnumerator InitAwakes()
	{
		// The four roots sit at the controller's local origin. SetParent with false keeps local
		// values, so each root inherits this object's transform.
		mBuildRoot=new GameObject();
		mBuildRoot.name="BuildRoot";
		mBuildRoot.transform.SetParent(transform,false);
		mBuildRoot.transform.localPosition=Vector3.zero;
		
		mBuildObjRoot=new GameObject();
		mBuildObjRoot.name="BuildObjRoot";
		mBuildObjRoot.transform.SetParent(transform,false);
		mBuildObjRoot.transform.localPosition=Vector3.zero;

		mBlockRoot=new GameObject();
		mBlockRoot.name="BlockRoot";
		mBlockRoot.transform.SetParent(transform,false);
		mBlockRoot.transform.localPosition=Vector3.zero;

		mTempRoot=new GameObject();
		mTempRoot.name="TempRoot";
		mTempRoot.transform.SetParent(transform,false);
		mTempRoot.transform.localPosition=Vector3.zero;

		// The bomb effect and bomb range widget are single objects. UpdateCallback moves and
		// toggles them, and ClearBuilds hides them.
		mBoomPar=PResMgr.GetObj("particle__tx_boom01");
		mBoomPar.transform.SetParent(mTempRoot.transform);
		mBoomPar.name="CopyBoomPar";
		mBoomPar.SetActive(false);

		mBoomRangeUI=PResMgr.GetObj("uiwidget__ui_boom01");
		// The range widget goes through the 3D canvas manager rather than mTempRoot and is rotated
		// 90 degrees on X so it lies flat on the ground.
		PCanvas3DMgr.GetIns.AddUIBlood(mBoomRangeUI,0.1f);
		mBoomRangeUI.transform.localEulerAngles=new Vector3(90f,0f,0f);
		mBoomRangeUI.SetActive(false);

		GameObject preload=null;

		// Loading an instance and destroying it at once keeps only the name. ShowNormalBuildHit
		// and the other per-use methods call PResMgr.GetObj with it on each hit.
		mTempHitPar="particle__tx_map_mc_hit";
		preload=PResMgr.GetObj(mTempHitPar);
		GameObject.Destroy(preload);

		mTempCHitPar="particle__tx_map_w01_hit02";
		preload=PResMgr.GetObj(mTempCHitPar);
		GameObject.Destroy(preload);

		mJUJIHitPar="particle__tx_jz_fy_001_hit";
		preload=PResMgr.GetObj(mJUJIHitPar);
		GameObject.Destroy(preload);

		mJQBullet="particle__jz_fb_pao02_zd";
		preload=PResMgr.GetObj(mJQBullet);
		GameObject.Destroy(preload);

		// The lightning object is one reused instance. FixedUpdate scrolls the material taken from
		// its MeshRenderer, and ShowSDHit stretches the object between two points.
		mLightningPar=PResMgr.GetObj("particle__tx_shandian01");
		mLightningPar.transform.SetParent(mTempRoot.transform);
		mLightningMat=mLightningPar.GetComponent<MeshRenderer>().material;
		mLightningPar.SetActive(false);

		mStationParRoot=PResMgr.GetObj("particle__tx_jz_jg_star");
		mStationParRoot.transform.SetParent(mTempRoot.transform);
		mStationParRoot.SetActive(false);

		mStationHitPar=PResMgr.GetObj("particle__tx_jz_jg_hit");
		mStationHitPar.transform.SetParent(mTempRoot.transform);
		mStationHitPar.SetActive(false);

		mStationAreaPar=PResMgr.GetObj("particle__tx_qy02");
		mStationAreaPar.transform.SetParent(mTempRoot.transform);
		mStationAreaPar.SetActive(false);

		mStationRangePar=PResMgr.GetObj("particle__tx_jz_zdtx");
		mStationRangePar.transform.SetParent(mTempRoot.transform);
		// The line and point children are looked up once. SetRangeParInCopy offsets both along
		// local X by the range radius, and PlayRangParEnter and PlayRangParBattle toggle the line.
		mStationRangeParLine=PGetChild(mStationRangePar,"tx_jz_zdtx_xian",true);
		mStationRangeParPoint=PGetChild(mStationRangePar,"tx_jz_zdtx_dian",true);
		mStationRangePar.SetActive(false);

		mFortressNormalRangePar=PResMgr.GetObj("particle__tx_jz_cx_dm");
		mFortressNormalRangePar.transform.SetParent(mTempRoot.transform);
		// The ParticleSystem is cached so PlayFNormalLoopPar can set size and colour without a
		// lookup.
		mFNormalRangeParSys=mFortressNormalRangePar.GetComponent<ParticleSystem>();
		mFortressNormalRangePar.SetActive(false);

		mBuildBoomWhitePar="particle__tx_boom_white";
		preload=PResMgr.GetObj(mBuildBoomWhitePar);
		GameObject.Destroy(preload);

		mBuildBoomBluePar="particle__tx_boom_blue";
		preload=PResMgr.GetObj(mBuildBoomBluePar);
		GameObject.Destroy(preload);

		mBuildBoomGreePar="particle__tx_boom_gree";
		preload=PResMgr.GetObj(mBuildBoomGreePar);
		GameObject.Destroy(preload);

		mStationCopyDead=PResMgr.GetObj("particle__tx_jizhan_boom_blue");
		mStationCopyDead.transform.SetParent(mTempRoot.transform,false);
		// Layer 11 is set on the object and all its children, the same layer PlayBuildShowPar and
		// PlayBuildHidePar use.
		PSetLayerChildAll(mStationCopyDead,11);
		mStationCopyDead.SetActive(false);

		mBuildShowPar="particle__tx_jianzhu_jr";
		mBuildHidePar="particle__tx_jianzhu_chu";
		mFortressCreatePar="particle__tx_jizhan_start_blue";
		preload=PResMgr.GetObj(mFortressCreatePar);
		GameObject.Destroy(preload);

		// These three names match the build destroy names above, so fortress and build deaths load
		// the same resources through separate methods.
		mFortressDeadParBlue="particle__tx_boom_blue";
		preload=PResMgr.GetObj(mFortressDeadParBlue);
		GameObject.Destroy(preload);

		mFortressDeadParGree="particle__tx_boom_gree";
		preload=PResMgr.GetObj(mFortressDeadParGree);
		GameObject.Destroy(preload);

		mFortressDeadParWhite="particle__tx_boom_white";
		preload=PResMgr.GetObj(mFortressDeadParWhite);
		GameObject.Destroy(preload);

		// All three upgrade names hold the same resource. The PlayFortressUpPar methods tint each
		// instance with Global.ChangeParColor to tell camps apart.
		mFortressUpParBlue="particle__tx_jzsj";
		preload=PResMgr.GetObj(mFortressUpParBlue);
		GameObject.Destroy(preload);

		mFortressUpParGree="particle__tx_jzsj";
		preload=PResMgr.GetObj(mFortressUpParGree);
		GameObject.Destroy(preload);

		mFortressUpParWhite="particle__tx_jzsj";
		preload=PResMgr.GetObj(mFortressUpParWhite);
		GameObject.Destroy(preload);

		mFortressCreateLinePar="particle__tx_jz_lianxian_blue";
		preload=PResMgr.GetObj(mFortressCreateLinePar);
		GameObject.Destroy(preload);

		mLineCreateBluePar="particle__tx_lianxian_fsq_blue";
		preload=PResMgr.GetObj(mLineCreateBluePar);
		GameObject.Destroy(preload);

		mLineCreateGreePar="particle__tx_lianxian_fsq_green";
		preload=PResMgr.GetObj(mLineCreateGreePar);
		GameObject.Destroy(preload);

		mTempBullObj="particle__tx_map_w01_zd01";
		preload=PResMgr.GetObj(mTempBullObj);
		GameObject.Destroy(preload);
		
		mFirPar=PResMgr.GetObj("particle__tx_map_w01_kq01");
		mFirPar.transform.SetParent(mTempRoot.transform,false);
		mFirPar.SetActive(false);

		// Available and has-build markers go on layer 9, the same layer as the grid block objects.
		mBlockAvailableObj=PResMgr.GetObj("uiwidget__tx_dmbj");
		mBlockAvailableObj.transform.SetParent(mTempRoot.transform);

		mBlockHasBuildObj=PResMgr.GetObj("uiwidget__tx_dmbk");
		mBlockHasBuildObj.transform.SetParent(mTempRoot.transform);
		mBlockAvailableObj.layer=9; mBlockHasBuildObj.layer=9;

		mBlockAvailableObj.SetActive(false);
		mBlockHasBuildObj.SetActive(false);
		
		mCopyReChargePar_B=PResMgr.GetObj("particle__tx_jizhan_cn_blue");
		mCopyReChargePar_B.transform.SetParent(mTempRoot.transform);
		mCopyReChargePar_B.SetActive(false);

		mCopyReChangePar_G=PResMgr.GetObj("particle__tx_jizhan_cn_green");
		mCopyReChangePar_G.transform.SetParent(mTempRoot.transform);
		mCopyReChangePar_G.SetActive(false);

		// Waiting one frame end before raising mIsInitDone lets the freshly created objects settle
		// before callers rely on them.
		yield return new UnityEngine.WaitForEndOfFrame();
		mIsInitDone=true;
	}

	public void InitBlocks()
	{
		// The loop in InitCreatBlocks has no yield inside, so the whole pool is built before this
		// returns.
		StartCoroutine(InitCreatBlocks());
	}

	private IEnumerator InitCreatBlocks()
	{
		// Pre-creates a pool of 25 × 25 = 625 inactive blocks. GetBlock grows the pool past this
		// if a map needs more cells.
		for(int a=1;a<=25;++a)
		{
			for(int b=1;b<=25;++b)
			{
				GameObject tempobj=new GameObject();
				tempobj.name="Block";
				tempobj.transform.SetParent(mBlockRoot.transform,false);
				tempobj.layer=9;

				CopyBlock temp=tempobj.AddComponent<CopyBlock>();
				DATA_StationCopyInfo.GetIns.mCopyBlockList.Add(temp);
				temp.gameObject.SetActive(false);
			}
		}

		yield return new UnityEngine.WaitForEndOfFrame();
	}

	/// <summary>
	/// Returns the first block in mCopyBlockList whose GameObject is inactive, or makes one more
	/// block and adds it to the list. The returned block is inactive. The caller must activate it
	/// before the next call, or the same block comes back again.
	/// </summary>
	public CopyBlock GetBlock()
	{
		for(int a=0;a<DATA_StationCopyInfo.GetIns.mCopyBlockList.Count;++a)
		{
			if(!DATA_StationCopyInfo.GetIns.mCopyBlockList[a].gameObject.activeSelf)
			{
				return DATA_StationCopyInfo.GetIns.mCopyBlockList[a];
			}
		}

		GameObject tempobj=new GameObject();
		tempobj.name="Block";
		tempobj.transform.SetParent(mBlockRoot.transform,false);
		tempobj.layer=9;

		CopyBlock temp=tempobj.AddComponent<CopyBlock>();
		DATA_StationCopyInfo.GetIns.mCopyBlockList.Add(temp);
		temp.gameObject.SetActive(false);
		return temp;
	}

	public void CreateBlocks()
	{
		// Indexes element 0, so the block pool must not be empty. InitBlocks fills it
		// synchronously, so calling InitBlocks first is enough.
		DATA_StationCopyInfo.GetIns.mCopyBlockList[0].mAvailableObj.transform.parent.SetSiblingIndex(0);

		// Indices run from 1 to mMapSizeX and 1 to mMapSizeY, not from 0. Each block is activated
		// at once so the next GetBlock returns a different pooled block.
		for(int a=1;a<=DATA_StationCopyInfo.GetIns.mMapSizeX;++a)
		{
			for(int b=1;b<=DATA_StationCopyInfo.GetIns.mMapSizeY;++b)
			{
				CopyBlock temp=GetBlock();
				temp.gameObject.name="Block_"+a.ToString()+"_"+b.ToString();
				temp.mIndex=new Vector2(a,b);
				temp.mPos=DATA_StationCopyInfo.GetIns.GetPosByCellIndex(temp.mIndex,0f);
				// Availability comes from DATA_StationCopyInfo per cell. The second pass below
				// reads it to set each block's edge flags.
				temp.mIsAvailable=DATA_StationCopyInfo.GetIns.CheckBlockAvailable(temp.mIndex);
				temp.mIsHasBuild=false;
				temp.gameObject.SetActive(true);
				temp.HideUI();
				mIsBlockShow=false;
				// Blocks are registered by 1-based index. ClearBlocks empties this dictionary, and
				// running it between maps lets the same indices be added again.
				DATA_StationCopyInfo.GetIns.mCopyBlockDic.Add(temp.mIndex,temp);
			}
		}

		{
			// Second pass after every block exists. It tells each block whether its four
			// neighbours are available, then calls Check. A neighbour outside the grid counts as
			// unavailable. For example block (1,3) looks up (0,3), finds nothing and gets
			// SetLeft(false).
			for(int a=1;a<=DATA_StationCopyInfo.GetIns.mMapSizeX;++a)
			{
				for(int b=1;b<=DATA_StationCopyInfo.GetIns.mMapSizeY;++b)
				{
					Vector2 index=new Vector2(a,b);
					CopyBlock curtemp;
					DATA_StationCopyInfo.GetIns.mCopyBlockDic.TryGetValue(index,out curtemp);

					// Neighbour at a-1 sets the left flag, a+1 the right, b-1 the down and b+1 the
					// up flag.
					Vector2 checkpos=new Vector2(a-1,b);
					CopyBlock checktemp;
					if(DATA_StationCopyInfo.GetIns.mCopyBlockDic.TryGetValue(checkpos,out checktemp))
					{
						if(checktemp.mIsAvailable)
						{
							curtemp.SetLeft(true);
						}
						else
						{
							curtemp.SetLeft(false);
						}
					}
					else
					{
						curtemp.SetLeft(false);
					}

					checkpos=new Vector2(a+1,b);
					if(DATA_StationCopyInfo.GetIns.mCopyBlockDic.TryGetValue(checkpos,out checktemp))
					{
						if(checktemp.mIsAvailable)
						{
							curtemp.SetRight(true);
						}
						else
						{
							curtemp.SetRight(false);
						}
					}
					else
					{
						curtemp.SetRight(false);
					}

					checkpos=new Vector2(a,b-1);
					if(DATA_StationCopyInfo.GetIns.mCopyBlockDic.TryGetValue(checkpos,out checktemp))
					{
						if(checktemp.mIsAvailable)
						{
							curtemp.SetDown(true);
						}
						else
						{
							curtemp.SetDown(false);
						}
					}
					else
					{
						curtemp.SetDown(false);
					}

					checkpos=new Vector2(a,b+1);
					if(DATA_StationCopyInfo.GetIns.mCopyBlockDic.TryGetValue(checkpos,out checktemp))
					{
						if(checktemp.mIsAvailable)
						{
							curtemp.SetUp(true);
						}
						else
						{
							curtemp.SetUp(false);
						}
					}
					else
					{
						curtemp.SetUp(false);
					}

					// Check runs only after all four sides are set for this block.
					curtemp.Check();
				}
			}
		}
	}

	/// <summary>
	/// Walks the current map size and shows only blocks found in mCopyBlockDic, so it does nothing
	/// after ClearBlocks.
	/// </summary>
	public void ShowBlcoks()
	{
		for(int a=1;a<=DATA_StationCopyInfo.GetIns.mMapSizeX;++a)
		{
			for(int b=1;b<=DATA_StationCopyInfo.GetIns.mMapSizeY;++b)
			{
				Vector2 index=new Vector2(a,b);
				CopyBlock temp;
				if(DATA_StationCopyInfo.GetIns.mCopyBlockDic.TryGetValue(index,out temp))
				{
					temp.ShowUI();
				}
			}
		}
		mIsBlockShow=true;
	}

	/// <summary>
	/// Mirror of ShowBlcoks: hides each registered block's UI and clears mIsBlockShow.
	/// </summary>
	public void HideBlcoks()
	{
		for(int a=1;a<=DATA_StationCopyInfo.GetIns.mMapSizeX;++a)
		{
			for(int b=1;b<=DATA_StationCopyInfo.GetIns.mMapSizeY;++b)
			{
				Vector2 index=new Vector2(a,b);
				CopyBlock temp;
				if(DATA_StationCopyInfo.GetIns.mCopyBlockDic.TryGetValue(index,out temp))
				{
					temp.HideUI();
				}
			}
		}
		mIsBlockShow=false;
	}

	/// <summary>
	/// Empties the index dictionary, then hides, renames and deactivates each active pooled block.
	/// The blocks stay in mCopyBlockList for GetBlock to reuse.
	/// </summary>
	public void ClearBlocks()
	{
		DATA_StationCopyInfo.GetIns.mCopyBlockDic.Clear();
		for(int a=0;a<DATA_StationCopyInfo.GetIns.mCopyBlockList.Count;++a)
		{
			if(DATA_StationCopyInfo.GetIns.mCopyBlockList[a].gameObject.activeSelf)
			{
				DATA_StationCopyInfo.GetIns.mCopyBlockList[a].gameObject.name="Block";
				DATA_StationCopyInfo.GetIns.mCopyBlockList[a].HideUI();
				DATA_StationCopyInfo.GetIns.mCopyBlockList[a].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Turns every pending entry in mCopyBuildInfoList into a CopyBuildBase under mBuildRoot, then
	/// empties the pending list. With isnewBuild true it also plays the construction effect at
	/// mTempBuildObj's position, so the ghost from CreateTempBuild must still exist.
	/// </summary>
	public void CreateBuilds(bool isnewBuild=false)
	{
		for(int a=0;a<DATA_StationCopyInfo.GetIns.mCopyBuildInfoList.Count;++a)
		{
			GameObject buildobj=new GameObject();
			buildobj.name="CopyBuild";
			buildobj.transform.SetParent(mBuildRoot.transform,false);
			CopyBuildBase buildbase=buildobj.AddComponent<CopyBuildBase>();

			stStationBuildInfo tempinfo=new stStationBuildInfo();
			tempinfo=DATA_StationCopyInfo.GetIns.mCopyBuildInfoList[a];
			// Pending entries hold server-space indices. They are converted here, so every build
			// in mCopyBuildList holds a client index, and MakeInfoAfterBattle converts back.
			tempinfo.indexpos=DATA_StationCopyInfo.GetIns.ServerIndexToClient(tempinfo.indexpos);

			buildbase.mBuildInfo=tempinfo;
			buildbase.mIsNewBuild=isnewBuild;
			DATA_StationCopyInfo.GetIns.mCopyBuildList.Add(buildbase);

			if(isnewBuild)
			{
				buildbase.mBuilding01Eff=buildbase.StartOfConstructionEff(mTempBuildObj.transform.position);
				buildbase.CreatEff();
			}
		}
		DATA_StationCopyInfo.GetIns.mCopyBuildInfoList.Clear();
	}

	/// <summary>
	/// Resets all build state: both data lists, each build's own DestorySelf, then the children of
	/// both build roots. It also hides the bomb visuals and the lightning.
	/// </summary>
	public void ClearBuilds()
	{
		DATA_StationCopyInfo.GetIns.mCopyBuildInfoList.Clear();
		DATA_StationCopyInfo.GetIns.mCopyBattleRoleList.Clear();
		for(int a=0;a<DATA_StationCopyInfo.GetIns.mCopyBuildList.Count;++a)
		{
			DATA_StationCopyInfo.GetIns.mCopyBuildList[a].DestorySelf();
		}
		DATA_StationCopyInfo.GetIns.mCopyBuildList.Clear();

		PGameObjectExtend.DestroyChild(mBuildRoot);
		PGameObjectExtend.DestroyChild(mBuildObjRoot);
		mBoomRangeUI.SetActive(false);
		mBoomPar.SetActive(false);
		HideSDHit();
	}

	/// <summary>
	/// Enters PreBuild, which makes UpdateCallback move the ghost with the cursor. Any earlier
	/// ghost is destroyed first so only one exists.
	/// </summary>
	public void CreateTempBuild()
	{
		DATA_StationCopyInfo.GetIns.mCreateBuildState=ECreateBuildState.PreBuild;
		if(mTempBuildObj!=null)
		{
			GameObject.Destroy(mTempBuildObj);
			mTempBuildObj=null;
		}
		// The model name comes from the bag item currently chosen in the UI, so mCurChoseUI must
		// be set before this call.
		mTempBuildObj=PResMgr.GetObj(DATA_StationCopyInfo.GetIns.mCurChoseUI.mBagInfo.modelname);

		// The camp material is applied to the model's meshes. A camp other than white, blue or
		// green keeps the model's own material.
		if(DATA_PlayerInfo.GetIns.Attrib.camp==ECampType.CampWhite)
		{
			SceneCtrl.GetIns.ChangeMeshMat(mTempBuildObj,DATA_PlayerInfo.GetIns.mWhiteMat);
		}
		else if(DATA_PlayerInfo.GetIns.Attrib.camp==ECampType.CampBlue)
		{
			SceneCtrl.GetIns.ChangeMeshMat(mTempBuildObj,DATA_PlayerInfo.GetIns.mBlueMat);
		}
		else if(DATA_PlayerInfo.GetIns.Attrib.camp==ECampType.CampGreen)
		{
			SceneCtrl.GetIns.ChangeMeshMat(mTempBuildObj,DATA_PlayerInfo.GetIns.mGreenMat);
		}
	}

	/// <summary>
	/// Hides the ghost whatever the outcome. It then checks the chosen cell with CheckIsConflict
	/// and CheckBlockAvailable using the item's BuildArea. Both must return true before request 63
	/// goes out. Returns true once the request is sent, not when it is accepted.
	/// </summary>
	public bool ApplyCreateBuild()
	{
		PGameObjectExtend.GSetActive(mTempBuildObj,false);

		DATA_StationCopyInfo.GetIns.mTempBuildInfo.indexpos=DATA_StationCopyInfo.GetIns.mCurCreateIndex;
		// On failure mCreateBuildState is left unchanged and only a message shows. The fields of
		// mTempBuildInfo set below are not written.
		if(DATA_StationCopyInfo.GetIns.CheckIsConflict(DATA_StationCopyInfo.GetIns.mTempBuildInfo.indexpos,DATA_StationCopyInfo.GetIns.mCurChoseUI.mBagInfo.tbInfo.BuildArea) && DATA_StationCopyInfo.GetIns.CheckBlockAvailable(DATA_StationCopyInfo.GetIns.mTempBuildInfo.indexpos,DATA_StationCopyInfo.GetIns.mCurChoseUI.mBagInfo.tbInfo.BuildArea))
		{
			DATA_StationCopyInfo.GetIns.mCreateBuildState=ECreateBuildState.ApplyBuild;
			DATA_StationCopyInfo.GetIns.mTempBuildInfo.buildId=DATA_StationCopyInfo.GetIns.mCurChoseUI.mBagInfo.tbInfo.BuildId;
			DATA_StationCopyInfo.GetIns.mTempBuildInfo.level=DATA_StationCopyInfo.GetIns.mCurChoseUI.mBagInfo.tbInfo.Level;
			// hp is stored locally for OnApplyBuildSuc but is not part of the request body.
			DATA_StationCopyInfo.GetIns.mTempBuildInfo.hp=DATA_StationCopyInfo.GetIns.mCurChoseUI.mBagInfo.tbInfo.HPmax;
			
			Vector2 serverpos=DATA_StationCopyInfo.GetIns.ClientIndexToServer(DATA_StationCopyInfo.GetIns.mTempBuildInfo.indexpos);
			// Request body shape is fortressId, buildingInfo with buildId, level and pos as server
			// x and y, then itemId.
			JsonData tempjson=new JsonData();
			tempjson["x"]=serverpos.x;
			tempjson["y"]=serverpos.y;
			JsonData infojson=new JsonData();
			infojson["buildId"]=DATA_StationCopyInfo.GetIns.mTempBuildInfo.buildId;
			infojson["pos"]=tempjson;
			infojson["level"]=DATA_StationCopyInfo.GetIns.mTempBuildInfo.level;
			JsonData tbdata=new JsonData();
			tbdata["fortressId"]=(int)DATA_StationCopyInfo.GetIns.mChoseStationData.id;
			tbdata["buildingInfo"]=infojson;
			tbdata["itemId"]=DATA_StationCopyInfo.GetIns.mCurChoseUI.mBagInfo.tbInfo.ID;

			GameClient.GetIns.SendHttpReq(63,tbdata,null);

			return true;
		}
		else
		{
			UI_SysMsgTip.GetIns.ShowMessage(Singleton<StrDicManager>.Instance.GetItem(313).Str);
			return false;
		}
	}

	/// <summary>
	/// Scrolls the lightning texture by 0.2 in V each fixed step and wraps to zero at 10, which is
	/// roughly 50 fixed steps per cycle. Runs whether or not the lightning is visible.
	/// </summary>
	private void FixedUpdate()
	{
		if(mLightningMat!=null)
		{
			mLightningMat.mainTextureOffset+=new Vector2(0f,0.2f);
			if(mLightningMat.mainTextureOffset.y>=10f)
			{
				mLightningMat.mainTextureOffset=Vector2.zero;
			}
		}
	}

	/// <summary>
	/// Per-frame input. Nothing runs after leaving the copy or when Main reports it is not in a
	/// copy. PreBuild only moves the ghost. In any other state the bomb preview follows the cursor,
	/// and a left click released over the map either drops a bomb or picks a build.
	/// </summary>
	protected override void UpdateCallback()
	{
		if(DATA_StationCopyInfo.GetIns.mCurCopyState==EStationCopyState.Leave)
		{
			return;
		}

		if(!Main.Ins.mIsInStationCopy)
		{
			return;
		}

		if(DATA_StationCopyInfo.GetIns.mCreateBuildState==ECreateBuildState.PreBuild)
		{
			mTempHitPoint=new Vector3(Input.mousePosition.x,Input.mousePosition.y,0f);
			mTempRay=CameraCtrl.GetIns.mCamera3D.ScreenPointToRay(mTempHitPoint);
			// Takes every hit along the ray, not only the nearest, so the map collider is found
			// even when something lies in front of it.
			mTempRayHits=Physics.RaycastAll(mTempRay);
			for(int a=0;a<mTempRayHits.Length;++a)
			{
				if(mTempRayHits[a].collider.name=="StationCopyMap")
				{
					// Snaps the hit point to the grid for the item's BuildArea and lifts the ghost
					// 1.5 units above it.
					mTempBuildObj.transform.position
							=DATA_StationCopyInfo.GetIns.GetPosByMouse(mTempRayHits[a].point,DATA_StationCopyInfo.GetIns.mCurChoseUI.mBagInfo.tbInfo.BuildArea)+Vector3.up*1.5f;
				}
			}
		}
		else
		{
			if(DATA_StationCopyInfo.GetIns.mCurCopyState==EStationCopyState.Battle&&DATA_StationCopyInfo.GetIns.mIsPreUseBoom)
			{
				mTempHitPoint=new Vector3(Input.mousePosition.x,Input.mousePosition.y,0f);
				mTempRay=CameraCtrl.GetIns.mCamera3D.ScreenPointToRay(mTempHitPoint);
				mTempRayHits=Physics.RaycastAll(mTempRay);
				for(int a=0;a<mTempRayHits.Length;++a)
				{
					if(mTempRayHits[a].collider.name=="StationCopyMap")
					{
						// The preview is flattened to y = 0, while the blast below uses the raw
						// hit point.
						mBoomRangeUI.transform.position=new Vector3(mTempRayHits[a].point.x,0f,mTempRayHits[a].point.z);
					}
				}
			}

			// Press and release are both checked against the GUI. An action happens only when
			// neither the press nor the release is over a UI element.
			if(Input.GetMouseButtonDown(0))
			{
				if(PCanvasMgr.GetIns.CheckGuiRaycastObjects())
				{
					mCanCheckUp=false;
				}
				else
				{
					mCanCheckUp=true;
				}
			}

			if(Input.GetMouseButtonUp(0) && mCanCheckUp)
			{
				if(PCanvasMgr.GetIns.CheckGuiRaycastObjects())
				{
					return;
				}

				mTempHitPoint=new Vector3(Input.mousePosition.x,Input.mousePosition.y,0f);
				mTempRay=CameraCtrl.GetIns.mCamera3D.ScreenPointToRay(mTempHitPoint);
				//射线检测要塞地图
				mTempRayHits=Physics.RaycastAll(mTempRay);
				for(int a=0;a<mTempRayHits.Length;++a)
				{
					// Runs once per hit collider named StationCopyMap, so several such colliders
					// on the ray would each trigger a bomb.
					if(mTempRayHits[a].collider.name=="StationCopyMap")
					{
						if(DATA_StationCopyInfo.GetIns.mCurCopyState==EStationCopyState.Battle&&DATA_StationCopyInfo.GetIns.mIsPreUseBoom)
						{
							UI_MainStationCopy.GetIns.OnUseBoom();

							// Damage is the player's attack plus the bomb item's attack, applied
							// within the bomb's EffectArea around the hit point.
							BoomHurt(DATA_PlayerInfo.GetIns.mTBattleInfo.AttackValue+DATA_StationCopyInfo.GetIns.mUseBoomTbInfo.AttackValue,mTempRayHits[a].point,DATA_StationCopyInfo.GetIns.mUseBoomTbInfo.EffectArea);

							mBoomPar.SetActive(true);
							mBoomPar.transform.position=mTempRayHits[a].point;
							PGameObjectExtend.PlayParticle(mBoomPar);
							SoundCtrl.GetIns.PlayAudio("sound__yx_boom01",false,false);

							JsonData tempdata=new JsonData();
							// Reports the bomb use with the equipment in slot 4 of the player's
							// equipment bar.
							tempdata["equipmentId"]=DATA_PlayerInfo.GetIns.mTData.arEquipmentBar[4].equipmentId;
							tempdata["fortressId"]=(int)DATA_StationCopyInfo.GetIns.mChoseStationData.id;
							GameClient.GetIns.SendHttpReq(82,tempdata,null);
						}
					}
					else//射线检测建筑
					{
						// For a hit that is not the map, a second single raycast picks the nearest
						// collider on the same ray, whichever hit the loop is on. A nearest
						// collider without ColliderTrigger ends the whole update, so later hits
						// are skipped.
						if(Physics.Raycast(mTempRay,out mTempRayHit))
						{
							clktriger=mTempRayHit.transform.GetComponent<ColliderTrigger>();
							if(clktriger==null)
							{
								return;
							}
							clktriger.OnClickChose();
							SoundCtrl.GetIns.PlayAudio("sound__yx_button",false,false);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Success path of ApplyCreateBuild: queues mTempBuildInfo as pending, tells the chosen UI the
	/// drag succeeded, then builds it with the construction effect.
	/// </summary>
	public void OnApplyBuildSuc()
	{
		DATA_StationCopyInfo.GetIns.mCopyBuildInfoList.Add(DATA_StationCopyInfo.GetIns.mTempBuildInfo);
		DATA_StationCopyInfo.GetIns.mCurChoseUI.OnDragSuc();

		CreateBuilds(true);
	}

	public void OnApplyBuildFail()
	{
		DATA_StationCopyInfo.GetIns.mCurChoseUI.OnCancelDragOut();
	}

	/// <summary>
	/// Order matters. The fortress role enters first, battle flags reset, then SetCopyType runs
	/// before InitData. mIsInStationCopy is raised before the UI, map and player switch, and that
	/// flag enables UpdateCallback input.
	/// </summary>
	public void EnterStaionCopy()
	{
		DATA_StationCopyInfo.GetIns.mStartTime=Time.time;

		DATA_FortressInfo.GetIns.mCurEnterFortressRole.OnEnterCopy();
		DATA_StationCopyInfo.GetIns.mIsBattleWin=false;
		DATA_StationCopyInfo.GetIns.mIsInBattle=false;
		DATA_StationCopyInfo.GetIns.SetCopyType();
		DATA_StationCopyInfo.GetIns.InitData();

		Main.Ins.mIsInStationCopy=true;
		UI_MainUI.GetIns.OnEnterFortressCopy();
		MainMap.GetIns.OnInStationCopy(DATA_StationCopyInfo.GetIns.mCenterPos);
		MainRole.GetIns.OnEnterStationCopy();
		UI_MainStationCopy.GetIns.OpenUI();

		// mCenterPos drives the area ring here and the range ring in SetRangeParInCopy, so it must
		// be valid after InitData.
		mStationAreaPar.transform.position=DATA_StationCopyInfo.GetIns.mCenterPos;
		mStationAreaPar.SetActive(true);

		SetRangeParInCopy();
		PlayRangParEnter();
	}

	/// <summary>
	/// Serialises every live build for the server, converting each client index back to server
	/// space. The array type is set up front so the result is still an array when mCopyBuildList is
	/// empty.
	/// </summary>
	public JsonData MakeInfoAfterBattle()
	{
		JsonData infojson=new JsonData();
		infojson.SetJsonType(JsonType.Array);
		for(int a=0;a<DATA_StationCopyInfo.GetIns.mCopyBuildList.Count;++a)
		{
			Vector2 serverpos=DATA_StationCopyInfo.GetIns.ClientIndexToServer(DATA_StationCopyInfo.GetIns.mCopyBuildList[a].mBuildInfo.indexpos);
			JsonData tempjson=new JsonData();
			tempjson["x"]=serverpos.x;
			tempjson["y"]=serverpos.y;
			JsonData infochild=new JsonData();
			infochild["buildId"]=DATA_StationCopyInfo.GetIns.mCopyBuildList[a].mBuildInfo.buildId;
			infochild["pos"]=tempjson;
			infochild["level"]=DATA_StationCopyInfo.GetIns.mCopyBuildList[a].mBuildInfo.level;
			infochild["hp"]=DATA_StationCopyInfo.GetIns.mCopyBuildList[a].mBuildInfo.hp;
			infochild["playerId"]=DATA_StationCopyInfo.GetIns.mCopyBuildList[a].mBuildInfo.playerId;
			infochild["buildStatus"]=DATA_StationCopyInfo.GetIns.mCopyBuildList[a].mBuildInfo.buildStatus;
			infochild["timeStamp"]=DATA_StationCopyInfo.GetIns.mCopyBuildList[a].mBuildInfo.timeStamp;
			infojson.Add(infochild);
		}
		return infojson;
	}

	/// <summary>
	/// Updates the first build whose index equals info.indexpos. It compares directly with no
	/// conversion, unlike UpDateBuildsHp, which converts a server index first.
	/// </summary>
	public void UpDateBuildsInfo(stStationBuildInfo info)
	{
		for(int a=0;a<DATA_StationCopyInfo.GetIns.mCopyBuildList.Count;++a)
		{
			if(DATA_StationCopyInfo.GetIns.mCopyBuildList[a].mBuildInfo.indexpos==info.indexpos)
			{
				DATA_StationCopyInfo.GetIns.mCopyBuildList[a].UpdateData(info);
				break;
			}
		}
	}

	/// <summary>
	/// Matches pos directly against client indices, updates the first hit's level and hp, then
	/// plays its level-up effect.
	/// </summary>
	public void UpDateBuildsLevel(Vector2 pos,int level,int hp)
	{
		for(int a=0;a<DATA_StationCopyInfo.GetIns.mCopyBuildList.Count;++a)
		{
			if(DATA_StationCopyInfo.GetIns.mCopyBuildList[a].mBuildInfo.indexpos==pos)
			{
				DATA_StationCopyInfo.GetIns.mCopyBuildList[a].UpdateLevel(level,hp);
				DATA_StationCopyInfo.GetIns.mCopyBuildList[a].UpdateLvUpEffect();
				break;
			}
		}
	}

	/// <summary>
	/// pos arrives in server space and is converted on each comparison before matching against the
	/// stored client index.
	/// </summary>
	public void UpDateBuildsHp(Vector2 pos,int hp)
	{
		for(int a=0;a<DATA_StationCopyInfo.GetIns.mCopyBuildList.Count;++a)
		{
			if(DATA_StationCopyInfo.GetIns.mCopyBuildList[a].mBuildInfo.indexpos==DATA_StationCopyInfo.GetIns.ServerIndexToClient(pos))
			{
				DATA_StationCopyInfo.GetIns.mCopyBuildList[a].UpdateHP(hp);
				break;
			}
		}
	}

	/// <summary>
	/// Gives the role to every build's AI and to the entered fortress role's build AI.
	/// </summary>
	public void AddBuildsAITarget(BattleRoleBase role)
	{
		for(int a=0;a<DATA_StationCopyInfo.GetIns.mCopyBuildList.Count;++a)
		{
			DATA_StationCopyInfo.GetIns.mCopyBuildList[a].AddAITarget(role);
		}
		DATA_FortressInfo.GetIns.mCurEnterFortressRole.mBuildAI.AddAITarget(role);
	}

	/// <summary>
	/// Rolls critical once per blast, so every role hit shares the same critical value, which is 0
	/// without a critical. A role is hit when its 3D distance from centerpos is at most range. For
	/// example, with range 5 a role exactly 5 units away is hit.
	/// </summary>
	public void BoomHurt(int hurtval,Vector3 centerpos,float range)
	{
		int criticalval=0;
		if(CheckCritical())
		{
			criticalval=DATA_PlayerInfo.GetIns.mTBattleInfo.CriticalDamage+DATA_StationCopyInfo.GetIns.mUseBoomTbInfo.CriticalDamage;
		}

		for(int a=0;a<DATA_StationCopyInfo.GetIns.mCopyBattleRoleList.Count;++a)
		{
			if(range>=(DATA_StationCopyInfo.GetIns.mCopyBattleRoleList[a].transform.position-centerpos).magnitude)
			{
				DATA_StationCopyInfo.GetIns.mCopyBattleRoleList[a].GetHurt(hurtval,criticalval);
			}
		}
	}

	private bool CheckCritical()
	{
		// Random.Range with ints excludes the upper bound, giving 0 to 100. For a combined rate of
		// 30, rolls 0 to 30 succeed, which is 31 of 101 outcomes.
		int criticalrate=UnityEngine.Random.Range(0,101);
		if(criticalrate<=DATA_PlayerInfo.GetIns.mTBattleInfo.CriticalRate+DATA_StationCopyInfo.GetIns.mUseBoomTbInfo.CriticalRate)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Each hit loads a new instance one unit above the target, destroys it after 2.5 seconds and
	/// plays one of three random hit sounds.
	/// </summary>
	public void ShowNormalBuildHit(Vector3 pos)
	{
		GameObject tempobj=PResMgr.GetObj(mTempHitPar);
		tempobj.transform.position=pos+Vector3.up;
		tempobj.SetActive(true);
		tempobj.AddComponent<PActionDestroy>().SetDelay(2.5f);
		PlayHitAudio();
	}

	public void ShowCriticalBuildHit(Vector3 pos)
	{
		GameObject tempobj=PResMgr.GetObj(mTempCHitPar);
		tempobj.transform.position=pos+Vector3.up;
		tempobj.SetActive(true);
		tempobj.AddComponent<PActionDestroy>().SetDelay(2.5f);
		PlayHitAudio();
	}

	public void ShowJUJIHit(Vector3 pos)
	{
		GameObject tempobj=PResMgr.GetObj(mJUJIHitPar);
		tempobj.transform.position=pos;
		tempobj.SetActive(true);
		// Shorter 1 second lifetime. Unlike the other hit methods, it also starts the particles
		// explicitly.
		tempobj.AddComponent<PActionDestroy>().SetDelay(1f);
		PlayHitAudio();
		PGameObjectExtend.PlayParticle(tempobj);
	}

	public void ShowJQHit(Vector3 start,Vector3 end,float time)
	{
		GameObject bullet=PResMgr.GetObj(mJQBullet);
		// WeaponBulletRole gets its start, target and flight time before the object is activated.
		WeaponBulletRole bulletrole=bullet.AddComponent<WeaponBulletRole>();
		bulletrole.mShootStart=start;
		bulletrole.mShootTarget=end;
		bulletrole.mShootTime=time;
		bullet.SetActive(true);
		OnPlayJQAudio();
	}

	public void ShowSDHit(Vector3 start,Vector3 end)
	{
		SoundCtrl.GetIns.PlayAudio("sound__yx_jz_fy_002_star",false,false);
		mLightningPar.transform.position=start;
		// Stretches local Z to the start-end distance, then aims Z at end, so the bolt spans both
		// points. For start (0,0,0) and end (3,0,4), Z scale is 5. It deactivates after 0.5
		// seconds.
		mLightningPar.transform.localScale=new Vector3(1f,1f,(end-start).magnitude);
		mLightningPar.transform.LookAt(end);
		mLightningPar.SetActive(true);
		mLightningPar.AddComponent<PActionUnActive>().SetDelay(0.5f);
	}

	public void HideSDHit()
	{
		mLightningPar.SetActive(false);
	}

	private void PlayHitAudio()
	{
		// Random.Range(0,3) yields 0, 1 or 2, so each of the three clips is chosen with equal
		// odds.
		int randval=UnityEngine.Random.Range(0,3);
		if(randval==0)
		{
			SoundCtrl.GetIns.PlayAudio("sound__yx_map_w01_hit01",false,false);
		}
		else if(randval==1)
		{
			SoundCtrl.GetIns.PlayAudio("sound__yx_map_w01_hit02",false,false);
		}
		else
		{
			SoundCtrl.GetIns.PlayAudio("sound__yx_map_w01_hit03",false,false);
		}
	}

	private void OnPlayJQAudio()
	{
		// Yields 0 to 3, one per clip, so the final branch always matches.
		int randval=UnityEngine.Random.Range(0,4);
		if(randval==0)
		{
			SoundCtrl.GetIns.PlayAudio("sound__yx_jz_fy_003_s01",false,false);
		}
		else if(randval==1)
		{
			SoundCtrl.GetIns.PlayAudio("sound__yx_jz_fy_003_s02",false,false);
		}
		else if(randval==2)
		{
			SoundCtrl.GetIns.PlayAudio("sound__yx_jz_fy_003_s03",false,false);
		}
		else if(randval==3)
		{
			SoundCtrl.GetIns.PlayAudio("sound__yx_jz_fy_003_s04",false,false);
		}
	}

	private void PlaySHitAudio()
	{
		// Yields 0 or 1, choosing between two clips.
		int randval=UnityEngine.Random.Range(0,2);
		if(randval==0)
		{
			SoundCtrl.GetIns.PlayAudio("sound__tx_jz_jg_01",false,false);
		}
		else if(randval==1)
		{
			SoundCtrl.GetIns.PlayAudio("sound__tx_jz_jg_02",false,false);
		}
	}

	/// <summary>
	/// Each death effect is a fresh instance destroyed after 5 seconds, so several can overlap.
	/// </summary>
	public void PlayBuildDeathWhite(Vector3 pos)
	{
		GameObject par=PResMgr.GetObj(mBuildBoomWhitePar);
		par.AddComponent<PActionDestroy>().SetDelay(5f);
		par.transform.position=pos;
		par.SetActive(true);
	}

	public void PlayBuildDeathGree(Vector3 pos)
	{
		GameObject par=PResMgr.GetObj(mBuildBoomGreePar);
		par.AddComponent<PActionDestroy>().SetDelay(5f);
		par.transform.position=pos;
		par.SetActive(true);
	}

	public void PlayBuildDeathBlue(Vector3 pos)
	{
		GameObject par=PResMgr.GetObj(mBuildBoomBluePar);
		par.AddComponent<PActionDestroy>().SetDelay(5f);
		par.transform.position=pos;
		par.SetActive(true);
	}

	/// <summary>
	/// Centres the range ring on the map centre and pushes the line and point children out along
	/// local X by the table AttackRange, which sets the ring's radius.
	/// </summary>
	public void SetRangeParInCopy()
	{
		mStationRangePar.transform.position=DATA_StationCopyInfo.GetIns.mCenterPos;
		mStationRangeParLine.transform.localPosition=new Vector3(DATA_StationCopyInfo.GetIns.mChoseStationTbData.AttackRange,0f,0f);
		mStationRangeParPoint.transform.localPosition=new Vector3(DATA_StationCopyInfo.GetIns.mChoseStationTbData.AttackRange,0f,0f);
	}

	/// <summary>
	/// Same layout, but centred on the entered fortress role with a radius given by the caller.
	/// </summary>
	public void SetRangeParInCopy(float size)
	{
		mStationRangePar.transform.position=DATA_FortressInfo.GetIns.mCurEnterFortressRole.transform.position;
		mStationRangeParLine.transform.localPosition=new Vector3(size,0f,0f);
		mStationRangeParPoint.transform.localPosition=new Vector3(size,0f,0f);
	}

	/// <summary>
	/// Shows the ring without its line child. PlayRangParBattle later turns the line on.
	/// </summary>
	public void PlayRangParEnter()
	{
		mStationRangeParLine.SetActive(false);
		mStationRangePar.SetActive(true);
	}

	public void PlayRangParBattle()
	{
		mStationRangeParLine.SetActive(true);
	}

	/// <summary>
	/// Reuses the single destroy object, so a second call within 5 seconds moves the playing
	/// effect. PAddComponentOnce keeps one deactivation timer on it.
	/// </summary>
	public void PlayFortressDead(Vector3 pos)
	{
		mStationCopyDead.transform.position=pos;
		mStationCopyDead.SetActive(true);
		SoundCtrl.GetIns.PlayAudio("sound__yx_jizhan_boom_blue",false,false);
		PAddComponentOnce<PActionUnActive>(mStationCopyDead).SetDelay(5f);
	}

	public void PlayFortressCreatePar(Vector3 pos)
	{
		GameObject par=PResMgr.GetObj(mFortressCreatePar);
		par.AddComponent<PActionDestroy>().SetDelay(5f);
		par.transform.position=pos;
		par.SetActive(true);
	}

	public void PlayFortressCreateLinePar(Vector3 pos)
	{
		GameObject par=PResMgr.GetObj(mFortressCreateLinePar);
		par.AddComponent<PActionDestroy>().SetDelay(5f);
		par.transform.position=pos;
		par.SetActive(true);
	}

	public void PlayFortressDeadParBlue(Vector3 pos)
	{
		GameObject par=PResMgr.GetObj(mFortressDeadParBlue);
		par.AddComponent<PActionDestroy>().SetDelay(5f);
		par.transform.position=pos;
		par.SetActive(true);
	}

	public void PlayFortressDeadParGree(Vector3 pos)
	{
		GameObject par=PResMgr.GetObj(mFortressDeadParGree);
		par.AddComponent<PActionDestroy>().SetDelay(5f);
		par.transform.position=pos;
		par.SetActive(true);
	}

	public void PlayFortressDeadParWhite(Vector3 pos)
	{
		GameObject par=PResMgr.GetObj(mFortressDeadParWhite);
		par.AddComponent<PActionDestroy>().SetDelay(5f);
		par.transform.position=pos;
		par.SetActive(true);
	}

	public void PlayFortressUpParBlue(Vector3 pos)
	{
		GameObject par=PResMgr.GetObj(mFortressUpParBlue);
		// The tint is applied before activation, so the first frame already shows the camp colour.
		Global.ChangeParColor(par,Global.ViewCircleBlue);
		par.AddComponent<PActionDestroy>().SetDelay(5f);
		par.transform.position=pos;
		par.SetActive(true);
	}

	public void PlayFortressUpParGree(Vector3 pos)
	{
		GameObject par=PResMgr.GetObj(mFortressUpParGree);
		Global.ChangeParColor(par,Global.ViewCircleGreen);
		par.AddComponent<PActionDestroy>().SetDelay(5f);
		par.transform.position=pos;
		par.SetActive(true);
	}

	public void PlayFortressUpParWhite(Vector3 pos)
	{
		GameObject par=PResMgr.GetObj(mFortressUpParWhite);
		Global.ChangeParColor(par,Global.ViewCircleWhite);
		par.AddComponent<PActionDestroy>().SetDelay(5f);
		par.transform.position=pos;
		par.SetActive(true);
	}

	public void PlayBuildShowPar(Vector3 pos)
	{
		GameObject par=PResMgr.GetObj(mBuildShowPar);
		par.AddComponent<PActionDestroy>().SetDelay(2f);
		par.transform.position=pos;
		// Layer 11 is set on the whole instance, matching the fortress destroy effect.
		PSetLayerChildAll(par,11);
		par.SetActive(true);
	}

	public void PlayBuildHidePar(Vector3 pos)
	{
		GameObject par=PResMgr.GetObj(mBuildHidePar);
		par.AddComponent<PActionDestroy>().SetDelay(2f);
		par.transform.position=pos;
		PSetLayerChildAll(par,11);
		par.SetActive(true);
	}

	/// <summary>
	/// Blue camp gets the blue line start and any other camp gets the green one. No timed destroy
	/// is attached, so the returned object stays until the caller removes it.
	/// </summary>
	public GameObject CreateLineStartPar(Vector3 pos,ECampType type)
	{
		GameObject par=null;
		if(type==ECampType.CampBlue)
		{
			par=PResMgr.GetObj(mLineCreateBluePar);
		}
		else
		{
			par=PResMgr.GetObj(mLineCreateGreePar);
		}
		par.transform.position=pos;
		par.SetActive(true);
		return par;
	}

	/// <summary>
	/// Single reused object. A repeat call moves it and restarts the 5 second deactivation timer
	/// kept by PAddComponentOnce.
	/// </summary>
	public void PlayRehargeEff_B(Vector3 pos)
	{
		mCopyReChargePar_B.transform.position=pos;
		mCopyReChargePar_B.SetActive(true);
		PAddComponentOnce<PActionUnActive>(mCopyReChargePar_B).SetDelay(5f);
	}

	public void PlayRehargeEff_G(Vector3 pos)
	{
		mCopyReChangePar_G.transform.position=pos;
		mCopyReChangePar_G.SetActive(true);
		PAddComponentOnce<PActionUnActive>(mCopyReChangePar_G).SetDelay(5f);
	}

	/// <summary>
	/// Activates the object before setting start size and colour and calling Play, so the new
	/// values apply to freshly emitted particles.
	/// </summary>
	public void PlayFNormalLoopPar(float size,Color color,Vector3 pos)
	{
		mFortressNormalRangePar.SetActive(true);
		mFNormalRangeParSys.startSize=size;
		mFNormalRangeParSys.startColor=color;
		mFortressNormalRangePar.transform.position=pos;
		mFNormalRangeParSys.Play();
	}

	/// <summary>
	/// Stops emission, then deactivates the object, which also clears any particles still alive.
	/// </summary>
	public void StopFNormalLoopPar()
	{
		mFNormalRangeParSys.Stop();
		mFortressNormalRangePar.SetActive(false);
	}

	/// <summary>
	/// Hides only the fortress edge and fortress hit objects. Other reusable effects are not
	/// touched here.
	/// </summary>
	public void LeaveCopyClearPar()
	{
		mStationParRoot.SetActive(false);
		mStationHitPar.SetActive(false);
	}
}
