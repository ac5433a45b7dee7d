/*
 * Runs a crafting panel for one recipe. SetData loads the recipe row by id and refreshes the
 * panel. The panel shows up to four material slots with owned and required counts, the gold cost
 * and the required level, and it enables the synthesize button only when every requirement is met.
 * Clicking the button sends an HTTP request carrying the recipe id and sets a busy flag.
 * OnPlaySynSuc plays the success effects, and two seconds later StopAnim clears the flag, shows
 * the queued messages and refreshes. InitUIs must run before SetData, and mTbData must be set
 * before any refresh, effect or click handler runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using Table;
using UnityEngine.Events;

public class UI_SynthesizePanel : PUIBase
{
    List<Button> mCenterBtnList;
    /// <summary>
    /// Current recipe row, assigned by SetData and read by every refresh, effect and click handler
    /// below.
    /// </summary>
    ItemRecipes mTbData;
    Button mSynthesizeBtn;
    Button mBackBtn;

    GameObject mBox1Obj;
    GameObject mBox2Obj;
    GameObject mBox3Obj;
    GameObject mBox4Obj;

    Button mBox1Btn;
    Button mBox2Btn;
    Button mBox3Btn;
    Button mBox4Btn;

    Text mNeedLvl;
    Text mCurLvl;
    Text mNeedGold;
    Text mBox1NameTxt;
    Text mBox2NameTxt;
    Text mBox3NameTxt;
    Text mBox4NameTxt;

    Text mBox1NumTxt;
    Text mBox2NumTxt;
    Text mBox3NumTxt;
    Text mBox4NumTxt;

    /// <summary>
    /// Owned counts for the four material slots, cached by UpDateCenterUI and reused by
    /// PlayAnimStay. An unused slot stores 0, so its check 0 &gt;= MNoN passes only when that
    /// slot's required count is 0 or less.
    /// </summary>
    int mMNum01;
    int mMNum02;
    int mMNum03;
    int mMNum04;

    Image mBox1Img;
    Image mBox2Img;
    Image mBox3Img;
    Image mBox4Img;

    Image mIconImg;

    GameObject mParRoot;
    GameObject mGoldParRoot;
    GameObject mExpParRoot;
    GameObject mBox1ParRoot;
    GameObject mBox2ParRoot;
    GameObject mBox3ParRoot;
    GameObject mBox4ParRoot;

    Animator mGoldParAnim;
    Animator mExpParAnim;
    Animator mBox1Anim;
    Animator mBox2Anim;
    Animator mBox3Anim;
    Animator mBox4Anim;

    GameObject mNormalPar;
    GameObject mEnablePar;
    GameObject mSuccessPar;

    /// <summary>
    /// Messages that StopAnim shows one by one through the system tip once the success effect has
    /// finished.
    /// </summary>
    public List<string> mTempStr = new List<string>();

    /// <summary>
    /// Set by OpenSelf and cleared by CloseSelf.
    /// </summary>
    public bool mIsShow = false;
    /// <summary>
    /// Busy flag set once the synthesize request is sent. While it is true, both the synthesize
    /// button and the back button return early, and only StopAnim clears it.
    /// </summary>
    public bool mIsPlayingAnim = false;
    /// <summary>
    /// Resolves every widget by child name and wires the click handlers. AddListener appends a
    /// handler each time it is called, so calling this twice makes each handler run twice per
    /// click.
    /// </summary>
    public void InitUIs()
    {
        mSynthesizeBtn = PGetChild(gameObject, "hc_botton", true).GetComponent<Button>();
        mSynthesizeBtn.onClick.AddListener(OnSynthesizeBtnClk);

        mBackBtn = PGetChild(gameObject, "ButtonBack", true).GetComponent<Button>();
        mBackBtn.onClick.AddListener(closeSelf);

        mBox1Obj = PGetChild(gameObject, "gezi02", true);
        mBox2Obj = PGetChild(gameObject, "gezi03", true);
        mBox3Obj = PGetChild(gameObject, "gezi04", true);
        mBox4Obj = PGetChild(gameObject, "gezi05", true);

        mNeedGold = PGetChild(PGetChild(gameObject, "god", true), "Text", true).GetComponent<Text>();
        mNeedLvl = PGetChild(PGetChild(gameObject, "lvtext", true),"lvtext02", true).GetComponent<Text>();
        mCurLvl = PGetChild(PGetChild(gameObject, "lvtext", true), "lvtext01", true).GetComponent<Text>();

        mBox1NameTxt = PGetChild(mBox1Obj, "Text", true).GetComponent<Text>();
        mBox2NameTxt = PGetChild(mBox2Obj, "Text", true).GetComponent<Text>();
        mBox3NameTxt = PGetChild(mBox3Obj, "Text", true).GetComponent<Text>();
        mBox4NameTxt = PGetChild(mBox4Obj, "Text", true).GetComponent<Text>();

        mBox1NumTxt = PGetChild(mBox1Obj, "Text01", true).GetComponent<Text>();
        mBox2NumTxt = PGetChild(mBox2Obj, "Text01", true).GetComponent<Text>();
        mBox3NumTxt = PGetChild(mBox3Obj, "Text01", true).GetComponent<Text>();
        mBox4NumTxt = PGetChild(mBox4Obj, "Text01", true).GetComponent<Text>();

        mBox1Img = PGetChild(mBox1Obj, "icon", true).GetComponent<Image>();
        mBox2Img = PGetChild(mBox2Obj, "icon", true).GetComponent<Image>();
        mBox3Img = PGetChild(mBox3Obj, "icon", true).GetComponent<Image>();
        mBox4Img = PGetChild(mBox4Obj, "icon", true).GetComponent<Image>();

        // The same "icon" child carries both the Image and the Button, so hiding the icon in
        // resetTxt also removes its click target.
        mBox1Btn = PGetChild(mBox1Obj, "icon", true).GetComponent<Button>();
        mBox2Btn = PGetChild(mBox2Obj, "icon", true).GetComponent<Button>();
        mBox3Btn = PGetChild(mBox3Obj, "icon", true).GetComponent<Button>();
        mBox4Btn = PGetChild(mBox4Obj, "icon", true).GetComponent<Button>();
        mBox1Btn.onClick.AddListener(On01BtnClk);
        mBox2Btn.onClick.AddListener(On02BtnClk);
        mBox3Btn.onClick.AddListener(On03BtnClk);
        mBox4Btn.onClick.AddListener(On04BtnClk);

        // Effect roots for gold, level and the four slots, each holding an Animator child. The
        // slot roots reuse two animator child names, so the lookup goes through each root.
        mParRoot = PGetChild(gameObject, "hc_tx", true);
        mGoldParRoot = PGetChild(mParRoot, "tx_hcx03_jb", true);
        mExpParRoot = PGetChild(mParRoot, "tx_hcx03_jy", true);
        mBox1ParRoot = PGetChild(mParRoot, "tx_hcx02_w01", true);
        mBox2ParRoot = PGetChild(mParRoot, "tx_hcx01_w02", true);
        mBox3ParRoot = PGetChild(mParRoot, "tx_hcx01_w01", true);
        mBox4ParRoot = PGetChild(mParRoot, "tx_hcx02_w04", true);

        mGoldParAnim = PGetChild(mGoldParRoot, "tx_hcx03", true).GetComponent<Animator>();
        mExpParAnim = PGetChild(mExpParRoot, "tx_hcx03", true).GetComponent<Animator>(); ;
        mBox1Anim = PGetChild(mBox1ParRoot, "tx_hcx02", true).GetComponent<Animator>();
        mBox2Anim = PGetChild(mBox2ParRoot, "tx_hcx01", true).GetComponent<Animator>();
        mBox3Anim = PGetChild(mBox3ParRoot, "tx_hcx01", true).GetComponent<Animator>();
        mBox4Anim = PGetChild(mBox4ParRoot, "tx_hcx02", true).GetComponent<Animator>();

        mNormalPar = PGetChild(mParRoot, "hc_loop", true);
        mEnablePar = PGetChild(mParRoot, "hc_star_k01", true);
        mSuccessPar = PGetChild(mParRoot, "hc_cg01", true);

        // The product icon sits under the synthesize button itself.
        mIconImg = PGetChild(PGetChild(gameObject, "hc_botton", true), "icon", true).GetComponent<Image>();

        // All three overall effects start hidden, and PlayAnimStay later decides which one to
        // show.
        mNormalPar.SetActive(false);
        mEnablePar.SetActive(false);
        mSuccessPar.SetActive(false);
    }

    /// <summary>
    /// Loads the recipe, sets the product icon from the product item's Icon field, then refreshes
    /// counts, button state and effects.
    /// </summary>
    public void SetData(int id)
    {
        mTbData = ItemRecipesManager.Instance.GetItem(id);
        mIconImg.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(ItemManager.Instance.GetItem(mTbData.ProductID).Icon);
        UpDateCenterUI();
    }

    /// <summary>
    /// For each slot with an id above 0, this reads the owned count from the player's pack and
    /// shows "owned/required". For example, owning 3 with MNo0 = 5 shows "3/5". Slots with id 0 or
    /// less only get their count zeroed, and their visuals stay as resetTxt left them when the
    /// panel opened.
    /// </summary>
    public void UpDateCenterUI()
    {
        mNeedGold.text = mTbData.Cost.ToString();
        // The current and required levels are separate labels, e.g. "12" and "/15", which together
        // read 12/15.
        mNeedLvl.text = "/" + mTbData.Lv.ToString();
        mCurLvl.text = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level.ToString();
        if (mTbData.MID0 > 0)
        {
            mMNum01 = PCompSingleTon<DATA_PlayerInfo>.GetIns.GetPackItemNumByTid(mTbData.MID0);
            mBox1NameTxt.text = ItemManager.Instance.GetItem(mTbData.MID0).Name;
            mBox1NumTxt.text = mMNum01.ToString() + "/" + mTbData.MNo0.ToString();
            mBox1Img.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(ItemManager.Instance.GetItem(mTbData.MID0).Icon);
            mBox1Img.gameObject.SetActive(true);
        }
        else
        {
            mMNum01 = 0;
        }
        if (mTbData.MID1 > 0)
        {
            mMNum02 = PCompSingleTon<DATA_PlayerInfo>.GetIns.GetPackItemNumByTid(mTbData.MID1);
            mBox2NameTxt.text = ItemManager.Instance.GetItem(mTbData.MID1).Name;
            mBox2NumTxt.text = mMNum02.ToString() + "/" + mTbData.MNo1.ToString();
            mBox2Img.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(ItemManager.Instance.GetItem(mTbData.MID1).Icon);
            mBox2Img.gameObject.SetActive(true);
        }
        else
        {
            mMNum02 = 0;
        }
        if (mTbData.MID2 > 0)
        {
            mMNum03 = PCompSingleTon<DATA_PlayerInfo>.GetIns.GetPackItemNumByTid(mTbData.MID2);
            mBox3NameTxt.text = ItemManager.Instance.GetItem(mTbData.MID2).Name;
            mBox3NumTxt.text = mMNum03.ToString() + "/" + mTbData.MNo2.ToString();
            mBox3Img.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(ItemManager.Instance.GetItem(mTbData.MID2).Icon);
            mBox3Img.gameObject.SetActive(true);
        }
        else
        {
            mMNum03 = 0;
        }
        if (mTbData.MID3 > 0)
        {
            mMNum04 = PCompSingleTon<DATA_PlayerInfo>.GetIns.GetPackItemNumByTid(mTbData.MID3);
            mBox4NameTxt.text = ItemManager.Instance.GetItem(mTbData.MID3).Name;
            mBox4NumTxt.text = mMNum04.ToString() + "/" + mTbData.MNo3.ToString();
            mBox4Img.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(ItemManager.Instance.GetItem(mTbData.MID3).Icon);
            mBox4Img.gameObject.SetActive(true);
        }
        else
        {
            mMNum04 = 0;
        }

        // The button becomes clickable only when all six checks pass: every owned count is at
        // least its requirement, money (cast to int) is at least Cost, and level is at least Lv.
        // With a slot at 3/5, the button stays disabled. PlayAnimStay repeats this same test for
        // the effects.
        if (mMNum01 >= mTbData.MNo0 && mMNum02 >= mTbData.MNo1 && mMNum03 >= mTbData.MNo2 && mMNum04 >= mTbData.MNo3 && (int)PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.money >= mTbData.Cost && PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level >= mTbData.Lv)
        {
            mSynthesizeBtn.interactable = true;
        }
        else
        {
            mSynthesizeBtn.interactable = false;
        }
        // Runs after the counts are cached, because PlayAnimStay reads mMNum01 to mMNum04.
        PlayAnimStay();
    }

    /// <summary>
    /// Hides the "ready" effect, plays the success clip on the animator of each used slot and on
    /// the gold and level animators, then shows the success particle. StopAnim is scheduled for 2
    /// seconds later, so mIsPlayingAnim stays true and both buttons stay blocked until then.
    /// </summary>
    public void OnPlaySynSuc()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_hccg");
        mEnablePar.SetActive(false);
        if (mTbData.MID0 > 0)
        {
            mBox1Anim.Play("tx_hcx_cg_p");
        }
        if (mTbData.MID1 > 0)
        {
            mBox2Anim.Play("tx_hcx_cg_p");
        }
        if (mTbData.MID2 > 0)
        {
            mBox3Anim.Play("tx_hcx_cg_p");
        }
        if (mTbData.MID3 > 0)
        {
            mBox4Anim.Play("tx_hcx_cg_p");
        }
        mGoldParAnim.Play("tx_hcx_cg_p");
        mExpParAnim.Play("tx_hcx_cg_p");

        mSuccessPar.SetActive(true);
        mSuccessPar.PlayParticle();
        Invoke(StopAnim, 2f);
    }

    /// <summary>
    /// Ends the success sequence. It hides the success particle, clears the busy flag, shows each
    /// queued message, then re-reads pack counts, money and level through UpDateCenterUI so the
    /// slots and button reflect the new player state.
    /// </summary>
    void StopAnim()
    {
        mSuccessPar.SetActive(false);
        mIsPlayingAnim = false;
        for (int i = 0; i < mTempStr.Count; i++)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(mTempStr[i]);
        }
        UpDateCenterUI();
    }

    /// <summary>
    /// The click sound plays even when the click is ignored.
    /// </summary>
    void OnSynthesizeBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
        if (mIsPlayingAnim)
        {
            return;
        }
        // The request body is {"synId": recipe ID} and goes out as request type 74. The flag is
        // set right after sending so repeated clicks cannot send it again.
        LitJson.JsonData tJson = new LitJson.JsonData();
        tJson["synId"] = mTbData.ID;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(74, tJson);
        mIsPlayingAnim = true;
    }

    /// <summary>
    /// After the two lines above, the panel is active and mIsShow is true, so resetTxt runs on each
    /// open. SetData must therefore be called after OpenSelf, or the slot texts and icons stay
    /// blank.
    /// </summary>
    public void OpenSelf()
    {
        if (!base.gameObject.activeSelf)
        {
            base.gameObject.SetActive(true);
        }
        base.transform.localScale = Vector3.one;
        mIsShow = true;
        if (base.gameObject.activeSelf && mIsShow == true)
        {
            resetTxt();
        }
    }

    /// <summary>
    /// Back-button handler. It is ignored while a synthesis is in progress, and otherwise closes
    /// the panel and reopens the list.
    /// </summary>
    void closeSelf()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
        if (mIsPlayingAnim)
        {
            return;
        }
        CloseSelf();
    }

    /// <summary>
    /// Hides the panel and clears mIsShow. When val is true, it reopens the synthesize list on the
    /// terminal window; pass false to close without returning to that list.
    /// </summary>
    public void CloseSelf(bool val = true)
    {
        base.gameObject.SetActive(false);
        if (base.gameObject.activeSelf && mIsShow == true)
        {
            resetTxt();
        }
        mIsShow = false;
        if (val)
        {
            OnCloseSelf();
        }
    }

    void OnCloseSelf()
    {
        PUISingleTon<UI_TerminalWindow>.GetIns.mSynthesizeList.OpenSelf();
    }

    /// <summary>
    /// Blanks the slot names and counts and hides all four slot icons, together with their buttons.
    /// </summary>
    private void resetTxt()
    {
        mBox1NameTxt.text = string.Empty;
        mBox2NameTxt.text = string.Empty;
        mBox3NameTxt.text = string.Empty;
        mBox4NameTxt.text = string.Empty;

        mBox1NumTxt.text = string.Empty;
        mBox2NumTxt.text = string.Empty;
        mBox3NumTxt.text = string.Empty;
        mBox4NumTxt.text = string.Empty;

        mBox1Img.gameObject.SetActive(false);
        mBox2Img.gameObject.SetActive(false);
        mBox3Img.gameObject.SetActive(false);
        mBox4Img.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each used slot whose requirement is met gets its effect root shown, the looping clip played
    /// and its particles started. An unmet or unused slot has its root hidden, and gold and level
    /// follow the same rule.
    /// </summary>
    void PlayAnimStay()
    {
        if (mTbData.MID0 > 0)
        {
            if (mMNum01 >= mTbData.MNo0)
            {
                mBox1ParRoot.SetActive(true);
                mBox1Anim.Play("tx_hcx_p");
                mBox1ParRoot.PlayParticle();
            }
            else
            {
                mBox1ParRoot.SetActive(false);
            }
        }
        else
        {
            mBox1ParRoot.SetActive(false);
        }

        if (mTbData.MID1 > 0)
        {
            if (mMNum02 >= mTbData.MNo1)
            {
                mBox2ParRoot.SetActive(true);
                mBox2Anim.Play("tx_hcx_p");
                mBox2ParRoot.PlayParticle();
            }
            else
            {
                mBox2ParRoot.SetActive(false);
            }
        }
        else
        {
            mBox2ParRoot.SetActive(false);
        }

        if (mTbData.MID2 > 0)
        {
            if (mMNum03 >= mTbData.MNo2)
            {
                mBox3ParRoot.SetActive(true);
                mBox3Anim.Play("tx_hcx_p");
                mBox3ParRoot.PlayParticle();
            }
            else
            {
                mBox3ParRoot.SetActive(false);
            }
        }
        else
        {
            mBox3ParRoot.SetActive(false);
        }

        if (mTbData.MID3 > 0)
        {
            if (mMNum04 >= mTbData.MNo3)
            {
                mBox4ParRoot.SetActive(true);
                mBox4Anim.Play("tx_hcx_p");
                mBox4ParRoot.PlayParticle();
            }
            else
            {
                mBox4ParRoot.SetActive(false);
            }
        }
        else
        {
            mBox4ParRoot.SetActive(false);
        }

        if ((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.money >= mTbData.Cost)
        {
            mGoldParRoot.SetActive(true);
            mGoldParAnim.Play("tx_hcx_p");
            mGoldParRoot.PlayParticle();
        }
        else
        {
            mGoldParRoot.SetActive(false);
        }

        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level >= mTbData.Lv)
        {
            mExpParRoot.SetActive(true);
            mExpParAnim.Play("tx_hcx_p");
            mExpParRoot.PlayParticle();
        }
        else
        {
            mExpParRoot.SetActive(false);
        }

        // Uses the same six checks as the button state, so exactly one of the "ready" and "normal"
        // overall effects is visible, and it matches whether synthesize is clickable.
        if (mMNum01 >= mTbData.MNo0 && mMNum02 >= mTbData.MNo1 && mMNum03 >= mTbData.MNo2 && mMNum04 >= mTbData.MNo3 && (int)PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.money >= mTbData.Cost && PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level >= mTbData.Lv)
        {
            mEnablePar.SetActive(true);
            mEnablePar.PlayParticle();
            mNormalPar.SetActive(false);
        }
        else
        {
            mNormalPar.SetActive(true);
            mNormalPar.PlayParticle();
            mEnablePar.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the item detail window for slot 1's material id. The other three handlers do the same
    /// for their own slots.
    /// </summary>
    void On01BtnClk()
    {
        PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo(mTbData.MID0);
        PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
    }

    void On02BtnClk()
    {
        PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo(mTbData.MID1);
        PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
    }

    void On03BtnClk()
    {
        PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo(mTbData.MID2);
        PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
    }

    void On04BtnClk()
    {
        PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo(mTbData.MID3);
        PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
    }
}
