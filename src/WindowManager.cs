/*
 * Lazily created singleton that keeps a list of window-layer UI panels and the current,
 * controlling and base UI types.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 窗口管理类
/// 管理UI、状态转换
/// </summary>
public class WindowManager
{
    private static WindowManager Instance;

    public List<PUIBase> mWindowLayerUIList;

	public EUIType mCurOpenUI = EUIType.None;
    public EUIType mCtrlUI = EUIType.UI_Loding;

    public EUIType mBaseLayerUIType = EUIType.UI_Loding;

    private void Init()
    {
        mCurOpenUI = EUIType.None;

        mWindowLayerUIList = new List<PUIBase>();
    }

    /// <summary>
    /// 关闭WindowUI
    /// </summary>
    public void CloseAllWindowLayerUI()
    {
        // Null entries are skipped and only panels currently shown get CloseUI; the list itself is
        // left unchanged.
        for (int i = 0; i < mWindowLayerUIList.Count;i++)
        {
            if (mWindowLayerUIList[i] != null)
            {
                if(mWindowLayerUIList[i].IsShow)
                    mWindowLayerUIList[i].CloseUI();
            }
        }
    }

    public static WindowManager GetIns
    {
        get
        {
            // The first access creates the instance and runs Init, which resets mCurOpenUI and
            // creates the empty list.
            if (Instance == null)
            {
                Instance = new WindowManager();
                Instance.Init();
            }

            return Instance;
        }
    }


}
