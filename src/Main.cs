/*
 * Drives application startup as a singleton component. Awake settles the logging flags and the
 * initial game state. Start spawns the gyro rig and the real-world camera, starts location and SDK
 * services, and wires callbacks on the loading window and the resource updater. While the state is
 * GAME_UpDate, Update polls the bundle and data checks. The updater's done callback then leads
 * through the gyroscope check, a once-per-second location poll, first-run cleanup and a
 * photo-cache poll, ending in either a token login or title creation.
 */
using System.IO;
using UnityEngine;

public class Main : PMonoBase
{
	public static Main Ins;

	public EForwardState mForwardState;
	public EForwardState mForwardStateLast;
	public bool mIsReal;
	public bool mIsScan;
	public bool mIsInBattle;
	public bool mIsInStationCopy;
	public bool mIsConnectLine;
	public bool mIsUseJoystick = true;
	public bool mInputEnable = true;
	public int mPlayerTrajectoryStatus;
	public int mPlayerStatusTimeStamp;
	public bool mNeedTip;
	public GameObject BGMObj;
	public CameraRealCtrl mRealCameraCrl;

	/// <summary>
	/// Counts LoadLocation ticks without a location fix. The retry box opens when it equals
	/// mShowGPSFTipTime (6), and OnReStartGPS sets it back to zero so the box can show again after
	/// six more ticks.
	/// </summary>
	private int mRecordGPSFTime;
	private int mShowGPSFTipTime = 6;

	void Awake ()
	{
		Ins = this;

		// If a LOG preference exists, its value sets both log flags. Otherwise the current
		// Debuger.EnableLog is saved as LOG, as 1 or 0.
		if (PlayerPrefs.HasKey("LOG") == true)
		{
			if (PlayerPrefs.GetInt("LOG") == 1)
			{
				GGUIBugLog.isSHow = true;
				Debuger.EnableLog = true;
			}
			else
			{
				GGUIBugLog.isSHow = false;
				Debuger.EnableLog = false;
			}
		}
		else
		{
			if(Debuger.EnableLog == true)
			{
				PlayerPrefs.SetInt("LOG",1);
			}
			else
			{
				PlayerPrefs.SetInt("LOG",0);
			}
		}

		// Both flags are off after Awake whichever branch ran, so the branch's only lasting effect
		// is the LOG value it may write.
		Debuger.EnableLog = false;
		GGUIBugLog.isSHow = false;

		mIsUseJoystick = false;
		mForwardState = EForwardState.Forward;
		Global.GameState = EGameState.GAME_NONE;
		PApplication.Init();
	}

	// Use this for initialization
	void Start ()
	{
		LoadBGM();
		UI_EmptyForLoadingWnd.GetIns.OpenUI();
		// OnFirstEnd sets GAME_UpDate, which Update reacts to. OnRealEnter leads to login, and the
		// updater's OnDownloadDone continues startup at OnUpDateDone.
		UI_EmptyForLoadingWnd.GetIns.OnFirstEnd = StartCheckUp;
		UI_EmptyForLoadingWnd.GetIns.OnRealEnter = OnPhotoCacheDone;
		UpdateResManager.GetIns.OnDownloadDone = OnUpDateDone;

		var ZhuanQuan = Resources.Load("Prefab/GyroOfReal");
		var mGyroReal = Instantiate(ZhuanQuan) as GameObject;
		var mGyroRotation = PGetChild(mGyroReal, "GyroRotation", true);
		mGyroRotation.AddComponent<PRealGyro>();


		var mCamera = Resources.Load("Prefab/CameraReal");
		var mGaGameObject = Instantiate(mCamera) as GameObject;
		mRealCameraCrl = mGaGameObject.GetComponentInChildren<CameraRealCtrl>();

		// Tracking starts here so the SDK can already be gathering a fix before LoadLocation polls
		// mIsGetLocation.
		SDK_Location.GetIns.InitLBS();
		SDK_Location.GetIns.StartLBS();
		SDK_UniWebView.GetIns.InitWebView();
		SDK_Share.GetIns.InitShare();
	}

	void StartCheckUp()
	{
		Global.GameState = EGameState.GAME_UpDate;
	}

	void LoadBGM()
	{
		var mPrefab = Resources.Load("PreFab/BGMLogin");
		BGMObj = Instantiate(mPrefab) as GameObject;
	}

	void OnUpDateDone()
	{
		if(UI_GameDataUp.IsBuild && UI_GameDataUp.GetIns.IsShow)
		{
			UI_GameDataUp.GetIns.CloseUI();
		}

		UI_EmptyForLoadingWnd.GetIns.StartCheck();

		PGlobalSetting.GetIns.Init();
		PSystemSetting.GetIns.Init();
		GameClient.GetIns.ActiveComp();
		UI_SysMsgTip.GetIns.InitUI();

		CheckGyro();
	}

	/// <summary>
	/// Only iPhone and Android wait for a location fix; other platforms go straight to
	/// OnLocationDone. Without a gyroscope, mobile users get a two-button box: confirming takes the
	/// gyroscope path and cancelling quits.
	/// </summary>
	void CheckGyro()
	{
		if (SystemInfo.supportsGyroscope == true)
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			{
				InvokeRepeating(LoadLocation,0,1);
			}
			else
			{
				OnLocationDone();
			}
		}
		else
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			{
				UI_MessageBox.GetIns.mTipContent = EMSGBOX_CONTENT.DoubleBtn;
				UI_MessageBox.GetIns.SetContentStr(340);
				UI_MessageBox.GetIns.SetCancelStr("退出");
				UI_MessageBox.GetIns.SetTextFontSize(36);
				UI_MessageBox.GetIns.OpenUI();
				UI_MessageBox.GetIns.OnConfirmClk = ConfirmGyro;
				UI_MessageBox.GetIns.OnCancelClk = Quit;
			}
			else
			{
				OnLocationDone();
			}
		}
	}

	void ConfirmGyro()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			InvokeRepeating(LoadLocation,0,1);
		}
		else
		{
			OnLocationDone();
		}
	}

	void OnLocationDone()
	{
		DATA_PlayerInfo.GetIns.SetInitGPSPos();
		// With no saved login token this counts as a fresh start, so the database and photo
		// folders are deleted recursively and the ConList keys are cleared.
		if (!PlayerPrefs.HasKey("LoginUniqueToken"))
		{
			if (Directory.Exists(Global.DBPath))
			{
				var fInfo = new DirectoryInfo(Global.DBPath);
				fInfo.Delete(true);
			}

			if (Directory.Exists(Global.PhotoPath))
			{
				var fInfoP = new DirectoryInfo(Global.PhotoPath);
				fInfoP.Delete(true);
			}

			ClearConListCountPlayerPrefs();
		}

		PhotoCacheCtrl.GetIns.StartInitImage();
		InvokeRepeating(LoadPhotoCache,0,1);
	}

	void ClearConListCountPlayerPrefs()
	{
		// A count n under ConListCount owns keys ConListCount0 to ConListCount{n-1}. For example,
		// a count of 3 deletes ConListCount0, 1 and 2 and then the count itself, while a missing
		// count reads as 0.
		int tCount = PlayerPrefs.GetInt("ConListCount");

		for (int i = 0; i < tCount; i++)
		{
			PlayerPrefs.DeleteKey("ConListCount" + i); 
		}

		PlayerPrefs.DeleteKey("ConListCount"); 
	}

	void OnPhotoCacheDone()
	{
		LoginLoadCtrl.GetIns.ActiveComp();
		// A saved token becomes Global.AuthToken and the state becomes GAME_Login, which
		// UI_Login's per-frame update turns into a server login.
		if (PlayerPrefs.HasKey("LoginUniqueToken"))
		{
			Global.AuthToken = PlayerPrefs.GetString("LoginUniqueToken");
			Global.GameState = EGameState.GAME_Login;
		}
		else
		{
			UI_TitleCreat.GetIns.OpenUI();
			UI_TitleCreat.GetIns.StarttoShow(1);
		}
	}

	void LoadLocation()
	{
		mRecordGPSFTime += 1;

		GGUIBugLog.Log("GPS time:" + mRecordGPSFTime);

		if(SDK_Location.GetIns.mIsGetLocation == true)
		{
			CancelInvoke(LoadLocation);
			OnLocationDone();
		}
		else
		{
			// Because the test is equality, the box opens on the sixth failed tick only. Polling
			// continues while the box is open, and a fix still ends the loop.
			if(mRecordGPSFTime == mShowGPSFTipTime)
			{
				UI_MessageBox.GetIns.mTipContent = EMSGBOX_CONTENT.SingleBtn;
				UI_MessageBox.GetIns.SetContentStr(330);
				UI_MessageBox.GetIns.SetConfirmStr("重试");
				UI_MessageBox.GetIns.SetTextFontSize(35);
				UI_MessageBox.GetIns.OpenUI();
				UI_MessageBox.GetIns.OnConfirmClk = OnReStartGPS;
				GGUIBugLog.Log("login to Show GPS!");
			}
		}
	}

	void LoadPhotoCache()
	{
		if(PhotoCacheCtrl.GetIns.mIsInitDone == true)
		{
			CancelInvoke(LoadPhotoCache);

			UI_EmptyForLoadingWnd.GetIns.CheckEnd();
		}
	}

	void OnReStartGPS()
	{
		mRecordGPSFTime = 0;
	}

	void Update()
	{
		// Each path polls once per frame. A check is started while its checking flag reads false,
		// and later frames wait for its done flag before moving on.
		if(Global.GameState == EGameState.GAME_UpDate)
		{
			// With local resources only the data check runs. A needed data update opens its
			// window, but loading still moves to GAME_LoadRes in the same frame.
			if(PSysConfig.GetIns.mUseLocalRes == true)
			{
				if(PResUpdateMgr.GetIns.mIsCheckingData == false)
				{
					PResUpdateMgr.GetIns.StartCheckData();
				}
				else if(PResUpdateMgr.GetIns.mCheckDataUpDone == true)
				{
					if(PResUpdateMgr.GetIns.mNeedUpData == true)
					{
						if(UI_GameDataUp.IsBuild == false)
						{
							UI_GameDataUp.GetIns.OpenUI();
						}
					}
					Global.GameState = EGameState.GAME_LoadRes;
					UpdateResManager.GetIns.ProcessRes();
				}
			}
			else
			{
				if(PResUpdateMgr.GetIns.mIsCheckingBundle == false)
				{
					PResUpdateMgr.GetIns.StartCheckBundle();
				}
				else if(PResUpdateMgr.GetIns.mCheckBundleUpDone == true)
				{
					if(PResUpdateMgr.GetIns.mNeedUpBundle == true)
					{
						// Removing the token makes OnLocationDone wipe local data and makes
						// OnPhotoCacheDone open title creation instead of logging in.
						if(PResUpdateMgr.GetIns.mIsTopVersionUp == true &&
							PlayerPrefs.HasKey("LoginUniqueToken") == true)
						{
							PlayerPrefs.DeleteKey("LoginUniqueToken");
						}
						// The state stays GAME_UpDate here, so this branch is reached every frame;
						// the IsBuild check keeps the version window from opening twice.
						if(UI_GameVersonUp.IsBuild == false)
						{
							UI_GameVersonUp.GetIns.OpenUI();
						}
					}
					else
					{
						if(PResUpdateMgr.GetIns.mIsTopVersionUp == true &&
							PlayerPrefs.HasKey("LoginUniqueToken") == true)
						{
							PlayerPrefs.DeleteKey("LoginUniqueToken");
						}

						if(PResUpdateMgr.GetIns.mIsCheckingData == false)
						{
							PResUpdateMgr.GetIns.StartCheckData();
						}
						else if(PResUpdateMgr.GetIns.mCheckDataUpDone == true)
						{
							if(PResUpdateMgr.GetIns.mNeedUpData == true)
							{
								// The state stays GAME_UpDate, so this call repeats each frame
								// until something else changes the state.
								UI_EmptyForLoadingWnd.GetIns.ShowConfirmToUp();
							}
							else
							{
								Global.GameState = EGameState.GAME_LoadRes;
								UpdateResManager.GetIns.ProcessRes();
							}
						}
					}
				}
			}
		}

		// Runs every frame in every state whenever local resources are used, not only during the
		// update phase.
		if (PSysConfig.GetIns.mUseLocalRes == true)
		{
			UpdateResManager.GetIns.LoadLocalRes();
		}
	}

	public void CheckKey()
	{
		CheckEscape ();
	}


	void CheckEscape()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			Quit();
		}
	}

	protected override void OnDestroyCallbackLate()
	{
		PResMgr.Release ();
	}

	void OnDestroy()
	{

	}

	/// <summary>
	/// Static so it can serve directly as the message box cancel callback.
	/// </summary>
	public static void Quit()
	{
		Application.Quit();
	}
}
