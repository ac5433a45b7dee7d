/*
 * Shows the terminal upgrade dialog: three material slots with owned and required counts, and the
 * stat changes the next terminal level brings. OpenSelf makes it visible and calls SetUI, which
 * fills everything from the current level's cost row and from the terminal table rows at the
 * current level and at level + 1. Confirm sends request 52 with an empty body and closes the
 * dialog; the back and cancel buttons only close it. Like the other terminal panels it hides by
 * scaling to zero, not by deactivating.
 */
using DG.Tweening;
using LitJson;
using Table;
using UnityEngine.UI;
using UnityEngine;

public class UI_TerminalUpPanel : PUIBase
{
    public bool mIsShow;

    Button mCloseBtn;
    Button mCannelBtn;
    Button mConfirmBtn;

    GameObject mItem1;
    GameObject mItem2;
    GameObject mItem3;

    Image mItemImage1;
    Image mItemImage2;
    Image mItemImage3;

    Text mItemName1;
    Text mItemName2;
    Text mItemName3;

    Text mItemNum1;
    Text mItemNum2;
    Text mItemNum3;

    Text mAttackValueUpTxt;
    Text mAttackSpeedUpTxt;
    Text mDefenceValueUpTxt;
    Text mMaxEnergyUpTxt;
    Text mViewRadiusUpTxt;
    Text mHealSpeedUpTxt;

    Image mAttackValueUpImg;
    Image mAttackSpeedUpImg;
    Image mDefenceValueUpImg;
    Image mMaxEnergyUpImg;
    Image mViewRadiusUpImg;
    Image mHealSpeedUpImg;



    /// <summary>
    /// Differences between the next and current level table values, filled by SetUI; they are
    /// public, so other code can read the last computed deltas.
    /// </summary>
    public int mAttackValueUp;
    public float mAttackSpeedUp;
    public int mDefenceValueUp;
    public int mMaxEnergyUp;
    public int mViewRadiusUp;
    public int mHealSpeedUp;

    /// <summary>
    /// Result of CheckCanLevelUp from the last SetUI call, which also drives the confirm button.
    /// </summary>
    bool mCanlevelUp;

    public void InitUIs()
    {
        mCloseBtn = PGetChild(gameObject, "ButtonBack").GetComponent<Button>();
        mCloseBtn.onClick.AddListener(CloseSelf);

        mCannelBtn = PGetChild(gameObject, "dq_botton").GetComponent<Button>();
        mCannelBtn.onClick.AddListener(CloseSelf);

        mConfirmBtn = PGetChild(gameObject, "Button_sj").GetComponent<Button>();
        mConfirmBtn.onClick.AddListener(OnConfirmBtnClk);

        mItem1 = PGetChild(gameObject, "gezi01");
        mItem2 = PGetChild(gameObject, "gezi02");
        mItem3 = PGetChild(gameObject, "gezi03");

        mItemImage1 = PGetChild(mItem1, "icon").GetComponent<Image>();
        mItemImage2 = PGetChild(mItem2, "icon").GetComponent<Image>();
        mItemImage3 = PGetChild(mItem3, "icon").GetComponent<Image>();
        // The icons are switched on once here; SetUI only swaps their sprites.
        mItemImage1.gameObject.SetActive(true);
        mItemImage2.gameObject.SetActive(true);
        mItemImage3.gameObject.SetActive(true);

        mItemName1 = PGetChild(mItem1, "Text").GetComponent<Text>();
        mItemName2 = PGetChild(mItem2, "Text").GetComponent<Text>();
        mItemName3 = PGetChild(mItem3, "Text").GetComponent<Text>();

        mItemNum1 = PGetChild(mItem1, "Text01").GetComponent<Text>();
        mItemNum2 = PGetChild(mItem2, "Text01").GetComponent<Text>();
        mItemNum3 = PGetChild(mItem3, "Text01").GetComponent<Text>();

        // Text01 to Text06 under "nr_Text01" map in order to attack, attack speed, defence, max
        // energy, view radius and heal speed.
        mAttackValueUpTxt = PGetChild(PGetChild(gameObject, "nr_Text01"), "Text01").GetComponent<Text>();
        mAttackSpeedUpTxt = PGetChild(PGetChild(gameObject, "nr_Text01"), "Text02").GetComponent<Text>();
        mDefenceValueUpTxt = PGetChild(PGetChild(gameObject, "nr_Text01"), "Text03").GetComponent<Text>();
        mMaxEnergyUpTxt = PGetChild(PGetChild(gameObject, "nr_Text01"), "Text04").GetComponent<Text>();
        mViewRadiusUpTxt = PGetChild(PGetChild(gameObject, "nr_Text01"), "Text05").GetComponent<Text>();
        mHealSpeedUpTxt = PGetChild(PGetChild(gameObject, "nr_Text01"), "Text06").GetComponent<Text>();

        // Each arrow image is a child of its own stat text.
        mAttackValueUpImg = PGetChild(mAttackValueUpTxt.gameObject, "Image").GetComponent<Image>();
        mAttackSpeedUpImg = PGetChild(mAttackSpeedUpTxt.gameObject, "Image").GetComponent<Image>();
        mDefenceValueUpImg = PGetChild(mDefenceValueUpTxt.gameObject, "Image").GetComponent<Image>();
        mMaxEnergyUpImg = PGetChild(mMaxEnergyUpTxt.gameObject, "Image").GetComponent<Image>();
        mViewRadiusUpImg = PGetChild(mViewRadiusUpTxt.gameObject, "Image").GetComponent<Image>();
        mHealSpeedUpImg = PGetChild(mHealSpeedUpTxt.gameObject, "Image").GetComponent<Image>();
    }

    public void OpenSelf()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        transform.localScale = Vector3.one;
        mIsShow = true;
        OnOpenSelf();
    }

    public void CloseSelf()
    {
        transform.localScale = Vector3.zero;
        mIsShow = false;
    }

    private void OnOpenSelf()
    {
        // This sets the button from the cached flag, but SetUI then overwrites it with a fresh
        // CheckCanLevelUp, so the fresh check decides.
        if (PCompSingleTon<DATA_TerminalInfo>.GetIns.mIsTerminalCanUp == true)
        {
            mConfirmBtn.interactable = true;
        }
        else
        {
            mConfirmBtn.interactable = false;
        }

        SetUI();
    }

    private void SetUI()
    {
        mCanlevelUp = PCompSingleTon<DATA_TerminalInfo>.GetIns.CheckCanLevelUp();
        mConfirmBtn.interactable = mCanlevelUp;

        // The three slots map to CostID0..2 and CostNo0..2 of the current level row, mCurTbData.
        mItemName1.text = Singleton<ItemManager>.Instance.GetItem(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.CostID0).Name;
        mItemName2.text = Singleton<ItemManager>.Instance.GetItem(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.CostID1).Name;
        mItemName3.text = Singleton<ItemManager>.Instance.GetItem(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.CostID2).Name;

        // The sprite is looked up by the item table's Icon name for the same cost id.
        mItemImage1.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(Singleton<ItemManager>.Instance.GetItem(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.CostID0).Icon);
        mItemImage2.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(Singleton<ItemManager>.Instance.GetItem(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.CostID1).Icon);
        mItemImage3.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(Singleton<ItemManager>.Instance.GetItem(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.CostID2).Icon);

        // Shown as "have/need", e.g. a mHaveNum0 of 3 and a CostNo0 of 5 shows "3/5"; the owned
        // counts come from DATA_TerminalInfo.
        mItemNum1.text = (PCompSingleTon<DATA_TerminalInfo>.GetIns.mHaveNum0).ToString() + "/" + (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.CostNo0).ToString();
        mItemNum2.text = (PCompSingleTon<DATA_TerminalInfo>.GetIns.mHaveNum1).ToString() + "/" + (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.CostNo1).ToString();
        mItemNum3.text = (PCompSingleTon<DATA_TerminalInfo>.GetIns.mHaveNum2).ToString() + "/" + (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.CostNo2).ToString();

        // Each delta is the type 1 terminal row at level + 1 minus the row at level, e.g. an
        // attack of 120 at level 4 and 150 at level 5 gives 30 and the "sprite__bb_fh_shang"
        // sprite.
        mAttackValueUp = Singleton<TerminalManager>.Instance.GetItem(1, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level + 1).AttackValue - Singleton<TerminalManager>.Instance.GetItem(1, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level).AttackValue;
        // A positive delta gets "sprite__bb_fh_shang" and zero gets "sprite__bb_fh_deng"; a
        // negative delta sets no sprite, so the image keeps whatever it showed before.
        if (mAttackValueUp > 0)
        {
            mAttackValueUpImg.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite("sprite__bb_fh_shang");
        }
        else if (mAttackValueUp == 0)
        {
            mAttackValueUpImg.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite("sprite__bb_fh_deng");
        }

        // Attack speed is the only float delta, and it is printed later with the default ToString
        // rather than the "f1" format the info panel uses.
        mAttackSpeedUp = Singleton<TerminalManager>.Instance.GetItem(1, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level + 1).AttackSpeed - Singleton<TerminalManager>.Instance.GetItem(1, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level).AttackSpeed;
        if (mAttackSpeedUp > 0)
        {
            mAttackSpeedUpImg.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite("sprite__bb_fh_shang");
        }
        else if (mAttackSpeedUp == 0)
        {
            mAttackSpeedUpImg.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite("sprite__bb_fh_deng");
        }

        mDefenceValueUp = Singleton<TerminalManager>.Instance.GetItem(1, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level + 1).DefenceValue - Singleton<TerminalManager>.Instance.GetItem(1, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level).DefenceValue;
        if (mDefenceValueUp > 0)
        {
            mDefenceValueUpImg.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite("sprite__bb_fh_shang");
        }
        else if (mDefenceValueUp == 0)
        {
            mDefenceValueUpImg.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite("sprite__bb_fh_deng");
        }

        mMaxEnergyUp =Singleton<TerminalManager>.Instance.GetItem(1, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level + 1).MaxEnergy - Singleton<TerminalManager>.Instance.GetItem(1, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level).MaxEnergy;
        if (mMaxEnergyUp > 0)
        {
            mMaxEnergyUpImg.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite("sprite__bb_fh_shang");
        }
        else if (mMaxEnergyUp == 0)
        {
            mMaxEnergyUpImg.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite("sprite__bb_fh_deng");
        }

        mViewRadiusUp = Singleton<TerminalManager>.Instance.GetItem(1, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level + 1).ViewRadius - Singleton<TerminalManager>.Instance.GetItem(1, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level).ViewRadius;
        if (mViewRadiusUp > 0)
        {
            mViewRadiusUpImg.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite("sprite__bb_fh_shang");
        }
        else if (mViewRadiusUp == 0)
        {
            mViewRadiusUpImg.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite("sprite__bb_fh_deng");
        }

        mHealSpeedUp =Singleton<TerminalManager>.Instance.GetItem(1, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level + 1).HealSpeed - Singleton<TerminalManager>.Instance.GetItem(1, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level).HealSpeed;
        if (mHealSpeedUp > 0)
        {
            mHealSpeedUpImg.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite("sprite__bb_fh_shang");
        }
        else if (mHealSpeedUp == 0)
        {
            mHealSpeedUpImg.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite("sprite__bb_fh_deng");
        }


        // The texts are written after all deltas are computed and carry no sign, so an unchanged
        // stat shows "0".
        mAttackValueUpTxt.text = mAttackValueUp.ToString();
        mAttackSpeedUpTxt.text = mAttackSpeedUp.ToString();
        mDefenceValueUpTxt.text = mDefenceValueUp.ToString();
        mMaxEnergyUpTxt.text = mMaxEnergyUp.ToString();
        mViewRadiusUpTxt.text = mViewRadiusUp.ToString();
        mHealSpeedUpTxt.text = mHealSpeedUp.ToString();

    }

    /// <summary>
    /// 立即强化按钮
    /// </summary>
    private void OnConfirmBtnClk()
    {
        // This uses the same request id 52, empty body and null callback as the direct level-up,
        // and the dialog closes at once without waiting for a reply.
        JsonData tData = new JsonData();
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(52, tData, null);
        CloseSelf();
    }
}
