/*
 * Drives a five-slot equipment panel for the terminal. It wires the slot buttons and their icon
 * buttons, paints equipped items from the player's terminalStrengthen array, and tracks how many
 * slots are open by comparing the level's StrengthenModNum from the terminal table with the count
 * stored in DATA_TerminalInfo. InitUIs must run before OpenSelf, since it builds the label and
 * icon lists that every later index lookup uses. Opening the panel runs InitEquipUI and then
 * UpdateLock. Clicking an empty, unlocked slot hands off to the terminal window's chooser, and
 * clicking an icon either plays the unlock sequence or opens the item detail for take-off or
 * change. Equip and take-off requests go to the game client as HTTP requests 71 and 72.
 */
using System.Collections.Generic;

using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Events;

using DG.Tweening;

using LitJson;



/// <summary>
/// Most slot state lives in shared singletons: the unlock count and per-box unlock flags are in
/// DATA_TerminalInfo, and the equipped ids are in the player data. The panel itself keeps only the
/// slot being acted on and the first-open flag.
/// </summary>
public class UI_TerminalEquip : PUIBase

{

    #region 变量

    //是否打开

    public bool mIsShow;

    //5个装备格子

    Button mBox1Btn;

    Button mBox2Btn;
    Button mBox3Btn;

    Button mBox4Btn;

    Button mBox5Btn;

    /// <summary>
    /// Holds the five slot labels in box order, so index 0 is box 1, matching the indices of
    /// terminalStrengthen.
    /// </summary>
    List<Text> mBoxTxt;

    Text mBox1Txt;

    Text mBox2Txt;

    Text mBox3Txt;

    Text mBox4Txt;

    Text mBox5Txt;

    /// <summary>
    /// Holds the five slot icons in box order; UpdateEUI, TakeOffIcon, UpdateLock and InitEquipUI
    /// all address boxes by these 0-based indices.
    /// </summary>
    List<Image> mBoxIcon;

    Image mBox1Icon;

    Image mBox2Icon;

    Image mBox3Icon;

    Image mBox4Icon;

    Image mBox5Icon;

    /// <summary>
    /// Each of these is taken from the same "icon" child as the matching mBoxNIcon image, so the
    /// image and this click target share one object.
    /// </summary>
    Button mBox1IconBtn;
    Button mBox2IconBtn;
    Button mBox3IconBtn;
    Button mBox4IconBtn;
    Button mBox5IconBtn;

    /// <summary>
    /// 0-based slot of the icon last clicked outside the unlock path. ChangeEquip turns it into the
    /// 1-based mCurChoseBox, and DoTakeOff sends it as strengthenIndex.
    /// </summary>
    int mCurTakeoffIndex;

    /// <summary>
    /// Looping tip effect that UpdateLock parents under a slot icon; the icon click handlers later
    /// find it again from that icon and pass it to DODestroy.
    /// </summary>
    GameObject mUnlockTipEff;

    GameObject mUnlockEffOnce;

    int mUnlockIndex;

    /// <summary>
    /// True until InitEquipUI has copied the table's unlock count into DATA_TerminalInfo once;
    /// after that, only UpdateLock and the icon clicks change the count.
    /// </summary>
    public bool mFirstSetUnlock = true;

    #endregion



    #region

    public void InitUIs()

    {

        // Both lists must exist before FindObj runs, because FindObj appends to them in box order.
        mBoxTxt = new List<Text> ();



        mBoxIcon = new List<Image> ();



        FindObj ();



    }



    void FindObj()

    {

        // Slot buttons gezi01 to gezi05 map to boxes 1 to 5. A click on the slot itself goes to
        // OnBoxNBtnClk, which acts only on an unlocked, empty slot.
        mBox1Btn = PGetChild (gameObject, "gezi01",true).GetComponent<Button> ();

        mBox2Btn = PGetChild (gameObject, "gezi02",true).GetComponent<Button> ();

        mBox3Btn = PGetChild (gameObject, "gezi03",true).GetComponent<Button> ();
        mBox4Btn = PGetChild (gameObject, "gezi04",true).GetComponent<Button> ();
        mBox5Btn = PGetChild (gameObject, "gezi05",true).GetComponent<Button> ();

        mBox1Btn.onClick.AddListener (OnBox1BtnClk);
        mBox2Btn.onClick.AddListener (OnBox2BtnClk);
        mBox3Btn.onClick.AddListener (OnBox3BtnClk);
        mBox4Btn.onClick.AddListener (OnBox4BtnClk);
        mBox5Btn.onClick.AddListener (OnBox5BtnClk);

       

        mBox1Txt = PGetChild (mBox1Btn.gameObject, "Text",true).GetComponent<Text> ();

        mBox2Txt = PGetChild (mBox2Btn.gameObject, "Text",true).GetComponent<Text> ();

        mBox3Txt = PGetChild (mBox3Btn.gameObject, "Text",true).GetComponent<Text> ();
        mBox4Txt = PGetChild (mBox4Btn.gameObject, "Text",true).GetComponent<Text> ();
        mBox5Txt = PGetChild (mBox5Btn.gameObject, "Text",true).GetComponent<Text> ();

        

        // The order of these Add calls fixes index 0..4 as box 1..5, and every indexed lookup in
        // this class relies on it.
        mBoxTxt.Add (mBox1Txt);

        mBoxTxt.Add (mBox2Txt);

        mBoxTxt.Add (mBox3Txt);
        mBoxTxt.Add (mBox4Txt);
        mBoxTxt.Add (mBox5Txt);



        mBox1Icon = PGetChild (mBox1Btn.gameObject, "icon", true).GetComponent<Image> ();

        mBoxIcon.Add (mBox1Icon);

        mBox2Icon = PGetChild (mBox2Btn.gameObject, "icon", true).GetComponent<Image> ();
        mBoxIcon.Add (mBox2Icon);

        mBox3Icon = PGetChild (mBox3Btn.gameObject, "icon", true).GetComponent<Image> ();
        mBoxIcon.Add (mBox3Icon);


        mBox4Icon = PGetChild (mBox4Btn.gameObject, "icon", true).GetComponent<Image> ();
        mBoxIcon.Add (mBox4Icon);

        mBox5Icon = PGetChild (mBox5Btn.gameObject, "icon", true).GetComponent<Image> ();
        mBoxIcon.Add (mBox5Icon);

        // Icon click targets are looked up from the same child as the images above, so every
        // filled or locked icon is also clickable.
        mBox1IconBtn = PGetChild (mBox1Btn.gameObject, "icon", true).GetComponent<Button> ();
        mBox2IconBtn = PGetChild (mBox2Btn.gameObject, "icon", true).GetComponent<Button> ();
        mBox3IconBtn = PGetChild (mBox3Btn.gameObject, "icon", true).GetComponent<Button> ();
        mBox4IconBtn = PGetChild (mBox4Btn.gameObject, "icon", true).GetComponent<Button> ();
        mBox5IconBtn = PGetChild (mBox5Btn.gameObject, "icon", true).GetComponent<Button> ();

        mBox1IconBtn.onClick.AddListener (OnBox1IconBtnClk);
        mBox2IconBtn.onClick.AddListener (OnBox2IconBtnClk);
        mBox3IconBtn.onClick.AddListener (OnBox3IconBtnClk);
        mBox4IconBtn.onClick.AddListener (OnBox4IconBtnClk);
        mBox5IconBtn.onClick.AddListener (OnBox5IconBtnClk);
    }



    void InitEquipUI()

    {

        // A nonzero stored value is treated as an equip table id, and UpdateEUI shows and paints
        // that slot's icon; zero means empty and the slot is left as it is. Example: {0, 7, 0, 0,
        // 0} paints only box 2, with the icon of equip 7.
        for (int i = 0; i < PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen.Length; i++) {



            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen [i] != 0) {

                UpdateEUI (i, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen [i]);

            } 

        }



        // Only boxes 2 to 5 get a label from the string table (ids 219 to 222); box 1's label
        // keeps whatever text it already has. This runs on every open.
        mBox2Txt.text = Singleton<Table.StrDicManager>.Instance.GetItem (219).Str;

        mBox3Txt.text = Singleton<Table.StrDicManager>.Instance.GetItem (220).Str;

        mBox4Txt.text = Singleton<Table.StrDicManager>.Instance.GetItem (221).Str;

        mBox5Txt.text = Singleton<Table.StrDicManager>.Instance.GetItem (222).Str;

        // Runs once. It sets the unlock count from the terminal table row for the player's level,
        // then marks each box up to that count unlocked, hides its label and, if the slot is
        // empty, hides its icon. Example: StrengthenModNum 3 unlocks boxes 1 to 3, while boxes 4
        // and 5 keep both label and icon. Seeding the count here is what makes the following
        // UpdateLock find no difference on the first open.
        if (mFirstSetUnlock)
        {
            PCompSingleTon<DATA_TerminalInfo>.GetIns.mBoxUnlockNum = Singleton<Table.TerminalManager>.Instance.GetItem(1, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level).StrengthenModNum;

            //box1解锁
            if (PCompSingleTon<DATA_TerminalInfo>.GetIns.mBoxUnlockNum >= 1)
            {
                PCompSingleTon<DATA_TerminalInfo>.GetIns.mBox1Unlock = true;

                mBoxTxt[0].gameObject.SetActive(false);

                // An unlocked slot that holds an item keeps its icon, which UpdateEUI has already
                // painted in the loop above.
                if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen[0] == 0) {

                    mBoxIcon[0].gameObject.GSetActive(false);

                }
               
            }
            if (PCompSingleTon<DATA_TerminalInfo>.GetIns.mBoxUnlockNum >= 2)
            {
                PCompSingleTon<DATA_TerminalInfo>.GetIns.mBox2Unlock = true;

                mBoxTxt[1].gameObject.SetActive(false);

                if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen[1] == 0) {

                    mBoxIcon[1].gameObject.GSetActive(false);

                }
            }

            //box3解锁
            if (PCompSingleTon<DATA_TerminalInfo>.GetIns.mBoxUnlockNum >= 3)
            {
                PCompSingleTon<DATA_TerminalInfo>.GetIns.mBox3Unlock = true;

                mBoxTxt[2].gameObject.SetActive(false);

                if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen[2] == 0) {

                    mBoxIcon[2].gameObject.GSetActive(false);

                }

            }

            //box4解锁
            if (PCompSingleTon<DATA_TerminalInfo>.GetIns.mBoxUnlockNum >= 4)
            {
                PCompSingleTon<DATA_TerminalInfo>.GetIns.mBox4Unlock = true;

                mBoxTxt[3].gameObject.SetActive(false);

                if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen[3] == 0) {

                    mBoxIcon[3].gameObject.GSetActive(false);

                }
            }
            // Box 5 needs the count to equal 5, the same test that OnBox5IconBtnClk uses.
            if (PCompSingleTon<DATA_TerminalInfo>.GetIns.mBoxUnlockNum == 5)
            {
                PCompSingleTon<DATA_TerminalInfo>.GetIns.mBox5Unlock = true;

                mBoxTxt[4].gameObject.SetActive(false);

                if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen[4] == 0) {

                    mBoxIcon[4].gameObject.GSetActive(false);

                }
            }
            // Clearing the flag makes later opens skip this block, so a count raised by a level
            // change is left for UpdateLock to detect.
            mFirstSetUnlock = false;
        }

       

    }



    //检测是否要解锁
    public void UpdateLock()
    {
        // Fires only when the table count for the current level exceeds the stored count. Example:
        // stored 2 and table 3 plays the sound, places the loop effect under mBoxIcon[2] (box 3)
        // and stores 3. If the count rises by more than one, only the highest new box gets the
        // effect. The box's own unlock flag stays false, so its icon click later runs the unlock
        // sequence.
        if (Singleton<Table.TerminalManager>.Instance.GetItem(1, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level).StrengthenModNum > PCompSingleTon<DATA_TerminalInfo>.GetIns.mBoxUnlockNum)
        {
            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_zd_qhjs", false, false);

            mUnlockTipEff = PResMgr.GetObj("particle__zd_qh_loop");
            mUnlockTipEff.transform.SetParent(mBoxIcon[Singleton<Table.TerminalManager>.Instance.GetItem(1, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level).StrengthenModNum - 1].transform,false);

            mUnlockTipEff.PlayParticle();

           

            PCompSingleTon<DATA_TerminalInfo>.GetIns.mBoxUnlockNum = Singleton<Table.TerminalManager>.Instance.GetItem(1, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level).StrengthenModNum;



        }
        
    }



    /// <summary>
    /// Box 1 slot click. It is ignored while no box is unlocked or while slot 0 already holds an
    /// item. Otherwise it records the chooser item type and the 1-based box, then opens the chooser
    /// with false, whereas ChangeEquip opens it with true.
    /// </summary>
    void OnBox1BtnClk()

    {
        if (PCompSingleTon<DATA_TerminalInfo>.GetIns.mBoxUnlockNum < 1) {

            return;

        }

        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen[0] > 0) {

            return;
        
        }

        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);

        PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedTermianlItemType = ETermianlItemType.TermianBuff;

        PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurChoseBox = 1;

        PUISingleTon<UI_TerminalWindow>.GetIns.mEquipChosePanel.OpenSelf(false);


    }



    /// <summary>
    /// Same gate and hand-off as OnBox1BtnClk, for box 2 and slot index 1.
    /// </summary>
    void OnBox2BtnClk()
    {
        if (PCompSingleTon<DATA_TerminalInfo>.GetIns.mBoxUnlockNum < 2) {

            return;

        }

        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen[1] > 0) {

            return;

        }

        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);


        PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedTermianlItemType = ETermianlItemType.TermianBuff;

        PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurChoseBox = 2;

        PUISingleTon<UI_TerminalWindow>.GetIns.mEquipChosePanel.OpenSelf(false);


    }

    /// <summary>
    /// Same gate and hand-off as OnBox1BtnClk, for box 3 and slot index 2.
    /// </summary>
    void OnBox3BtnClk()
    {
        if (PCompSingleTon<DATA_TerminalInfo>.GetIns.mBoxUnlockNum < 3) {

            return;

        }

        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen[2] > 0) {

            return;

        }

        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);

        PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedTermianlItemType = ETermianlItemType.TermianBuff;

        PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurChoseBox = 3;

        PUISingleTon<UI_TerminalWindow>.GetIns.mEquipChosePanel.OpenSelf(false);

    }
    /// <summary>
    /// Same gate and hand-off as OnBox1BtnClk, for box 4 and slot index 3.
    /// </summary>
    void OnBox4BtnClk()
    {
        if (PCompSingleTon<DATA_TerminalInfo>.GetIns.mBoxUnlockNum < 4) {

            return;

        }

        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen[3] > 0) {

            return;

        }

        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);

        PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedTermianlItemType = ETermianlItemType.TermianBuff;

        PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurChoseBox = 4;

        PUISingleTon<UI_TerminalWindow>.GetIns.mEquipChosePanel.OpenSelf(false);

    }
    /// <summary>
    /// Same gate and hand-off as OnBox1BtnClk, for box 5 and slot index 4.
    /// </summary>
    void OnBox5BtnClk()
    {
        if (PCompSingleTon<DATA_TerminalInfo>.GetIns.mBoxUnlockNum < 5) {

            return;

        }

        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen[4] > 0) {

            return;

        }

        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);

        PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedTermianlItemType = ETermianlItemType.TermianBuff;

        PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurChoseBox = 5;

        PUISingleTon<UI_TerminalWindow>.GetIns.mEquipChosePanel.OpenSelf(false);

    }

   void OnBox1IconBtnClk()
   {
        // The unlock path needs the table count to reach this box while its flag is still false,
        // which is the state UpdateLock leaves behind. Otherwise the click is handled as a look at
        // the equipped item.
        if (Singleton<Table.TerminalManager>.Instance.GetItem(1, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level).StrengthenModNum >= 1 && !PCompSingleTon<DATA_TerminalInfo>.GetIns.mBox1Unlock)
        {
            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_zd_qhjs", false, false);

            // Expects the looping tip effect that UpdateLock placed to be a ParticleSystem child
            // of this icon; that effect is passed to DODestroy here.
            mUnlockTipEff = mBox1Icon.gameObject.GetComponentInChildren<ParticleSystem>().gameObject;
            mUnlockTipEff.DODestroy();

            // The one-off effect is parented to the slot button rather than the icon, so it stays
            // outside the icon object that InvokeHide1 hides shortly after.
            mUnlockEffOnce = PResMgr.GetObj("particle__zd_qh_star");
            mUnlockEffOnce.transform.SetParent(mBox1Btn.transform,false);

            mUnlockEffOnce.PlayParticle();

            mUnlockEffOnce.AddComponent<PActionUnActive>().SetDelay(5);

            // The icon and label are hidden 0.1 seconds later rather than at once.
            Invoke(InvokeHide1, 0.1f);

            PCompSingleTon<DATA_TerminalInfo>.GetIns.mBox1Unlock = true;

            mBox1Txt.gameObject.SetActive(false);

            // The count is set to this box's number outright, not incremented.
            PCompSingleTon<DATA_TerminalInfo>.GetIns.mBoxUnlockNum = 1;
        }
        else
        {
            // The index is recorded before the check, so it also changes when the slot is empty
            // and nothing opens.
            mCurTakeoffIndex = 0;

            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen[0] > 0) {

                // For a filled slot, the stored value is the equip table id. Its UniqueID is
                // shared through mChooseTEquipUniqID, and the detail panel opens in change mode
                // with A leading to take-off and B to ChangeEquip, both acting on
                // mCurTakeoffIndex.
                PCompSingleTon<DATA_TerminalInfo>.GetIns.mChooseTEquipUniqID = Singleton<Table.EquipManager>.Instance.GetItem (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen [0]).UniqueID;

                PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen [0]);

                PUISingleTon<UI_ItemDetail>.GetIns.ToChangeEquip ();

                PUISingleTon<UI_ItemDetail>.GetIns.OpenUI ();

                PUISingleTon<UI_ItemDetail>.GetIns.AButtonClk = UpadateTakeOff;
                PUISingleTon<UI_ItemDetail>.GetIns.BButtonClk = ChangeEquip;
            } 
        }
   }
    /// <summary>
    /// Same as OnBox1IconBtnClk, for box 2 and slot index 1.
    /// </summary>
    void OnBox2IconBtnClk()
    {
        if (Singleton<Table.TerminalManager>.Instance.GetItem(1, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level).StrengthenModNum >= 2 && !PCompSingleTon<DATA_TerminalInfo>.GetIns.mBox2Unlock)
        {
            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_zd_qhjs", false, false);

            mUnlockTipEff = mBox2Icon.gameObject.GetComponentInChildren<ParticleSystem>().gameObject;
            mUnlockTipEff.DODestroy();

            mUnlockEffOnce = PResMgr.GetObj("particle__zd_qh_star");
            mUnlockEffOnce.transform.SetParent(mBox2Btn.transform,false);

            mUnlockEffOnce.PlayParticle();

            mUnlockEffOnce.AddComponent<PActionUnActive>().SetDelay(5);

            Invoke(InvokeHide2, 0.1f);

            PCompSingleTon<DATA_TerminalInfo>.GetIns.mBox2Unlock = true;

            mBox2Txt.gameObject.SetActive(false);

            PCompSingleTon<DATA_TerminalInfo>.GetIns.mBoxUnlockNum = 2;
        }
        else
        {
            mCurTakeoffIndex = 1;

            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen[1] > 0) {

                PCompSingleTon<DATA_TerminalInfo>.GetIns.mChooseTEquipUniqID = Singleton<Table.EquipManager>.Instance.GetItem (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen [1]).UniqueID;

                PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen [1]);

                PUISingleTon<UI_ItemDetail>.GetIns.ToChangeEquip ();

                PUISingleTon<UI_ItemDetail>.GetIns.OpenUI ();

                PUISingleTon<UI_ItemDetail>.GetIns.AButtonClk = UpadateTakeOff;
                PUISingleTon<UI_ItemDetail>.GetIns.BButtonClk = ChangeEquip;
            }
        }
    }
    /// <summary>
    /// Same as OnBox1IconBtnClk, for box 3 and slot index 2.
    /// </summary>
    void OnBox3IconBtnClk()
    {
        if (Singleton<Table.TerminalManager>.Instance.GetItem(1, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level).StrengthenModNum >= 3 && !PCompSingleTon<DATA_TerminalInfo>.GetIns.mBox3Unlock)
        {   
            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_zd_qhjs", false, false);

            mUnlockTipEff = mBox3Icon.gameObject.GetComponentInChildren<ParticleSystem>().gameObject;
            mUnlockTipEff.DODestroy();

            mUnlockEffOnce = PResMgr.GetObj("particle__zd_qh_star");
            mUnlockEffOnce.transform.SetParent(mBox3Btn.transform,false);

            mUnlockEffOnce.PlayParticle();

            mUnlockEffOnce.AddComponent<PActionUnActive>().SetDelay(5);

            Invoke(InvokeHide3, 0.1f);

            PCompSingleTon<DATA_TerminalInfo>.GetIns.mBox3Unlock = true;

            mBox3Txt.gameObject.SetActive(false);

            PCompSingleTon<DATA_TerminalInfo>.GetIns.mBoxUnlockNum = 3;
        }
        else
        {
            mCurTakeoffIndex = 2;

            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen[2] > 0) {

                PCompSingleTon<DATA_TerminalInfo>.GetIns.mChooseTEquipUniqID = Singleton<Table.EquipManager>.Instance.GetItem (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen [2]).UniqueID;

                PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen [2]);

                PUISingleTon<UI_ItemDetail>.GetIns.ToChangeEquip ();

                PUISingleTon<UI_ItemDetail>.GetIns.OpenUI ();

                PUISingleTon<UI_ItemDetail>.GetIns.AButtonClk = UpadateTakeOff;
                PUISingleTon<UI_ItemDetail>.GetIns.BButtonClk = ChangeEquip;
            } 
        }
    }
    /// <summary>
    /// Same as OnBox1IconBtnClk, for box 4 and slot index 3.
    /// </summary>
    void OnBox4IconBtnClk()
    {
        if (Singleton<Table.TerminalManager>.Instance.GetItem(1, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level).StrengthenModNum >= 4 && !PCompSingleTon<DATA_TerminalInfo>.GetIns.mBox4Unlock)
        {   
            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_zd_qhjs", false, false);

            mUnlockTipEff = mBox4Icon.gameObject.GetComponentInChildren<ParticleSystem>().gameObject;
            mUnlockTipEff.DODestroy();

            mUnlockEffOnce = PResMgr.GetObj("particle__zd_qh_star");
            mUnlockEffOnce.transform.SetParent(mBox4Btn.transform,false);

            mUnlockEffOnce.PlayParticle();

            mUnlockEffOnce.AddComponent<PActionUnActive>().SetDelay(5);

            Invoke(InvokeHide4, 0.1f);


            PCompSingleTon<DATA_TerminalInfo>.GetIns.mBox4Unlock = true;

            mBox4Txt.gameObject.SetActive(false);

            PCompSingleTon<DATA_TerminalInfo>.GetIns.mBoxUnlockNum = 4;
        }
        else
        {
            mCurTakeoffIndex = 3;

            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen[3] > 0) {

                PCompSingleTon<DATA_TerminalInfo>.GetIns.mChooseTEquipUniqID = Singleton<Table.EquipManager>.Instance.GetItem (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen [3]).UniqueID;

                PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen [3]);

                PUISingleTon<UI_ItemDetail>.GetIns.ToChangeEquip ();

                PUISingleTon<UI_ItemDetail>.GetIns.OpenUI ();

                PUISingleTon<UI_ItemDetail>.GetIns.AButtonClk = UpadateTakeOff;
                PUISingleTon<UI_ItemDetail>.GetIns.BButtonClk = ChangeEquip;
            } 
        }
    }
    /// <summary>
    /// Same as OnBox1IconBtnClk, for box 5 and slot index 4, except that the table count must equal
    /// 5.
    /// </summary>
    void OnBox5IconBtnClk()
    {
        if (Singleton<Table.TerminalManager>.Instance.GetItem(1, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level).StrengthenModNum == 5 && !PCompSingleTon<DATA_TerminalInfo>.GetIns.mBox5Unlock)
        {
            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_zd_qhjs", false, false);

            mUnlockTipEff = mBox5Icon.gameObject.GetComponentInChildren<ParticleSystem>().gameObject;
            mUnlockTipEff.DODestroy();

            mUnlockEffOnce = PResMgr.GetObj("particle__zd_qh_star");
            mUnlockEffOnce.transform.SetParent(mBox5Btn.transform,false);

            mUnlockEffOnce.PlayParticle();

            mUnlockEffOnce.AddComponent<PActionUnActive>().SetDelay(5);

            Invoke(InvokeHide5, 0.1f);

            PCompSingleTon<DATA_TerminalInfo>.GetIns.mBox5Unlock = true;

            mBox5Txt.gameObject.SetActive(false);

            PCompSingleTon<DATA_TerminalInfo>.GetIns.mBoxUnlockNum = 5;
        }
        else
        {
            mCurTakeoffIndex = 4;

            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen[4] > 0) {

                PCompSingleTon<DATA_TerminalInfo>.GetIns.mChooseTEquipUniqID = Singleton<Table.EquipManager>.Instance.GetItem (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen [4]).UniqueID;

                PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen [4]);

                PUISingleTon<UI_ItemDetail>.GetIns.ToChangeEquip ();

                PUISingleTon<UI_ItemDetail>.GetIns.OpenUI ();

                PUISingleTon<UI_ItemDetail>.GetIns.AButtonClk = UpadateTakeOff;
                PUISingleTon<UI_ItemDetail>.GetIns.BButtonClk = ChangeEquip;
            } 
        }
    }

    /// <summary>
    /// B button of the item detail. It closes the detail, converts the 0-based mCurTakeoffIndex to
    /// the 1-based box number used by the empty-slot handlers, and opens the chooser with true.
    /// </summary>
    void ChangeEquip()
    {
        PUISingleTon<UI_ItemDetail>.GetIns.CloseUI ();

        PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurChoseBox = mCurTakeoffIndex + 1;

        PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedTermianlItemType = ETermianlItemType.TermianBuff;

        PUISingleTon<UI_TerminalWindow>.GetIns.mEquipChosePanel.OpenSelf (true);
    }

    /// <summary>
    /// Delayed targets of the Invoke calls in the icon handlers; each one hides a single box's icon
    /// and label after its unlock effect has started.
    /// </summary>
    void InvokeHide1()
    {
        mBox1Icon.gameObject.GSetActive(false);

        mBox1Txt.gameObject.GSetActive(false);

    }

    void InvokeHide2()
    {
        mBox2Icon.gameObject.GSetActive(false);

        mBox2Txt.gameObject.GSetActive(false);

    }

    void InvokeHide3()
    {
        mBox3Icon.gameObject.GSetActive(false);

        mBox3Txt.gameObject.GSetActive(false);
    }

    void InvokeHide4()
    {
        mBox4Icon.gameObject.GSetActive(false);

        mBox4Txt.gameObject.GSetActive(false);

    }

    void InvokeHide5()
    {
        mBox5Icon.gameObject.GSetActive(false);

        mBox5Txt.gameObject.GSetActive(false);

    }

    #endregion



    #region 装备一个装备


    //装备到技能槽1

    public void EquipEquipment1()

    {

        // The slot index sent is 0-based (EquipEquipment1 sends 0), and the item id is the chosen
        // item's tbId cast to int. These methods only send the request, so the panel's icons
        // change only when UpdateEUI is called.
        SendTCarryEquip (0, (int)PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem.mItemInfo.tbId);

    }



    //装备到技能槽2

    public void EquipEquipment2()

    {

        SendTCarryEquip (1, (int)PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem.mItemInfo.tbId);
    }

    //装备到技能槽3
    public void EquipEquipment3()
    {
        SendTCarryEquip (2, (int)PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem.mItemInfo.tbId);
    }

    //装备到技能槽4
    public void EquipEquipment4()
    {
        SendTCarryEquip (3, (int)PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem.mItemInfo.tbId);
    }

    //装备到技能槽5
    public void EquipEquipment5()
    {
        SendTCarryEquip (4, (int)PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem.mItemInfo.tbId);
    }

    //更新装备栏UI
    public void UpdateEUI(int boxnum,int equipID)
    {

        // Shows the icon first, then sets its sprite from the Icon field of the equip table row.
        mBoxIcon [boxnum].gameObject.GSetActive (true);

        mBoxIcon [boxnum].sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite (Singleton<Table.EquipManager>.Instance.GetItem (equipID).Icon);

    }



    void UpadateTakeOff()
    {
        // A button of the item detail. It asks for confirmation in a two-button message box
        // (string 132) and closes the detail, and only the confirm button reaches DoTakeOff.
        PUISingleTon<UI_MessageBox>.GetIns.mTipContent = EMSGBOX_CONTENT.DoubleBtn;

        PUISingleTon<UI_MessageBox>.GetIns.SetContentStr (Singleton<Table.StrDicManager>.Instance.GetItem (132).Str);

        PUISingleTon<UI_MessageBox>.GetIns.OpenUI ();

        PUISingleTon<UI_MessageBox>.GetIns.OnConfirmClk = DoTakeOff;

        PUISingleTon<UI_ItemDetail>.GetIns.CloseUI ();
    }

    //卸下装备
    void DoTakeOff()
    {
        // Sends the slot recorded by the most recent icon click.
        SendTDopEquip (mCurTakeoffIndex);
    }

    /// <summary>
    /// Only hides the icon; the sprite stays set until UpdateEUI paints it again.
    /// </summary>
    public void TakeOffIcon(int index)
    {
        mBoxIcon [index].gameObject.GSetActive(false);
    }

    void SendTCarryEquip(int index,int id)
    {
        // The request body carries the 0-based slot and the item id, and it is sent as request 71
        // with a null third argument.
        JsonData jdData = new JsonData ();

        jdData["strengthenIndex"] = index;

        jdData["strengthenItemId"] = id;

        PCompSingleTon<GameClient>.GetIns.SendHttpReq (71, jdData, null);

    }



    void SendTDopEquip(int index)
    {
        // The take-off request 72 carries only the 0-based slot index.
        JsonData jdData = new JsonData ();

        jdData["strengthenIndex"] = index;

        PCompSingleTon<GameClient>.GetIns.SendHttpReq (72, jdData, null);
    }

    #endregion


    #region 子界面开关

    /// <summary>
    /// Order matters here. InitEquipUI seeds the unlock count on the first open, so the UpdateLock
    /// that follows finds the table and stored counts equal; on later opens, only UpdateLock reacts
    /// to a raised count.
    /// </summary>
    public void OpenSelf()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        mIsShow = true;

        InitEquipUI();

        UpdateLock();

    }



    /// <summary>
    /// Deactivates the panel unconditionally and clears mIsShow; the unlock flags and counts in
    /// DATA_TerminalInfo are kept for the next open.
    /// </summary>
    public void CloseSelf()
    {
        gameObject.SetActive(false);

        mIsShow = false;
    }

    #endregion

}
