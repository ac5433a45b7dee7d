/*
 * Times one tracked request at a time. It shows a wait indicator once the request passes the
 * minimum timeout, and a single-button error box once it passes the maximum. The check is cleared
 * by SelfClose with the matching id or by confirming the box.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 激活UI后 通过生命时间 优雅地释放
/// </summary>
public class UI_WaitNetConnet : PUISingleTon<UI_WaitNetConnet>
{
	private float starttime;
	private bool isstart=false;
	private bool ispreout=false;
	public bool isShowing=false;
	private int connectid;
	/// <summary>
	/// Request ids in this list never start the timer.
	/// </summary>
	private List<int> ignorelist;
	protected override void AwakeCallback()
	{
		mUIType = EUIType.UI_NETTHIP;
		SetNotDestroy();
		SetUseInput(false);
	    SetUILayer(EUIlayer.LAYER_MAX_LEVEL);
		mUIRoot = PResMgr.GetObj("uiwidget__xt_duanxuan");
		mUIRoot.transform.SetParent(this.transform, false);
		PGameObjectExtend.GSetActive(mUIRoot, false);
		ignorelist = new List<int>();
		ignorelist.Add(2);
		ignorelist.Add(87);
		ignorelist.Add(93);
    }

	/// <summary>
	/// While a check is showing, later ids are ignored, so only SelfClose with the first id clears
	/// it.
	/// </summary>
	public void StartCheck(int id)
	{      
		if(ignorelist.Contains(id))
		{
			return;
		}
		if (!isShowing)
		{
			connectid = id;
			PGameObjectExtend.GSetActive(mUIRoot, false);
            isstart = true;
			starttime = Time.time;
			isShowing = true;
		}
	}
	/// <summary>
	/// Both thresholds count from the same starttime. If the maximum is not above the minimum, both
	/// stages fire in the same step.
	/// </summary>
	void FixedUpdate()
	{
		if (isstart && Time.time - starttime > PGlobalSetting.GetIns.mShortLinkTimeOutMin)
		{
			PGameObjectExtend.GSetActive(mUIRoot, true);
			isstart = false;
			ispreout = true; 
		}
		if (ispreout && Time.time - starttime > PGlobalSetting.GetIns.mShortLinkTimeOutMax)
		{
			PGameObjectExtend.GSetActive(mUIRoot, true);
			ispreout = false;
			PUISingleTon<UI_MessageBox>.GetIns.mTipContent = EMSGBOX_CONTENT.SingleBtn;
			PUISingleTon<UI_MessageBox>.GetIns.SetContentStr(Global.DivideDescription(Singleton<Table.StrDicManager>.Instance.GetItem(100).Str));
			PUISingleTon<UI_MessageBox>.GetIns.SetTextFontSize(45);
			PUISingleTon<UI_MessageBox>.GetIns.OpenUI();
			PUISingleTon<UI_MessageBox>.GetIns.OnConfirmClk = ConfirmToClose;
			if(connectid == 124 || connectid == 125)
			{
				PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsCheckStation = false;
			}
		}
	}
	//自身关闭
	public void SelfClose(int id)
	{
		if (id == connectid)
		{
			PGameObjectExtend.GSetActive(mUIRoot, false);
			isstart = false;
			ispreout = false;
			isShowing = false;
		}
	}
	//请求失败 点击反应
	public void ConfirmToClose()
	{
        // A timeout on id 1 sets the game back to the login state when the box is confirmed.
        if (connectid == 1)
        {
            Global.GameState = EGameState.GAME_Login;
        }     
        connectid = 0;
		PGameObjectExtend.GSetActive(mUIRoot, false);
		isstart = false;
		ispreout = false;
		isShowing = false;

	}
}
