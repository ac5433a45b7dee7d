/*
 * Shows the player's record statistics as five multi-line text blocks in a top-layer window.
 * AwakeCallback loads the prefab and FindObj caches the text fields and back button, so
 * RefreshData only works after Awake has run. RefreshData reads recordInfo from the
 * DATA_PlayerInfo singleton at call time and rebuilds every string, so it must be called again
 * whenever that data changes. Opening the window adds it to WindowManager's window list, and
 * destroying it removes it again.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_AchievementWindow : PUISingleTon<UI_AchievementWindow>
{
    //成就
    Text mHealthyListTxt;
    Text mExplorerListTxt;
    Text mBuildingListTxt;
    Text mAttackListTxt;
    Text mDefenceListTxt;

    bool misReady;


    Button mBackBtn;

    float mTempFloat;

    protected override void AwakeCallback()
    {
        mUIType = EUIType.Window;
        SetNotDestroy();
        SetUILayer(EUIlayer.Top);

        // Parenting with worldPositionStays false keeps the prefab's local layout under this
        // window.
        mUIRoot = PResMgr.GetObj("uipanel__js_zhanji");
        mUIRoot.transform.SetParent(transform,false);

        // Must follow the SetParent call, because every lookup in FindObj searches under
        // gameObject, which only holds the prefab once it is parented.
        FindObj();
    }

    /// <summary>
    /// Each value text is the sz_Text child of its title_Text01 to title_Text05 heading, so the
    /// prefab must keep that nesting or GetComponent is called on a missing child.
    /// </summary>
    void FindObj()
    {
        //成就列表
        //引导类
        mHealthyListTxt = PGetChild(PGetChild(gameObject, "title_Text01", true), "sz_Text", true).GetComponent<Text>();

        //领地类
        mExplorerListTxt= PGetChild(PGetChild(gameObject, "title_Text02", true), "sz_Text", true).GetComponent<Text>();

        //建设类
        mBuildingListTxt = PGetChild(PGetChild(gameObject, "title_Text03", true), "sz_Text", true).GetComponent<Text>();

        //进攻类
        mAttackListTxt = PGetChild(PGetChild(gameObject, "title_Text04", true), "sz_Text", true).GetComponent<Text>();

        //防守类
        mDefenceListTxt = PGetChild(PGetChild(gameObject, "title_Text05", true), "sz_Text", true).GetComponent<Text>();

        mBackBtn = PGetChild(gameObject, "ButtonBack", true).GetComponent<Button>();

        mBackBtn.onClick.AddListener(OnBackBtnClk);

        misReady = true;
    }

    protected override void OnOpenUI()
    {
        // The Contains check keeps repeated opens from adding this window to the list more than
        // once.
        if (!WindowManager.GetIns.mWindowLayerUIList.Contains(this))
        {
            WindowManager.GetIns.mWindowLayerUIList.Add(this);
        }
    }

    protected override void OnDestroyCallback()
    {
        // Undoes the registration made in OnOpenUI when the window object is destroyed.
        if (WindowManager.GetIns.mWindowLayerUIList.Contains(this))
        {
            WindowManager.GetIns.mWindowLayerUIList.Remove(this);
        }
    }

    //更新UI信息
    public void RefreshData()
    {
        UpdateUI();
    }

    /// <summary>
    /// Builds one string per text block, joining values with newlines so each line lines up with a
    /// label row in the prefab.
    /// </summary>
    void UpdateUI()
    {
        string picStr = string.Empty;

        // The int cast drops the fraction before scaling, e.g. 1500.7 becomes 1500, then 1.5, then
        // "1.50".
        mTempFloat = (int)(PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.recordInfo.pathTotalLength);

        mTempFloat = mTempFloat * 0.001f;

        picStr = mTempFloat.ToString("f2");

        string picStr1 = string.Empty;
        picStr1 += PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.recordInfo.visitFortressTotal.ToString();

        string picStr2 = string.Empty;
        picStr2 += PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.recordInfo.controlFortressNum.ToString();
        // picStr2 lines in order: controlled fortresses, controlled area, created fortresses,
        // links and areas, longest link, largest controlled area.
        picStr2 += "\n";

        mTempFloat = (int)(PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.recordInfo.controlAreaSize);

        // Area values use a smaller factor and three decimals, e.g. 2500000 becomes 2.5 and is
        // shown as "2.500".
        mTempFloat = mTempFloat * 0.000001f;

        picStr2 += mTempFloat.ToString("f3");
        picStr2 += "\n";
        picStr2 += PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.recordInfo.createFortressNum.ToString();
        picStr2 += "\n";
        picStr2 += PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.recordInfo.createLinkNum.ToString();
        picStr2 += "\n";
        picStr2 += PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.recordInfo.createAreaNum.ToString();
        picStr2 += "\n";

        mTempFloat = (int)(PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.recordInfo.maxLinkLength);

        mTempFloat = mTempFloat * 0.001f;

        picStr2 += mTempFloat.ToString("f2");

        picStr2 += "\n";

        mTempFloat = (int)(PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.recordInfo.maxControlAreaSize);

        mTempFloat = mTempFloat * 0.000001f;

        picStr2 += mTempFloat.ToString("f3");

        string picStr3 = string.Empty;
        picStr3 += PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.recordInfo.destructionFortressNum.ToString();
        picStr3 += "\n";
        picStr3 += PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.recordInfo.destructionEnemyLinkNum.ToString();
        picStr3 += "\n";
        picStr3 += PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.recordInfo.destructionEnemyAreaNum.ToString();
        picStr3 += "\n";

        string picStr4 = string.Empty;

        // Divided by 60 and truncated to a whole number, e.g. 150 gives 2.
        mTempFloat = (int)(PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.recordInfo.controlFortressMaxTime / 60);

        picStr4 += ((int)mTempFloat).ToString();
        picStr4 += "\n";

        mTempFloat = (int)(PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.recordInfo.controlLinkMaxTime / 60);

        picStr4 += ((int)mTempFloat).ToString();
        picStr4 += "\n";

        mTempFloat = (int)(PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.recordInfo.controlAreaMaxTime / 60);

        picStr4 += ((int)mTempFloat).ToString();


        // The strings map in order to the five headings title_Text01 to title_Text05.
        mHealthyListTxt.text = picStr;
        mExplorerListTxt.text = picStr1;
        mBuildingListTxt.text = picStr2;
        mAttackListTxt.text = picStr3;
        mDefenceListTxt.text = picStr4;
    }

    void OnBackBtnClk()
    {
        // Plays the button sound before CloseUI, so the sound is started even though the window
        // closes.
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);
        CloseUI();
    }
}
