/*
 * Builds and drives the terminal equipment window, which hosts six sub-panels. StartInitUI runs a
 * coroutine that loads the root prefab and level-up particle, attaches a panel component to each
 * named child, initialises every panel, waits one frame, then flags completion and hides the
 * window. The first OnOpenUI after initialisation resets the window to the terminal panel; later
 * openings restore the sub-panel recorded in the shared DATA_TerminalInfo singleton. mHasOpen is
 * the state that separates these two paths, and DoLvlUp shows the particle effect, which EndLvlUp
 * hides after a delay.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// 终端装备界面
/// </summary>

public class UI_TerminalWindow : PUISingleTon<UI_TerminalWindow>
{
    //终端装备界面
    public UI_TerminalPanel mTerminalPanel;

    //员战背包界面
    public UI_PackBagPanel mPackBagPanel;

    //合成界面
    public UI_SynthesizePanel mSynthesizePanel;

    //合成物列表
    public UI_SynthesizeList mSynthesizeList;

    /// <summary>
    /// 装备替换界面
    /// </summary>

    public UI_EquipChosePanel mEquipChosePanel;

    /// <summary>
    /// 升级详情界面
    /// </summary>

    public UI_TerminalUpPanel mTerminalUpPanel;

    //升级特效
    public GameObject mLevelUpEff;

    //是否初始化完毕
    public bool mIsInitDone = false;

    //是否被打开过
    public bool mHasOpen = false;

    protected override void AwakeCallback()
    {
        // Normal type, a persistent object and layer one are set in Awake, before any panel
        // exists.
        mUIType = EUIType.Normal;

        //设置不可删除物体
        SetNotDestroy();

        //设置UI层级
        SetUILayer(EUIlayer.Layer_One);
    }

    /// <summary>
    /// 开始初始化UIs
    /// </summary>

    public void StartInitUI()
    {
        StartCoroutine(InitUIs());
    }

    /// <summary>
    /// 初始化UIs
    /// </summary>

    IEnumerator InitUIs()
    {
        // The root must be parented under this object before FindObj runs, because FindObj
        // searches the children of gameObject; passing false keeps the prefab's local layout.
        mUIRoot = PResMgr.GetObj("uipanel__new_zd");
        mUIRoot.transform.SetParent(transform, false);

        FindObj();

        mLevelUpEff = PResMgr.GetObj("particle__tx_level");
        mLevelUpEff.transform.SetParent(transform,false);
        // The effect stays hidden until DoLvlUp activates it.
        mLevelUpEff.SetActive(false);

        // Each panel can only be initialised after FindObj has assigned its field; calling these
        // earlier would dereference null.
        mTerminalPanel.InitUIs();

        mPackBagPanel.InitUIs();

        mSynthesizePanel.InitUIs();

        mSynthesizeList.InitUIs();

        mEquipChosePanel.InitUIs();

        mTerminalUpPanel.InitUIs();

        // Resetting here makes the first OnOpenUI after initialisation take the full reset branch.
        mHasOpen = false;

        // Waiting one frame lets the panels' setup settle before the window reports itself ready
        // and hides.
        yield return new WaitForEndOfFrame();

        mIsInitDone = true;
        PSetActive(gameObject,false);
    }

    /// <summary>
    /// 查找物体
    /// </summary>

    void FindObj()
    {
        //中间的界面
        mTerminalPanel = PGetChild(gameObject, "zd", true).AddComponent<UI_TerminalPanel>();

        //背包界面
        mPackBagPanel = PGetChild(gameObject, "beibao", true).AddComponent<UI_PackBagPanel>();

        //合成界面
        mSynthesizePanel = PGetChild(gameObject, "hecheng", true).AddComponent<UI_SynthesizePanel>();

        //合成列表界面
        mSynthesizeList = PGetChild(gameObject, "hecheng_liebiao", true).AddComponent<UI_SynthesizeList>();

        //装备列表替换界面
        mEquipChosePanel = PGetChild(gameObject, "zd_tanchulan", true).AddComponent<UI_EquipChosePanel>();

        //升级界面
        mTerminalUpPanel = PGetChild(gameObject, "sj_tanchulan", true).AddComponent<UI_TerminalUpPanel>();
    }

    /// <summary>
    /// 打开UI执行
    /// </summary>

    protected override void OnOpenUI()
    {
        // On the first opening, the stored panel type is overwritten with Terminal, so whatever
        // was recorded before is ignored.
        if(!mHasOpen)
        {
            PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurTerminalPanel = ETerminalWindowType.Terminal;

            // The unlock flag is set before OpenSelf so the equip view can act on it while
            // opening.
            mTerminalPanel.mEquipPanel.mTEquip.mFirstSetUnlock = true;
            mTerminalPanel.OpenSelf();

            mPackBagPanel.CloseSelf(false);
            mSynthesizePanel.CloseSelf(false);
            mSynthesizeList.CloseSelf(false);
            mEquipChosePanel.CloseSelf();

            mTerminalUpPanel.CloseSelf();

            // Later openings skip this reset and use the recorded panel type instead.
            mHasOpen = true;
        }
        else
        {
            // 强行打开背包界面，仅限背包
            if(PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurTerminalPanel == ETerminalWindowType.PackBag)
            {
                mPackBagPanel.OpenSelf();
                mTerminalPanel.CloseSelf(true);
            }

            //角标检测仅限主界面
            if(PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurTerminalPanel == ETerminalWindowType.Terminal)
            {
                mTerminalPanel.CheckUpEnable();
            }

            // In the synthesize case the list is shown, while the preview panel and the equip view
            // are both closed.
            if(PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurTerminalPanel == ETerminalWindowType.Synthesize)
            {
                //强制打开合成列表 关闭预览
                PUISingleTon<UI_TerminalWindow>.GetIns.mSynthesizeList.OpenSelf();
                PUISingleTon<UI_TerminalWindow>.GetIns.mSynthesizePanel.CloseSelf(true);
                PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mTEquip.CloseSelf();
            }
        }
    }

    /// <summary>
    /// 收到终端信息设置UI
    /// </summary>

    public void OnGetTerminalInfo()
    {
        // Only the Terminal case reacts; any other recorded panel ignores the incoming info.
        switch (PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurTerminalPanel)
        {
            case ETerminalWindowType.Terminal:
                mTerminalPanel.OpenSelf();
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 更新界面
    /// </summary>

    public void UpdateUI()
    {
        mTerminalPanel.mTerminalInfoPanel.UpdateInfo();
    }

    /// <summary>
    /// 关闭UI执行
    /// </summary>

    protected override void OnCloseUI()
    {
        // Only the upgrade detail popup is closed; the other panels keep their state for the next
        // opening.
        mTerminalUpPanel.CloseSelf();
    }

    /// <summary>
    /// 界面升级了
    /// </summary>

    public void DoLvlUp()
    {
        mLevelUpEff.SetActive(true);
        mLevelUpEff.PlayParticle();

        // The effect stays visible for this delay of 2, then EndLvlUp hides it again.
        Invoke(EndLvlUp, 2);
    }

    /// <summary>
    /// 结束升级
    /// </summary>

    private void EndLvlUp()
    {
        mLevelUpEff.GSetActive(false);
    }
}
