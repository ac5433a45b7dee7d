/*
 * Shows the title screen and runs the staged load after login as a per-frame state machine.
 * UpdateCallback turns GAME_Login into a server login call, then turns GAME_Logined into
 * GAME_Loading. It then advances mLoadStep from 0 to 8: each step waits for the previous system's
 * init flag, starts the next system and grows two loading bars. The last step plays the title
 * animation and schedules EnterScene, which switches to GAME_Gaming and closes this UI.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class UI_Login : PUISingleTon<UI_Login>
{

	private GameObject mSignIn;
	private Animator mAnimator;
	private RectTransform mLoadingPressUp;
	private RectTransform mLoadingPressDown;
	/// <summary>
	/// These are the total heights the bars gain over a full load. Each of eight growth calls adds
	/// an eighth: 82.5 for the upper bar and 52.5 for the lower.
	/// </summary>
	private float mDeltaLengthUp = 660;
	private float mDeltaLengthDown = 420;
	private Text mVersionTxt;

	private bool mIsLoading;
	private float mPressTime;
	private float mLoadingTime;
	private int mLoadStep;
	/// <summary>
	/// Growth happens once on GAME_Logined and once in each of steps 0 to 6, which makes eight
	/// increments in all.
	/// </summary>
	private int mTotalStep = 8;
	
	private bool mIsInitGame;

	protected override void AwakeCallback ()
	{
		SetDestroyImmediate(true);
		SetUILayer(EUIlayer.tipLayer);

		mUIRoot = GetAsset ("uipanel__title");
		mUIRoot.transform.SetParent (transform, false);

		FindObj();
	}

	void FindObj()
	{
		mLoadingPressUp = PGetChild(gameObject, "loading_guang01", true).GetComponent<RectTransform>();
		mLoadingPressDown = PGetChild(gameObject, "loading_guang02", true).GetComponent<RectTransform>();
		mAnimator = mUIRoot.GetComponent<Animator>();
		mVersionTxt = PGetChild(mUIRoot,"banbenhao",true).GetComponent<Text>();
	}

	protected override void OnOpenUI ()
	{
		transform.SetAsFirstSibling();
		mAnimator.Play ("title_loading");
		mLoadingPressDown.gameObject.GSetActive(false);
		mLoadingPressUp.gameObject.GSetActive(false);

		SoundCtrl.GetIns.PlayAudio("sound__title_bgm",true,true);

		mVersionTxt.text = "V" + PResUpdateMgr.GetIns.mCurVersion;
	}

	protected override void UpdateCallback ()
	{
		// Moving straight to GAME_Logining makes the login call fire only once per GAME_Login.
		if (PlayerPrefs.HasKey("LoginUniqueToken") && Global.GameState == EGameState.GAME_Login)
		{
			GameClient.GetIns.UserLoginWS();
			Global.GameState = EGameState.GAME_Logining;
		}

		if (Global.GameState == EGameState.GAME_Logined)
		{
			mIsLoading = true;
			Global.GameState = EGameState.GAME_Loading;
			mLoadingPressDown.gameObject.GSetActive(true);
			mLoadingPressUp.gameObject.GSetActive(true);
			mLoadingPressDown.sizeDelta += Vector2.up * mDeltaLengthDown / mTotalStep;
			mLoadingPressUp.sizeDelta += Vector2.up * mDeltaLengthUp / mTotalStep;
		}
		// The step blocks are separate ifs, so several can pass in one frame. For example, steps 0
		// and 1 both run if StationCopyCtrl was already initialised.
		if (Global.GameState == EGameState.GAME_Loading)
		{
			if(mLoadStep == 0)
			{
				if (!StationCopyCtrl.GetIns.mIsInitDone)
					StationCopyCtrl.GetIns.StartInit();
				mLoadStep += 1;
				mLoadingPressDown.sizeDelta += Vector2.up * mDeltaLengthDown / mTotalStep;
				mLoadingPressUp.sizeDelta += Vector2.up * mDeltaLengthUp / mTotalStep;
			}
			if(mLoadStep == 1 && StationCopyCtrl.GetIns.mIsInitDone)
			{
				if (!DATA_ChatContactInfo.GetIns.mLocalLoadDone)
					DATA_ChatContactInfo.GetIns.LoadConversationList ();
				mLoadStep += 1;
				mLoadingPressDown.sizeDelta += Vector2.up * mDeltaLengthDown / mTotalStep;
				mLoadingPressUp.sizeDelta += Vector2.up * mDeltaLengthUp / mTotalStep;
			}
			if(mLoadStep == 2 && DATA_ChatContactInfo.GetIns.mLocalLoadDone)
			{
				if (!UI_MainAR.GetIns.mIsInitDone)
					UI_MainAR.GetIns.StartInit();
				mLoadStep += 1;
				mLoadingPressDown.sizeDelta += Vector2.up * mDeltaLengthDown / mTotalStep;
				mLoadingPressUp.sizeDelta += Vector2.up * mDeltaLengthUp / mTotalStep;
			}
			if (mLoadStep == 3 && UI_MainAR.GetIns.mIsInitDone)
			{
				if (!UI_MainUI.GetIns.mIsInitDone)
					UI_MainUI.GetIns.StartInit();
				mLoadStep += 1;
				mLoadingPressDown.sizeDelta += Vector2.up * mDeltaLengthDown / mTotalStep;
				mLoadingPressUp.sizeDelta += Vector2.up * mDeltaLengthUp / mTotalStep;
			}
			if (mLoadStep == 4 && UI_MainUI.GetIns.mIsInitDone && !mIsInitGame)
			{
				WindowUIManager.GetIns.StartInitWindowUI();
				mLoadStep += 1;
				mLoadingPressDown.sizeDelta += Vector2.up * mDeltaLengthDown / mTotalStep;
				mLoadingPressUp.sizeDelta += Vector2.up * mDeltaLengthUp / mTotalStep;
				
			}
			
			if (mLoadStep == 5 && WindowUIManager.GetIns.mIsInitDone && !mIsInitGame)
			{
				// InitGame sets mIsInitGame at the end of this frame, so step 6 passes on a later
				// frame at the earliest.
				StartCoroutine(InitGame());
				mLoadStep += 1;
				mLoadingPressDown.sizeDelta += Vector2.up * mDeltaLengthDown / mTotalStep;
				mLoadingPressUp.sizeDelta += Vector2.up * mDeltaLengthUp / mTotalStep;
				
			}
			
			if (mLoadStep == 6 && mIsInitGame)
			{
				if (!MainMap.GetIns.mIsInitDone)
					MainMap.GetIns.StartInit();
				mLoadStep += 1;
				mLoadingPressDown.sizeDelta += Vector2.up * mDeltaLengthDown / mTotalStep;
				mLoadingPressUp.sizeDelta += Vector2.up * mDeltaLengthUp / mTotalStep;
				
			}
			
			if (mLoadStep == 7 && MainMap.GetIns.mIsInitDone)
			{
				mAnimator.Play ("Title01");
				Invoke(EnterScene, 3);
				SoundCtrl.GetIns.PlayAudio("sound__yx_dl_jinru02",false,false);
				mLoadingPressDown.gameObject.GSetActive(false);
				mLoadingPressUp.gameObject.GSetActive(false);
				
				SoundCtrl.GetIns.StopSoundByName("sound__title_bgm");
				mLoadStep += 1;
			}
			// mLoadStep reaches 8 only after step 7, which adds no bar growth.
			if (mLoadStep == mTotalStep)
			{
				mIsLoading = false;
			}
		}
	}

	public void ResetLogin()
	{
		UI_MessageBox.GetIns.mTipContent = EMSGBOX_CONTENT.SingleBtn;
		UI_MessageBox.GetIns.SetContentStr(Singleton<Table.StrDicManager>.Instance.GetItem(268).Str);
		UI_MessageBox.GetIns.OpenUI();
		UI_MessageBox.GetIns.OnConfirmClk = ReLogin;
	}

	void ReLogin()
	{
		// Rewinding to step 0 and GAME_Login makes the next UpdateCallback log in again if the
		// token is still saved.
		mLoadStep = 0;
		mIsLoading = false;
		mIsInitGame = false;
		Global.GameState = EGameState.GAME_Login;
	}
	
	IEnumerator InitGame()
	{
		CameraCtrl.GetIns.Camera3DInit();
		MainRole.GetIns.ActiveComp();
		CameraCtrl.GetIns.SetFollowObj(MainRole.GetIns.gameObject);
		UI_MainUI.GetIns.OpenUI();

		yield return new WaitForEndOfFrame();
		mIsInitGame = true;
	}
	
	void EnterScene()
	{
		// If the state changed during the three-second wait, for example through ReLogin, the
		// scene is not entered and this UI stays open.
		if (Global.GameState == EGameState.GAME_Loading)
		{
			Global.GameState = EGameState.GAME_Gaming;
			UI_Login.GetIns.CloseUI();
		}
	}
	
	protected override void OnCloseUI()
	{
		// Closing this UI, as EnterScene does, triggers the first map copy creation.
		MapCopyCtrl.GetIns.FirstCreat();
	}
}
