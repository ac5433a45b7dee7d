/*
 * Shows the battle victory panel. After a one-time setup, it reads the battle result from the
 * DATA_ARCopyinfo singleton, fills in the time, hit and reward texts and the drop icons, then
 * animates a grade bar whose growth unlocks up to four grade cards (C, B, A, S). Each opening runs
 * a timed chain: InitUI resets everything, StartShow runs 0.5 s later, UpdateUI fills the data and
 * calls BeginShow 2 s later, and BeginShow starts the bar that UpdateCallback grows each frame.
 * Each unlocked card flips on click through a PActionTurnBack component and reveals its reward
 * halfway through the turn. mGradeCount is shared along the chain: it is first the grade level
 * that sets bar speed, then a countdown of unflipped cards that enables the confirm button at
 * zero, with a 60 s timer as the other route.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

//战斗胜利面板
public class UI_BattleWin : PUISingleTon<UI_BattleWin>
{
    Button mInfoBtn; //详细信息按钮
    GameObject mInfoPanel; //详细信息面板
    Button mInfoCloseBtn; //详细信息关闭按钮
    Text mInfoDetailText; //详细信息文本

    /// <summary>
    /// Full bar width in UI units. Each grade fills one quarter of it, so the C, B, A and S cards
    /// unlock at 151.25, 302.5, 453.75 and 605.
    /// </summary>
    float mProcessMaxW = 605;

    /// <summary>
    /// Five drop slot icons. Indices 0 to 4 come from children gezi01 to gezi05, and slot i shows
    /// itemArr[i].
    /// </summary>
    List<Image> mRewardListObj;

    Button mRewardIcon01Btn;
    Button mRewardIcon02Btn;
    Button mRewardIcon03Btn;
    Button mRewardIcon04Btn;
    Button mRewardIcon05Btn;

    //评级
    Button mBtnC;
    Button mBtnB;
    Button mBtnA;
    Button mBtnS;
    /// <summary>
    /// Large grade image, whose sprite UpdateUI picks from the battle grade.
    /// </summary>
    Image mGradeImage;

    Image mBtnCIcon;
    Image mBtnBIcon;
    Image mBtnAIcon;
    Image mBtnSIcon;

    Button mRewardIconCBtn;
    Button mRewardIconBBtn;
    Button mRewardIconABtn;
    Button mRewardIconSBtn;

    /// <summary>
    /// Flip components added in FindObj. Their mStart and mEnd flags decide whether a card's flip
    /// may begin, and InitUI clears mEnd on each opening.
    /// </summary>
    PActionTurnBack mBtnCBack;
    PActionTurnBack mBtnBBack;
    PActionTurnBack mBtnABack;
    PActionTurnBack mBtnSBack;

    Text mGradeScoreTxt;
    Text mExpAddTxt;
    Text mMoneyAddTxt;

    RectTransform mProcessRect;
    /// <summary>
    /// Working size of the bar. y stays at the authored height mProcessH while x grows from 0, and
    /// the whole vector is written back to sizeDelta.
    /// </summary>
    Vector2 mProcessV2;
    float mProcessH;
    /// <summary>
    /// Width at which the bar stops growing, set from the grade in UpdateUI.
    /// </summary>
    float mProcessTarget;

    /// <summary>
    /// True while the bar is growing. BeginShow sets it and UpdateCallback clears it at the target.
    /// </summary>
    bool mIsShowLevel = false;
    bool mIsShowEnd = false;

    /// <summary>
    /// Shared counter. UpdateUI sets it to the grade level (C=1 up to S=4), UpdateCallback divides
    /// by it for bar speed, and each card's flip end decrements it until zero enables confirm.
    /// </summary>
    int mGradeCount = 0;

    //评级增加时的特效播放
    GameObject mGradeNumShowPar; //评级增加
    /// <summary>
    /// Effect that follows the growing end of the bar while it fills.
    /// </summary>
    GameObject mCompressShowPar; //压条粒子
    GameObject mGradeItemShowParS; //Icon粒子
    GameObject mGradeItemShowParA; //Icon粒子
    GameObject mGradeItemShowParB; //Icon粒子
    GameObject mGradeItemShowParC; //Icon粒子
    GameObject mGradeItemTipParS; //Icon提示粒子
    GameObject mGradeItemTipParA; //Icon提示粒子
    GameObject mGradeItemTipParB; //Icon提示粒子
    GameObject mGradeItemTipParC; //Icon提示粒子

    //结算
    GameObject mResultPar; //胜利特效
    Button mConfirmBtn; //确定按钮

    /// <summary>
    /// Becomes true only after InitAwakes has loaded, wired and hidden everything; opening the
    /// panel earlier would touch references that are still unset.
    /// </summary>
    public bool mIsInitDone;

    /// <summary>
    /// Puts the panel on the message layer, applies SetNotDestroy, and clears the init flag until
    /// StartInit completes.
    /// </summary>
    protected override void AwakeCallback()
    {
        SetUILayer(EUIlayer.eUILayerMessage);
        SetNotDestroy();
        mIsInitDone = false;
    }

    public void StartInit()
    {
        // Setup runs as a coroutine so it can wait one frame before reporting done.
        StartCoroutine(InitAwakes());
    }
    IEnumerator InitAwakes()
    {
        // The panel content is loaded under this object but kept hidden; StartShow reveals it
        // later.
        mUIRoot = PResMgr.GetObj("uipanel__js_sl");
        mUIRoot.transform.SetParent(this.transform, false);
        mUIRoot.SetActive(false);


        mRewardListObj = new List<Image>();

        // Every effect is parented here and stays inactive until its step of the show.
        mResultPar = PResMgr.GetObj("particle__tx_js_sl");
        mResultPar.transform.SetParent(this.transform, false);
        mResultPar.SetActive(false);
        mGradeNumShowPar = PResMgr.GetObj("particle__tx_js_glow");
        mGradeNumShowPar.transform.SetParent(this.transform, false);
        mGradeNumShowPar.SetActive(false);
        mCompressShowPar = PResMgr.GetObj("particle__tx_js_pjlizi");
        mCompressShowPar.transform.SetParent(this.transform, false);
        mCompressShowPar.SetActive(false);

        mGradeItemShowParS = PResMgr.GetObj("particle__tx_js_pjglow");
        mGradeItemShowParS.transform.SetParent(this.transform, false);
        mGradeItemShowParS.SetActive(false);
        // The A, B and C copies are cloned from the S effect so each of the four cards has its own
        // instance, which FindObj later moves onto its card.
        mGradeItemShowParA = UnityEngine.GameObject.Instantiate(mGradeItemShowParS) as GameObject;
        mGradeItemShowParA.transform.SetParent(this.transform, false);
        mGradeItemShowParA.SetActive(false);
        mGradeItemShowParB = UnityEngine.GameObject.Instantiate(mGradeItemShowParS) as GameObject;
        mGradeItemShowParB.transform.SetParent(this.transform, false);
        mGradeItemShowParB.SetActive(false);
        mGradeItemShowParC = UnityEngine.GameObject.Instantiate(mGradeItemShowParS) as GameObject;
        mGradeItemShowParC.transform.SetParent(this.transform, false);
        mGradeItemShowParC.SetActive(false);

        mGradeItemTipParS = PResMgr.GetObj("particle__tx_js_ts");
        mGradeItemTipParS.transform.SetParent(this.transform, false);
        mGradeItemTipParS.SetActive(false);
        mGradeItemTipParA = UnityEngine.GameObject.Instantiate(mGradeItemTipParS) as GameObject;
        mGradeItemTipParA.transform.SetParent(this.transform, false);
        mGradeItemTipParA.SetActive(false);
        mGradeItemTipParB = UnityEngine.GameObject.Instantiate(mGradeItemTipParS) as GameObject;
        mGradeItemTipParB.transform.SetParent(this.transform, false);
        mGradeItemTipParB.SetActive(false);
        mGradeItemTipParC = UnityEngine.GameObject.Instantiate(mGradeItemTipParS) as GameObject;
        mGradeItemTipParC.transform.SetParent(this.transform, false);
        mGradeItemTipParC.SetActive(false);

        // FindObj must come after the effects exist, since it moves them to the card positions,
        // and after mRewardListObj is created, since it fills that list.
        FindObj();
        // The done flag is raised only after one frame has passed; then the whole object is hidden
        // until the panel is opened.
        yield return new WaitForEndOfFrame();
        mIsInitDone = true;

        PSetActive(this.gameObject, false);
    }

    /// <summary>
    /// Finds children by name, caches them and adds every click listener. Each call adds the
    /// listeners again, and it is called only from InitAwakes.
    /// </summary>
    void FindObj()
    {
        //确定
        mConfirmBtn = PGetChild(this.gameObject, "queren_botton").GetComponent<Button>();
        // The confirm button closes the panel, but it stays non-interactable until EnableConfirm
        // runs.
        mConfirmBtn.onClick.AddListener(OnCloseSelf);

        //评价
        mGradeImage = PGetChild(this.gameObject, "pingji").GetComponent<Image>();
        mGradeScoreTxt = PGetChild(this.gameObject, "nr_Text").GetComponent<Text>();
        mExpAddTxt = PGetChild(this.gameObject, "nr_Text01").GetComponent<Text>();
        mMoneyAddTxt = PGetChild(this.gameObject, "nr_Text02").GetComponent<Text>();
        mInfoBtn = PGetChild(this.gameObject, "Button_xinxi").GetComponent<Button>();
        mInfoBtn.onClick.AddListener(ShowInfoDetailPanel);
        mInfoPanel = PGetChild(this.gameObject, "zd_xinxi");
        mInfoCloseBtn = PGetChild(mInfoPanel, "close_Button").GetComponent<Button>();
        mInfoCloseBtn.onClick.AddListener(HideInfoDetailPanel);
        mInfoDetailText = PGetChild(mInfoPanel, "nr_Text02").GetComponent<Text>();

        //评级
        mBtnC = PGetChild(this.gameObject, "gezi06").GetComponent<Button>();
        // Grade cards gezi06 to gezi09 are C, B, A and S in that order. The unlock and tip effects
        // are moved to each card's world position.
        mBtnCIcon = PGetChild(mBtnC.gameObject, "icon").GetComponent<Image>();
        mGradeItemTipParC.transform.position = mBtnC.transform.position;
        mGradeItemShowParC.transform.position = mBtnC.transform.position;
        mBtnB = PGetChild(this.gameObject, "gezi07").GetComponent<Button>();
        mBtnBIcon = PGetChild(mBtnB.gameObject, "icon").GetComponent<Image>();
        mGradeItemTipParB.transform.position = mBtnB.transform.position;
        mGradeItemShowParB.transform.position = mBtnB.transform.position;
        mBtnA = PGetChild(this.gameObject, "gezi08").GetComponent<Button>();
        mBtnAIcon = PGetChild(mBtnA.gameObject, "icon").GetComponent<Image>();
        mGradeItemTipParA.transform.position = mBtnA.transform.position;
        mGradeItemShowParA.transform.position = mBtnA.transform.position;
        mBtnS = PGetChild(this.gameObject, "gezi09").GetComponent<Button>();
        mBtnSIcon = PGetChild(mBtnS.gameObject, "icon").GetComponent<Image>();
        mGradeItemTipParS.transform.position = mBtnS.transform.position;
        mGradeItemShowParS.transform.position = mBtnS.transform.position;

        mProcessRect = PGetChild(this.gameObject, "tiao").GetComponent<RectTransform>();
        // Keeps the bar's authored height so InitUI can reset only the width.
        mProcessH = mProcessRect.sizeDelta.y;

        // Flip callbacks: OnHalfAction swaps in the reward sprite mid-turn, and OnEndAction
        // finishes the card and counts it off.
        mBtnCBack = mBtnC.gameObject.AddComponent<PActionTurnBack>();
        mBtnCBack.OnHalfAction = OnBtnCHalf;
        mBtnCBack.OnEndAction = OnBtnCEnd;
        mBtnC.onClick.AddListener(OnBtnCClk);

        mBtnABack = mBtnA.gameObject.AddComponent<PActionTurnBack>();
        mBtnABack.OnHalfAction = OnBtnAHalf;
        mBtnABack.OnEndAction = OnBtnAEnd;
        mBtnA.onClick.AddListener(OnBtnAClk);

        mBtnBBack = mBtnB.gameObject.AddComponent<PActionTurnBack>();
        mBtnBBack.OnHalfAction = OnBtnBHalf;
        mBtnBBack.OnEndAction = OnBtnBEnd;
        mBtnB.onClick.AddListener(OnBtnBClk);

        mBtnSBack = mBtnS.gameObject.AddComponent<PActionTurnBack>();
        mBtnSBack.OnHalfAction = OnBtnSHalf;
        mBtnSBack.OnEndAction = OnBtnSEnd;
        mBtnS.onClick.AddListener(OnBtnSClk);

        // The card icons stay active but are scaled to zero, so they are invisible yet keep their
        // Button; a finished flip scales them to one.
        mBtnCIcon.gameObject.SetActive(true);
        mBtnBIcon.gameObject.SetActive(true);
        mBtnAIcon.gameObject.SetActive(true);
        mBtnSIcon.gameObject.SetActive(true);

        mBtnCIcon.transform.localScale = Vector3.zero;
        mBtnBIcon.transform.localScale = Vector3.zero;
        mBtnAIcon.transform.localScale = Vector3.zero;
        mBtnSIcon.transform.localScale = Vector3.zero;

        //奖励Icon
        for (int i = 1; i < 6; i++)
        {
            // i runs from 1 to 5, building the names gezi01 to gezi05, which become list indices 0
            // to 4.
            Image mIcon = PGetChild(PGetChild(this.gameObject, "gezi0" + i), "icon").GetComponent<Image>();
            mRewardListObj.Add(mIcon);
        }

        mRewardIcon01Btn = mRewardListObj[0].gameObject.GetComponent<Button>();
        mRewardIcon01Btn.onClick.AddListener(OnRewardIcon01BtnClk);
        mRewardIcon02Btn = mRewardListObj[1].gameObject.GetComponent<Button>();
        mRewardIcon02Btn.onClick.AddListener(OnRewardIcon02BtnClk);
        mRewardIcon03Btn = mRewardListObj[2].gameObject.GetComponent<Button>();
        mRewardIcon03Btn.onClick.AddListener(OnRewardIcon03BtnClk);
        mRewardIcon04Btn = mRewardListObj[3].gameObject.GetComponent<Button>();
        mRewardIcon04Btn.onClick.AddListener(OnRewardIcon04BtnClk);
        mRewardIcon05Btn = mRewardListObj[4].gameObject.GetComponent<Button>();
        mRewardIcon05Btn.onClick.AddListener(OnRewardIcon05BtnClk);

        // The card icons are buttons too; once revealed, they open the item detail for that
        // grade's reward.
        mRewardIconCBtn = mBtnCIcon.gameObject.GetComponent<Button>();
        mRewardIconCBtn.onClick.AddListener(OnRewardIconCBtnClk);
        mRewardIconBBtn = mBtnBIcon.gameObject.GetComponent<Button>();
        mRewardIconBBtn.onClick.AddListener(OnRewardIconBBtnClk);
        mRewardIconABtn = mBtnAIcon.gameObject.GetComponent<Button>();
        mRewardIconABtn.onClick.AddListener(OnRewardIconABtnClk);
        mRewardIconSBtn = mBtnSIcon.gameObject.GetComponent<Button>();
        mRewardIconSBtn.onClick.AddListener(OnRewardIconSBtnClk);

        // The detail panel stays active and is shown or hidden through its scale instead.
        mInfoPanel.SetActive(true);
        mInfoPanel.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Each opening resets the panel and plays the victory sound; the visible show then starts from
    /// InitUI's delayed call.
    /// </summary>
    protected override void OnOpenUI()
    {
        InitUI();

        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_jssl", false, false);
    }
    /// <summary>
    /// Returns every part to its starting state so a reused panel shows nothing from the previous
    /// battle: empty bar, locked cards, hidden effects, unflipped cards and hidden drop slots.
    /// </summary>
    void InitUI()
    {
        mProcessV2 = Vector2.zero;
        mProcessV2.y = mProcessH;
        mIsShowEnd = false;
        mIsShowLevel = false;
        mProcessRect.sizeDelta = mProcessV2;
        // Confirm stays locked until every unlocked card is flipped or the 60 s timer fires.
        mConfirmBtn.interactable = false;

        mBtnC.interactable = false;
        mBtnB.interactable = false;
        mBtnA.interactable = false;
        mBtnS.interactable = false;

        mGradeItemShowParS.SetActive(false);
        mGradeItemShowParC.SetActive(false);
        mGradeItemShowParB.SetActive(false);
        mGradeItemShowParA.SetActive(false);

        mGradeItemTipParS.SetActive(false);
        mGradeItemTipParC.SetActive(false);
        mGradeItemTipParB.SetActive(false);
        mGradeItemTipParA.SetActive(false);

        mBtnCIcon.transform.localScale = Vector3.zero;
        mBtnBIcon.transform.localScale = Vector3.zero;
        mBtnAIcon.transform.localScale = Vector3.zero;
        mBtnSIcon.transform.localScale = Vector3.zero;
        // Clearing mEnd lets each card flip again on this opening, because the start methods
        // refuse a card whose flip has ended.
        mBtnSBack.mEnd = false;
        mBtnABack.mEnd = false;
        mBtnBBack.mEnd = false;
        mBtnCBack.mEnd = false;

        mResultPar.SetActive(false);
        mGradeNumShowPar.SetActive(false);

        //奖励
        for (int i = 0; i < mRewardListObj.Count; i++)
        {
            mRewardListObj[i].gameObject.SetActive(false);
        }
        PSetActive(this.mUIRoot, false);
        // The root stays hidden for half a second; then StartShow reveals it and fills in the
        // data.
        this.Invoke(StartShow, 0.5f);
    }
    void StartShow()
    {
        PSetActive(this.mUIRoot, true);
        UpdateUI();
    }
    /// <summary>
    /// Reads the battle result, writes the texts, picks the grade sprite, target and count, fills
    /// the drop slots, plays the result effect and schedules the bar.
    /// </summary>
    void UpdateUI()
    {
        // time is split into hours, minutes and seconds. Hours appear only when nonzero, zero
        // minutes or seconds print as 00, and other values are not padded. Examples: 3725 gives 1,
        // 2, 5 and "1:2:5"; 120 gives "2:00"; 0 gives "00:00".
        int mHour = PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleResult.time / 3600;
        int mMin = (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleResult.time % 3600) / 60;
        int mSec = ((PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleResult.time % 3600) % 60);
        string mTime = string.Empty;
        if (mHour != 0)
        {
            mTime = mHour.ToString() + ":";
        }
        if (mMin == 0)
        {
            mTime += "00" + ":";
        }
        else
        {
            mTime = mTime + mMin.ToString() + ":";
        }
        if (mSec == 0)
        {
            mTime += "00";
        }
        else
        {
            mTime += mSec.ToString();
        }
        string mLHit = PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleMaxHitCount.ToString();
        string mAccumHit = PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleHurtAccum.ToString();
        string mExpAdd = PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleResult.addEx.ToString();
        string mMoneyAdd = PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleResult.addMo.ToString();

        // The detail text has five lines in this order: time, max hit count, accumulated hurt,
        // experience and money.
        mInfoDetailText.text = mTime + "\n" + mLHit + "\n" + mAccumHit + "\n" + mExpAdd + "\n" + mMoneyAdd;

        mExpAddTxt.text = mExpAdd;
        mMoneyAddTxt.text = mMoneyAdd;

        // The grade sets the level count n and the target n*605/4, with S using the full width
        // directly. The same n later sets the bar speed and the number of flips needed to enable
        // confirm.
        if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleResult.grade == EBattleGradeType.C)
        {
            mGradeCount = 1;
            mProcessTarget = mGradeCount * mProcessMaxW / 4;
            mGradeImage.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite("sprite__sl_c");
        }
        else if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleResult.grade == EBattleGradeType.B)
        {
            mGradeCount = 2;
            mProcessTarget = mGradeCount * mProcessMaxW / 4;
            mGradeImage.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite("sprite__sl_b");
        }
        else if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleResult.grade == EBattleGradeType.A)
        {
            mGradeCount = 3;
            mProcessTarget = mGradeCount * mProcessMaxW / 4;
            mGradeImage.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite("sprite__sl_a");
        }
        else if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleResult.grade == EBattleGradeType.S)
        {
            mGradeCount = 4;
            mProcessTarget = mProcessMaxW;
            mGradeImage.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite("sprite__sl_s");
        }

        //展示物品掉落
        for (int i = 0; i < PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleResult.itemArr.Length; i++)
        {
            // Slot i is paired with itemArr[i] index by index, so the array lines up with the five
            // slots. A zero entry means no drop and hides that slot.
            if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleResult.itemArr[i] == 0)
            {
                mRewardListObj[i].gameObject.SetActive(false);
            }
            else
            {
                mRewardListObj[i].gameObject.SetActive(true);
                // IDs above 1000000 are looked up in the equipment table and all others in the
                // item table; the grade card rewards use the same split.
                if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleResult.itemArr[i] > 1000000)
                {
                    mRewardListObj[i].sprite = PCompSingleTon<SpriteIconManger>.GetIns
                    .GetSprite(Table.EquipManager.Instance.GetItem(PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleResult.itemArr[i]).Icon);
                }
                else
                {
                    mRewardListObj[i].sprite = PCompSingleTon<SpriteIconManger>.GetIns
                  .GetSprite(Table.ItemManager.Instance.GetItem(PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleResult.itemArr[i]).Icon);
                }
            }
        }

        mResultPar.SetActive(true);
        mResultPar.PlayParticle();

        // Bar growth starts two seconds after the data is shown.
        this.Invoke(BeginShow, 2f);
    }
    void BeginShow()
    {
        // Setting mIsShowLevel is what makes UpdateCallback start growing the bar; the glow effect
        // is placed at a fixed local position.
        mIsShowLevel = true;
        mGradeNumShowPar.transform.localPosition = new Vector3(209, 294, 0);
        mGradeNumShowPar.SetActive(true);
        mGradeNumShowPar.PlayParticle();
    }
    protected override void UpdateCallback()
    {
        if (mIsShowLevel)
        {
            PSetActive(mCompressShowPar, true);
            // Speed is 605/n units per second, where n is the grade count. Reaching the target
            // n*605/4 therefore takes n*n/4 seconds: 0.25 s for C, 1 s for B, 2.25 s for A and 4 s
            // for S.
            mProcessV2.x += Time.deltaTime * (mProcessMaxW / (float)mGradeCount);
            mProcessRect.sizeDelta = mProcessV2;
            // Each quarter of the width that is crossed unlocks one card, starting with C. The
            // card's interactable flag is also what marks that its unlock effects have been
            // started.
            if (mProcessV2.x >= mProcessMaxW / 4f && !mBtnC.interactable)
            {
                mBtnC.interactable = true;
                mGradeItemShowParC.SetActive(true);
                mGradeItemShowParC.PlayParticle();
                mGradeItemTipParC.SetActive(true);
            }
            if (mProcessV2.x >= mProcessMaxW / 2f && !mBtnB.interactable)
            {
                mBtnB.interactable = true;
                mGradeItemShowParB.SetActive(true);
                mGradeItemShowParB.PlayParticle();
                mGradeItemTipParB.SetActive(true);
            }
            if (mProcessV2.x >= mProcessMaxW / 4f * 3 && !mBtnA.interactable)
            {
                mBtnA.interactable = true;
                mGradeItemShowParA.SetActive(true);
                mGradeItemShowParA.PlayParticle();
                mGradeItemTipParA.SetActive(true);
            }
            if (mProcessV2.x >= mProcessMaxW && !mBtnS.interactable)
            {
                mBtnS.interactable = true;
                mGradeItemShowParS.SetActive(true);
                mGradeItemShowParS.PlayParticle();
                mGradeItemTipParS.SetActive(true);
            }

            // At the target, growth stops. The width is not clamped, so it can end up to one
            // frame's step past the target. Confirm is enabled after 60 s unless every flip
            // finishes first.
            if (mProcessV2.x >= mProcessTarget)
            {
                mIsShowLevel = false;
                mIsShowEnd = true;
                PSetActive(mCompressShowPar, false);
                this.Invoke(EnableConfirm, 60f);
            }
            // The bar effect tracks the bar's right end: the bar's local x plus the current width,
            // at a fixed height of 45.
            mCompressShowPar.transform.localPosition = new Vector3(mProcessRect.transform.localPosition.x + mProcessV2.x, 45f, 0);
        }
    }

    /// <summary>
    /// Plays the flip sound, starts the flip, then locks the card and hides its tip effect.
    /// </summary>
    void OnBtnCClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_jsfp", false, false);
        OnBtnCStart();
        mBtnC.interactable = false;
        mGradeItemTipParC.SetActive(false);
    }
    public void OnBtnCStart()
    {
        // A flip starts only if this card's PActionTurnBack has neither started nor ended.
        if (!mBtnCBack.mEnd && !mBtnCBack.mStart)
        {
            mBtnCBack.StartAction(1, 1);
        }
    }
    /// <summary>
    /// Runs midway through the flip and swaps the card icon to the C reward, looking up IDs above
    /// 1000000 in the equipment table and others in the item table.
    /// </summary>
    void OnBtnCHalf()
    {
        if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mGradeCId > 1000000)
        {
            mBtnCIcon.sprite = PCompSingleTon<SpriteIconManger>.GetIns
                    .GetSprite(Table.EquipManager.Instance.GetItem(PCompSingleTon<DATA_ARCopyinfo>.GetIns.mGradeCId).Icon);
        }
        else
        {
            mBtnCIcon.sprite = PCompSingleTon<SpriteIconManger>.GetIns
              .GetSprite(Table.ItemManager.Instance.GetItem(PCompSingleTon<DATA_ARCopyinfo>.GetIns.mGradeCId).Icon);
        }
    }
    /// <summary>
    /// Runs when the flip ends: it straightens the card, reveals the icon and counts one card off.
    /// Example: grade B sets the count to 2, so flipping C and B reaches 0, cancels the 60 s timer
    /// and enables confirm at once.
    /// </summary>
    void OnBtnCEnd()
    {
        mBtnC.transform.localEulerAngles = Vector3.zero;
        mBtnCIcon.transform.localScale = Vector3.one;
        mGradeCount--;
        if (mGradeCount <= 0)
        {
            this.CancelInvoke(EnableConfirm);
            EnableConfirm();
        }
    }

    /// <summary>
    /// Same flow as the C card, using the B card's button, flip component and tip effect.
    /// </summary>
    void OnBtnBClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_jsfp", false, false);
        OnBtnBStart();
        mBtnB.interactable = false;
        mGradeItemTipParB.SetActive(false);
    }

    /// <summary>
    /// Starts the B flip only when it has neither started nor ended.
    /// </summary>
    public void OnBtnBStart()
    {
        if (!mBtnBBack.mEnd && !mBtnBBack.mStart)
        {
            mBtnBBack.StartAction(1, 1);
        }
    }
    /// <summary>
    /// Swaps the B icon to the mGradeBId reward using the same table split.
    /// </summary>
    void OnBtnBHalf()
    {
        if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mGradeBId > 1000000)
        {
            mBtnBIcon.sprite = PCompSingleTon<SpriteIconManger>.GetIns
                    .GetSprite(Table.EquipManager.Instance.GetItem(PCompSingleTon<DATA_ARCopyinfo>.GetIns.mGradeBId).Icon);
        }
        else
        {
            mBtnBIcon.sprite = PCompSingleTon<SpriteIconManger>.GetIns
              .GetSprite(Table.ItemManager.Instance.GetItem(PCompSingleTon<DATA_ARCopyinfo>.GetIns.mGradeBId).Icon);
        }
    }
    /// <summary>
    /// Finishes the B card and counts it off; the card that brings the count to zero enables
    /// confirm.
    /// </summary>
    void OnBtnBEnd()
    {
        mBtnB.transform.localEulerAngles = Vector3.zero;
        mBtnBIcon.transform.localScale = Vector3.one;
        mGradeCount--;
        if (mGradeCount <= 0)
        {
            this.CancelInvoke(EnableConfirm);
            EnableConfirm();
        }
    }

    /// <summary>
    /// Same click flow for the A card.
    /// </summary>
    void OnBtnAClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_jsfp", false, false);
        OnBtnAStart();
        mBtnA.interactable = false;
        mGradeItemTipParA.SetActive(false);
    }

    /// <summary>
    /// Starts the A flip only when it has neither started nor ended.
    /// </summary>
    public void OnBtnAStart()
    {
        if (!mBtnABack.mEnd && !mBtnABack.mStart)
        {
            mBtnABack.StartAction(1, 1);
        }
    }
    /// <summary>
    /// Swaps the A icon to the mGradeAId reward midway through the turn.
    /// </summary>
    void OnBtnAHalf()
    {
        if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mGradeAId > 1000000)
        {
            mBtnAIcon.sprite = PCompSingleTon<SpriteIconManger>.GetIns
                    .GetSprite(Table.EquipManager.Instance.GetItem(PCompSingleTon<DATA_ARCopyinfo>.GetIns.mGradeAId).Icon);
        }
        else
        {
            mBtnAIcon.sprite = PCompSingleTon<SpriteIconManger>.GetIns
              .GetSprite(Table.ItemManager.Instance.GetItem(PCompSingleTon<DATA_ARCopyinfo>.GetIns.mGradeAId).Icon);
        }
    }
    /// <summary>
    /// Finishes the A card and counts it off, enabling confirm when the count reaches zero.
    /// </summary>
    void OnBtnAEnd()
    {
        mBtnA.transform.localEulerAngles = Vector3.zero;
        mBtnAIcon.transform.localScale = Vector3.one;
        mGradeCount--;
        if (mGradeCount <= 0)
        {
            this.CancelInvoke(EnableConfirm);
            EnableConfirm();
        }
    }

    /// <summary>
    /// Same click flow for the S card, which unlocks only when the bar reaches the full 605.
    /// </summary>
    void OnBtnSClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_jsfp", false, false);
        OnBtnSStart();
        mBtnS.interactable = false;
        mGradeItemTipParS.SetActive(false);
    }

    /// <summary>
    /// Starts the S flip only when it has neither started nor ended.
    /// </summary>
    public void OnBtnSStart()
    {
        if (!mBtnSBack.mEnd && !mBtnSBack.mStart)
        {
            mBtnSBack.StartAction(1, 1);
        }
    }
    /// <summary>
    /// Swaps the S icon to the mGradeSId reward midway through the turn.
    /// </summary>
    void OnBtnSHalf()
    {
        if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mGradeSId > 1000000)
        {
            mBtnSIcon.sprite = PCompSingleTon<SpriteIconManger>.GetIns
                    .GetSprite(Table.EquipManager.Instance.GetItem(PCompSingleTon<DATA_ARCopyinfo>.GetIns.mGradeSId).Icon);
        }
        else
        {
            mBtnSIcon.sprite = PCompSingleTon<SpriteIconManger>.GetIns
              .GetSprite(Table.ItemManager.Instance.GetItem(PCompSingleTon<DATA_ARCopyinfo>.GetIns.mGradeSId).Icon);
        }
    }
    /// <summary>
    /// Finishes the S card and counts it off, enabling confirm when the count reaches zero.
    /// </summary>
    void OnBtnSEnd()
    {
        mBtnS.transform.localEulerAngles = Vector3.zero;
        mBtnSIcon.transform.localScale = Vector3.one;
        mGradeCount--;
        if (mGradeCount <= 0)
        {
            this.CancelInvoke(EnableConfirm);
            EnableConfirm();
        }
    }

    /// <summary>
    /// Showing and hiding only change the scale; the panel stays active from FindObj onward.
    /// </summary>
    void ShowInfoDetailPanel()
    {
        mInfoPanel.transform.localScale = Vector3.one;
    }
    void HideInfoDetailPanel()
    {
        mInfoPanel.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Reached either from the 60 s timer set in UpdateCallback or from the flip end that brings
    /// mGradeCount to zero.
    /// </summary>
    void EnableConfirm()
    {
        mConfirmBtn.interactable = true;
    }

    //物品列表按钮点击
    void OnRewardIcon01BtnClk()
    {
        // Each drop slot passes the ID at its own index to the item detail panel before opening
        // it.
        UI_ItemDetail.GetIns.SetCheckInfo(PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleResult.itemArr[0]);
        UI_ItemDetail.GetIns.OpenUI();
    }
    void OnRewardIcon02BtnClk()
    {
        UI_ItemDetail.GetIns.SetCheckInfo(PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleResult.itemArr[1]);
        UI_ItemDetail.GetIns.OpenUI();
    }
    void OnRewardIcon03BtnClk()
    {
        UI_ItemDetail.GetIns.SetCheckInfo(PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleResult.itemArr[2]);
        UI_ItemDetail.GetIns.OpenUI();
    }
    void OnRewardIcon04BtnClk()
    {
        UI_ItemDetail.GetIns.SetCheckInfo(PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleResult.itemArr[3]);
        UI_ItemDetail.GetIns.OpenUI();
    }
    void OnRewardIcon05BtnClk()
    {
        UI_ItemDetail.GetIns.SetCheckInfo(PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleResult.itemArr[4]);
        UI_ItemDetail.GetIns.OpenUI();
    }

    void OnRewardIconCBtnClk()
    {
        // Each card icon shows the detail of that grade's reward ID.
        UI_ItemDetail.GetIns.SetCheckInfo(PCompSingleTon<DATA_ARCopyinfo>.GetIns.mGradeCId);
        UI_ItemDetail.GetIns.OpenUI();
    }
    void OnRewardIconBBtnClk()
    {
        UI_ItemDetail.GetIns.SetCheckInfo(PCompSingleTon<DATA_ARCopyinfo>.GetIns.mGradeBId);
        UI_ItemDetail.GetIns.OpenUI();
    }
    void OnRewardIconABtnClk()
    {
        UI_ItemDetail.GetIns.SetCheckInfo(PCompSingleTon<DATA_ARCopyinfo>.GetIns.mGradeAId);
        UI_ItemDetail.GetIns.OpenUI();
    }
    void OnRewardIconSBtnClk()
    {
        UI_ItemDetail.GetIns.SetCheckInfo(PCompSingleTon<DATA_ARCopyinfo>.GetIns.mGradeSId);
        UI_ItemDetail.GetIns.OpenUI();
    }
    /// <summary>
    /// Refreshes the main UI only if it has been built, closes this panel, then calls
    /// ShowEnterARCover on ARCopyCtrl.
    /// </summary>
    void OnCloseSelf()
    {
        if (UI_MainUI.IsBuild)
        {
            UI_MainUI.GetIns.UpDateUI();
        }
        this.CloseUI();
        PCompSingleTon<ARCopyCtrl>.GetIns.ShowEnterARCover();
    }
}
