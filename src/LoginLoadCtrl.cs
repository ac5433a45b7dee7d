/*
 * Drives login and the staged loading of game systems from Global.GameState, making one pass of
 * checks per UpdateCallback. At GAME_Login, a stored login token triggers the web-service login.
 * When the state reaches GAME_Logined, loading runs nine steps in a fixed order. Each step starts
 * one system's init and waits for its done flag before the next step begins. The displayed
 * percentage, mLoadRate, trails the step-based target, and the load finishes only when all steps
 * are through and the display has caught up. ResetLogin and ReLogin return everything to
 * GAME_Login.
 */
using UnityEngine;
using System.Collections;

public class LoginLoadCtrl : PCompSingleTon<LoginLoadCtrl>
{
    //########## Loading
    private int mLoadStep;
    private int mTotalStep = 9;
    private bool mIsLoading;
    private bool mIsInitGame;

    public float mLoadRate;
    private float mTargetRate;

    //Camp计数
    public float mCampBlueMemberNum;
    public float mCampGreenMemberNum;
    public int mCampBlueAreaNum;
    public int mCampGreenAreaNum;

    public PAction OnLoadDone;
    public PAction OnLoginDone;
    public PAction OnLoginError;

    protected override void AwakeCallback()
    {
        SetAutoDestry(true);
    }

    protected override void UpdateCallback()
    {
        // Moving to GAME_Logining immediately keeps the login call from repeating on the following
        // frames.
        if (PlayerPrefs.HasKey("LoginUniqueToken") && Global.GameState == EGameState.GAME_Login)
        {
            PCompSingleTon<GameClient>.GetIns.UserLoginWS();
            Global.GameState = EGameState.GAME_Logining;
        }
        
        if (Global.GameState == EGameState.GAME_Logined)
        {
            mIsLoading = true;
            Global.GameState = EGameState.GAME_Loading;
            mLoadRate = 0;
            mTargetRate = 0;
        }

        if (Global.GameState == EGameState.GAME_Loading)
        {
            if (mIsLoading)
            {
                // The shown rate climbs 20 points per second (deltaTime / 0.05) and never passes
                // the target. Reaching 100 therefore takes at least five seconds, even if every
                // step finishes at once.
                mLoadRate += Time.deltaTime / 0.05f;
                if (mLoadRate >= mTargetRate)
                {
                    mLoadRate = mTargetRate;
                }
            }
            if (mLoadStep == 0)
            {
                if (!PCompSingleTon<StationCopyCtrl>.GetIns.mIsInitDone)
                    PCompSingleTon<StationCopyCtrl>.GetIns.StartInit();
                mLoadStep += 1;
                // The target after each step is step / 9 * 100, for example 33.3 after step 3.
                mTargetRate = (float)(mLoadStep) / (float)(mTotalStep) * 100;
            }

            // The step checks are separate ifs, so when a system is already initialised, several
            // steps can advance in one frame.
            if (mLoadStep == 1 && PCompSingleTon<StationCopyCtrl>.GetIns.mIsInitDone)
            {
                if (!PCompSingleTon<DATA_ChatContactInfo>.GetIns.mLocalLoadDone)
                    PCompSingleTon<DATA_ChatContactInfo>.GetIns.LoadConversationList();
                mLoadStep += 1;
                mTargetRate = (float)(mLoadStep) / (float)(mTotalStep) * 100;
            }

            if (mLoadStep == 2 && PCompSingleTon<DATA_ChatContactInfo>.GetIns.mLocalLoadDone)
            {
                if (!PCompSingleTon<MapCopyCtrl>.GetIns.mIsInitDone)
                    PCompSingleTon<MapCopyCtrl>.GetIns.StartInit();
                mLoadStep += 1;
                mTargetRate = (float)(mLoadStep) / (float)(mTotalStep) * 100;
            }

            if (mLoadStep == 3 && PCompSingleTon<MapCopyCtrl>.GetIns.mIsInitDone)
            {
                if (!PUISingleTon<UI_MainAR>.GetIns.mIsInitDone)
                    PUISingleTon<UI_MainAR>.GetIns.StartInit();
                mLoadStep += 1;
                mTargetRate = (float)(mLoadStep) / (float)(mTotalStep) * 100;
            }

                if (mLoadStep == 4 && PUISingleTon<UI_MainAR>.GetIns.mIsInitDone)
                {
                    if (!PUISingleTon<UI_MainUI>.GetIns.mIsInitDone)
                        PUISingleTon<UI_MainUI>.GetIns.StartInit();
                    mLoadStep += 1;
                    mTargetRate = (float)(mLoadStep) / (float)(mTotalStep) * 100;
                }

            // Steps 5 and 6 also require mIsInitGame to be false, so they do not start the window
            // UI or InitGame again once the game is initialised.
            if (mLoadStep == 5 && PUISingleTon<UI_MainUI>.GetIns.mIsInitDone && !mIsInitGame)
            {
                PCompSingleTon<WindowUIManager>.GetIns.StartInitWindowUI();//先行开启自己玩家UI
                mLoadStep += 1;
                mTargetRate = (float)(mLoadStep) / (float)(mTotalStep) * 100;
            }

            // InitGame runs as a coroutine, and step 7 waits for the flag it sets at the end.
            if (mLoadStep == 6 && PCompSingleTon<WindowUIManager>.GetIns.mIsInitDone && !mIsInitGame)
            {
                StartCoroutine(InitGame());
                mLoadStep += 1;
                mTargetRate = (float)(mLoadStep) / (float)(mTotalStep) * 100;
            }

            if (mLoadStep == 7 && mIsInitGame)
            {
                if (!PCompSingleTon<MainMap>.GetIns.mIsInitDone)
                    PCompSingleTon<MainMap>.GetIns.StartInit();
                mLoadStep += 1;
                mTargetRate = (float)(mLoadStep) / (float)(mTotalStep) * 100;
            }

            if (mLoadStep == 8 && PCompSingleTon<MainMap>.GetIns.mIsInitDone)
            {
                mLoadStep += 1;
                mTargetRate = (float)(mLoadStep) / (float)(mTotalStep) * 100;
            }

            // Finishing needs both all nine steps done and the displayed rate at the target;
            // setting mIsLoading to false then stops the rate from moving.
            if (mLoadStep == mTotalStep && mLoadRate >= mTargetRate)
            {
                OnLoadProgressDone();
                mIsLoading = false;
            }
        }
    }

    void OnLoadProgressDone()
    {
        if (OnLoadDone != null)
        {
            OnLoadDone();
        }

        // The callback runs before the component is disabled and the state becomes GAME_Gaming.
        DisableComp();
        Global.GameState = EGameState.GAME_Gaming;
    }

    IEnumerator InitGame()
    {
        PCompSingleTon<CameraCtrl>.GetIns.Camera3DInit();
        PCompSingleTon<MainRole>.GetIns.ActiveComp();
        PCompSingleTon<CameraCtrl>.GetIns.SetFollowObj(PCompSingleTon<MainRole>.GetIns.gameObject);
        PUISingleTon<UI_MainUI>.GetIns.OpenUI();
        // mIsInitGame becomes true only after the end of the frame in which the camera, main role
        // and main UI were set up, which delays step 7 until then.
        yield return new WaitForEndOfFrame();//等待一帧时间
        mIsInitGame = true;
    }

    public void LoginSuc()
    {
        if (OnLoginDone != null)
        {
            OnLoginDone();
        }
    }

    public void ResetLogin()
    {
        PUISingleTon<UI_MessageBox>.GetIns.mTipContent = EMSGBOX_CONTENT.SingleBtn;
        // Shows a single-button message box with entry 268 of the string table; confirming it
        // calls ReLogin.
        PUISingleTon<UI_MessageBox>.GetIns.SetContentStr(Singleton<Table.StrDicManager>.Instance.GetItem(268).Str);
        PUISingleTon<UI_MessageBox>.GetIns.OpenUI();
        PUISingleTon<UI_MessageBox>.GetIns.OnConfirmClk = ReLogin;
    }

    void ReLogin()
    {
        if (OnLoginError != null)
        {
            OnLoginError();
        }

        // Clearing every progress field and returning to GAME_Login restarts the load from step 0.
        // It also lets the auto-login check at the top of UpdateCallback fire again if the token
        // is still stored.
        mLoadStep = 0;
        mLoadRate = 0;
        mTargetRate = 0;
        mIsLoading = false;
        mIsInitGame = false;
        Global.GameState = EGameState.GAME_Login;
    }
}
