/*
 * Runs a player-to-player trade window. It binds four offer slots for each side, a gold field, and
 * lock, confirm and cancel buttons, and it reports each action to the server through GameClient
 * requests that carry the partner id. Both sides' offers live in DATA_PlayerInfo lists. OnOpenUI
 * clears these lists, and the Upadte methods redraw the slots from them. On the first open
 * InitUIBoxes builds pooled bag boxes and the slot components before it requests the bag; later
 * opens send that request at once. UpdateBagUI rebuilds the pooled bag elements in a five-column
 * grid, and UpdateCallback shows only the elements near the visible area, lending each one a box
 * from the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;
using Table;
public class UI_TradeWindow : PUISingleTon<UI_TradeWindow>
{
     RectTransform mBagGrid;

     List<UI_TradeWindowBox> mTradeWindowList;
     List<UI_TradeWindowBox> mOtherWindowList;

     /// <summary>
     /// Grid step for the bag. ResetGridChild uses it for cell positions and UpdateCallback uses it
     /// for the visible band, so changing it moves both together.
     /// </summary>
     Vector2 mCellSize = new Vector2(130, 130);
     //一堆UI物体
     List<UI_TradeBox> mBagUIList;
     //物品容器对象列表--由数据数量决定
     List<UI_TradeElement> mBagElementsList;
     //物品容器对象缓存列表
     List<UI_TradeElement> mBagElementsPoolList;
     //初始化物品容器对象个数--最好是设置成整数一屏的个数
     int mInitNum = 25;

     Text mOtherPlayerNameTxt;
     GameObject mOtherBag;
     GameObject mMyBag;
     //我方 锁定/确定交易
     Button mLockBtn;
     Text mLockBtnTxt;
    public Button mConfirmTradeBtn;
    public Text mConfirmTradeBtnTxt;

    //取消交易
    Button mCancelTradeBtn;

    //锁定物体
    public GameObject mMyLock;
    public GameObject mOtherLock;
    public GameObject mMyLockHand;
    public GameObject mOtherLockHand;

    GameObject[] mbox;
    Image[] mboxicon;
    Text[] mItemNum;
    Text[] mItemName;

    GameObject[] motherbox;
    Image[] motherboxicon;
    Text[] motherItemNum;
    Text[] motherItemName;

    public InputField mGoldIpf;
    public Text mOtherGoldTxt;

    /// <summary>
    /// Gold amount offered. OnGoldNumChg keeps it at or below the player's money, DoLock reads it
    /// again from the field, and OnLockBtnClk sends it as money.
    /// </summary>
    private int mTradeGold;
    public int mTradeNum;
    /// <summary>
    /// Scratch value that UpdateCallback reuses for each element: how far below the grid's parent
    /// origin the element's centre sits once the grid's scroll offset is added.
    /// </summary>
    private float mTempfloat;

    public bool misTradeisLock;
    public bool misOtherConfirm;
    public bool misOtherLock;
    public bool misMyLock;
    public bool misCancel;

    /// <summary>
    /// Set true only at the end of InitUIBoxes. It gates the one-time slot setup in OnOpenUI and
    /// the culling in UpdateCallback.
    /// </summary>
    bool mIsInit;
    /// <summary>
    /// Kept false while InitMyBagUI waits a frame, so UpdateCallback never culls against positions
    /// that have not been laid out yet.
    /// </summary>
    bool mIsUIUpDone;

    protected override void AwakeCallback()
    {
        mUIType = EUIType.UITRADEWINDOW_UI;
        //界面是否要马上释放
        SetDestroyImmediate(true);

        mTradeWindowList = new List<UI_TradeWindowBox>();
        mOtherWindowList = new List<UI_TradeWindowBox>();
        mBagUIList = new List<UI_TradeBox>();
        mBagElementsList = new List<UI_TradeElement>();
        mBagElementsPoolList = new List<UI_TradeElement>();
        //设置UI层级
        SetUILayer(EUIlayer.LAYER_LITTLE_LEVEL);
        //加载界面资源

        mUIRoot = PResMgr.GetObj("uipanel__js_jiaoyi");
        // Passing false to SetParent keeps the prefab's local layout instead of its world
        // position.
        mUIRoot.transform.SetParent(this.transform, false);
        //中间界面
        FindObj();
    }

    /// <summary>
    /// Looks up every child by name once and wires the button and gold-field listeners. Every other
    /// method indexes these fields and arrays, so this must run in Awake before OnOpenUI or any
    /// update.
    /// </summary>
    private void FindObj()
    {
       
        mOtherPlayerNameTxt = PGetChild(gameObject, "wanjia_name").GetComponent<Text>();
        mBagGrid = PGetChild(gameObject, "grid").GetComponent<RectTransform>();

        mMyBag = PGetChild(this.gameObject, "me");
        mOtherBag = PGetChild(this.gameObject, "duifang");

        mLockBtn = PGetChild(gameObject, "suoding_botton").GetComponent<Button>();
        mLockBtn.onClick.AddListener(OnLockBtnClk);
        mLockBtnTxt = PGetChild(mLockBtn.gameObject, "Text_queren").GetComponent<Text>();



        mConfirmTradeBtn = PGetChild(gameObject, "queren_botton").GetComponent<Button>();
        mConfirmTradeBtn.onClick.AddListener(onConfirmTradeBtnClk);
        mConfirmTradeBtnTxt = PGetChild(mConfirmTradeBtn.gameObject, "Text_queren").GetComponent<Text>();


        mCancelTradeBtn = PGetChild(gameObject, "quxiao_botton").GetComponent<Button>();
        mCancelTradeBtn.onClick.AddListener(OnCancelTradeBtnClk);

        //设置锁定图片  
        mMyLock = PGetChild(mMyBag, "suoding_di");
        mOtherLock = PGetChild(mOtherBag, "suoding_di");

        //锁定手势
        mMyLockHand = PGetChild(gameObject, "zj");
        mOtherLockHand = PGetChild(gameObject, "df");

        //交易金币输入
        mGoldIpf = PGetChild(mMyBag, "InputField").GetComponent<InputField>();
        // The integer-only content type keeps the field's text in a form that ToInt reads in
        // OnGoldNumChg and DoLock.
        mGoldIpf.contentType = InputField.ContentType.IntegerNumber;
        mGoldIpf.onValueChange.AddListener(OnGoldNumChg);
        mOtherGoldTxt = PGetChild(PGetChild(mOtherBag, "jinbi"), "Text").GetComponent<Text>();

        //交易窗口格子
        mbox = new GameObject[4];
        mboxicon = new Image[4];
        mItemNum = new Text[4];
        mItemName = new Text[4];
        motherbox = new GameObject[4];
        motherboxicon = new Image[4];
        motherItemNum = new Text[4];
        motherItemName = new Text[4];

        mbox[0] = PGetChild(mMyBag, "gezi01");
        mbox[1] = PGetChild(mMyBag, "gezi02");
        mbox[2] = PGetChild(mMyBag, "gezi03");
        mbox[3] = PGetChild(mMyBag, "gezi04");
        for (int i = 0; i < 4; i++)
        {
            mboxicon[i] = PGetChild(mbox[i], "icon").GetComponent<Image>();
            mItemNum[i] = PGetChild(mbox[i], "Text01").GetComponent<Text>();
            mItemName[i] = PGetChild(mbox[i], "Text").GetComponent<Text>();
        }

        motherbox[0] = PGetChild(mOtherBag, "gezi01");
        motherbox[1] = PGetChild(mOtherBag, "gezi02");
        motherbox[2] = PGetChild(mOtherBag, "gezi03");
        motherbox[3] = PGetChild(mOtherBag, "gezi04");
        for (int i = 0; i < 4; i++)
        {
            motherboxicon[i] = PGetChild(motherbox[i], "icon").GetComponent<Image>();
            motherItemNum[i] = PGetChild(motherbox[i], "Text01").GetComponent<Text>();
            motherItemName[i] = PGetChild(motherbox[i], "Text").GetComponent<Text>();
        }

        mIsInit = false;
    }

    /// <summary>
    /// Starts each session from a clean state. It clears both offer lists and the cancel, lock and
    /// confirm flags, and it resets the slots before the bag is requested. The slot components are
    /// added only once, because a second AddComponent pass would append four more boxes to each
    /// slot list.
    /// </summary>
    protected override void OnOpenUI()
    {
        PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradeWindowItemDataList.Clear();
        PCompSingleTon<DATA_PlayerInfo>.GetIns.mOtherTradeDataList.Clear();
        misCancel = false;
        misMyLock = false;
        misOtherLock = false;
        misOtherConfirm = false;//对方确认交易

        //交易窗口初始化
        resetMyTradeWindow();

        if (!mIsInit)
        {
            StartCoroutine(InitUIBoxes());
        }
        else
        {
            JsonData msg = new JsonData();
            // After the first open, setup is skipped and request 17 goes out at once; InitUIBoxes
            // sends the same request after its setup.
            PCompSingleTon<GameClient>.GetIns.SendHttpReq(17, msg);
        }
    }


    /// <summary>
    /// Setting mGoldIpf.text to "0" also raises OnGoldNumChg, which resets mTradeGold to 0.
    /// </summary>
    public void UpdateInfoUI()
    {
        //对方玩家姓名
        mOtherPlayerNameTxt.text = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradePlayerName;
        //交易金币值清空
        mGoldIpf.text = "0";
        mOtherGoldTxt.text = "0";
    }

    public void UpadteTradeWindowUI()
    {
        StartCoroutine(ChangeMyTradeWindowUI());
    }
    /// <summary>
    /// StartCoroutine runs the body up to its first yield at once, so the slots are redrawn during
    /// the call and the end-of-frame wait only ends the coroutine. Each slot is hidden first, so an
    /// item removed from the list leaves its slot empty. The list is indexed against the four
    /// slots, so it must hold at most four entries.
    /// </summary>
    IEnumerator ChangeMyTradeWindowUI()
    {

        for (int i = 0; i < 4; i++)
        {
            PGameObjectExtend.GSetActive(mTradeWindowList[i].mItemIcon.gameObject, false);
            PGameObjectExtend.GSetActive(mTradeWindowList[i].mItemNum.gameObject, false);
        }
        for (int i = 0; i < PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradeWindowItemDataList.Count; i++)
        {
            mTradeWindowList[i].SetData(true, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradeWindowItemDataList[i], i);
        }

        yield return new WaitForEndOfFrame();
    }
    public void UpadteOtherTradeWindowUI()
    {
        StartCoroutine(ChangeOtherTradeWindowUI());
    }
    /// <summary>
    /// As on the own side, slots are hidden first, so a slot is cleared if the other offer
    /// shrinks.
    /// </summary>
    IEnumerator ChangeOtherTradeWindowUI()
    {
        for (int i = 0; i < 4; i++)
        {
            PGameObjectExtend.GSetActive(mOtherWindowList[i].mItemIcon.gameObject, false);
            PGameObjectExtend.GSetActive(mOtherWindowList[i].mItemNum.gameObject, false);
        }
        for (int i = 0; i < PCompSingleTon<DATA_PlayerInfo>.GetIns.mOtherTradeDataList.Count; i++)
        {
            mOtherWindowList[i].SetData(true, PCompSingleTon<DATA_PlayerInfo>.GetIns.mOtherTradeDataList[i], i);
        }

        yield return new WaitForEndOfFrame();
    }
    /// <summary>
    /// Disables the button straight away, so one click sends one request 79. Within this class only
    /// DoLock makes the button clickable again.
    /// </summary>
    void onConfirmTradeBtnClk()
    {
        JsonData msg = new JsonData();
        msg["playerBId"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradePlayerID;

        PCompSingleTon<GameClient>.GetIns.SendHttpReq(79, msg);
        mConfirmTradeBtn.interactable = false;
        mConfirmTradeBtnTxt.color = Global.SetBtnUnableTxtColor(mConfirmTradeBtnTxt);
    }

    //锁定
    void OnLockBtnClk()
    {

        // Sends the whole own offer as request 78: the gold amount plus the offer list split into
        // two arrays. It changes no UI; DoLock applies the lock visuals.
        JsonData msg = new JsonData();
        msg["playerBId"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradePlayerID;

        msg["money"] = mTradeGold;
        JsonData tempItemJson = new JsonData();
        JsonData tempFortJson = new JsonData();

        // Both are typed as arrays up front, so items and fortressKeys are arrays even when
        // nothing is added to them.
        tempItemJson.SetJsonType(JsonType.Array);
        tempFortJson.SetJsonType(JsonType.Array);
        for (int i = 0; i < PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradeWindowItemDataList.Count; i++)
        {
            // Entries whose tbId is 18 go to fortressKeys with fortressId, fortressName and num;
            // every other entry goes to items with id and num. For example, an offer of tbId 5 x3
            // and one tbId 18 entry yields one element in each array.
            if (
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradeWindowItemDataList[i].tbId.ToInt() != 18
                )
            {
                JsonData itemJsonTemp = new JsonData();
                itemJsonTemp["id"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradeWindowItemDataList[i].tbId.ToInt();
                itemJsonTemp["num"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradeWindowItemDataList[i].num.ToInt();
                tempItemJson.Add(itemJsonTemp);
            }
            else if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradeWindowItemDataList[i].tbId.ToInt() == 18)
            {
                JsonData fortTemp = new JsonData();
                fortTemp["fortressId"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradeWindowItemDataList[i].fortressId.ToInt();
                fortTemp["fortressName"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradeWindowItemDataList[i].fortressName;
                fortTemp["num"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradeWindowItemDataList[i].num.ToInt();
                tempFortJson.Add(fortTemp);

            }

        }

        msg["items"] = tempItemJson;
        msg["fortressKeys"] = tempFortJson;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(78, msg);
    }


    /// <summary>
    /// Applies the own lock: it shows the lock image and hand, freezes the gold field and the lock
    /// button, and reads the gold amount again. Confirm becomes clickable here only if misOtherLock
    /// is already true; otherwise it stays disabled, as resetMyTradeWindow left it.
    /// </summary>
    public void DoLock()
    {
        misMyLock = true;

        PGameObjectExtend.GSetActive(PUISingleTon<UI_TradeWindow>.GetIns.mMyLock, true);
        PGameObjectExtend.GSetActive(PUISingleTon<UI_TradeWindow>.GetIns.mMyLockHand, true);
        misTradeisLock = true;
        //确认交易按钮可点击
        if (misOtherLock)
        {
            mConfirmTradeBtn.interactable = true;
            mConfirmTradeBtnTxt.color = Global.SetBtnEnableTxtColor(mConfirmTradeBtnTxt);
          
        }

        mGoldIpf.interactable = false;
        mTradeGold = mGoldIpf.text.ToInt();
        mLockBtn.interactable = false;
        mLockBtnTxt.color = Global.SetBtnUnableTxtColor(mLockBtnTxt);
    }
   
    /// <summary>
    /// Clears only the own offer list, sets misCancel and sends request 80. The window is not
    /// closed here, and the partner's list is left unchanged.
    /// </summary>
    void OnCancelTradeBtnClk()
    {
        misTradeisLock = false;
        PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradeWindowItemDataList.Clear();
        misCancel = true;
        JsonData msg = new JsonData();

        msg["playerBId"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradePlayerID;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(80, msg);
    }


    //填写交易的金币
    void OnGoldNumChg(string str)
    {
        // Caps the offer at the player's money. For example, typing 500 with 300 money rewrites
        // the field to 300; that assignment raises this handler again, so mTradeGold ends at 300.
        mTradeGold = mGoldIpf.text.ToInt();
        if (mTradeGold > (int)PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.money)
        {
            mGoldIpf.text = PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.money.ToString();
        }

    }
    /// <summary>
    /// Calls resetMyTradeWindow first, which also unlocks the own side, disables confirm and
    /// empties the partner's slots. It then sets one icon per entry j: the icon comes from
    /// EquipManager when tbId is above 1000000 and from ItemManager otherwise, so tbId 1000005 uses
    /// the equipment table. Only icons are set here; the count and name texts stay empty from the
    /// reset.
    /// </summary>
    public void chooseaddtotrade()
    {
        resetMyTradeWindow();
        for (int i = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradeWindowItemDataList.Count, j = 0; j < i; j++)
        {
            PGameObjectExtend.GSetActive(mboxicon[j].gameObject, true);
            if ((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradeWindowItemDataList[j].tbId > 1000000)
            {
                mboxicon[j].sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(Singleton<EquipManager>.Instance.GetItem((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradeWindowItemDataList[j].tbId).Icon);
            }
            else
            {
                mboxicon[j].sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(Singleton<ItemManager>.Instance.GetItem((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradeWindowItemDataList[j].tbId).Icon);
            }
        }
    }
    //玩家固定的4个交易物品
    private void resetMyTradeWindow()
    {
        // Restores the unlocked state for both sides: all eight slot icons are hidden and their
        // texts emptied, the lock button and gold field become usable, confirm is disabled, and
        // both lock markers are hidden. misOtherLock is not changed here.
        mTradeNum = 0;
        for (int i = 0; i < 4; i++)
        {
            PGameObjectExtend.GSetActive(mboxicon[i].gameObject, false);
            mItemNum[i].text = string.Empty;
            mItemName[i].text = string.Empty;
        }
        for (int i = 0; i < 4; i++)
        {
            PGameObjectExtend.GSetActive(motherboxicon[i].gameObject, false);
            motherItemNum[i].text = string.Empty;
            motherItemName[i].text = string.Empty;
        }

        mLockBtn.interactable = true;
        mLockBtnTxt.color = Global.SetBtnEnableTxtColor(mLockBtnTxt);

        PGameObjectExtend.GSetActive(mMyLock, false);
        PGameObjectExtend.GSetActive(mMyLockHand, false);
        mGoldIpf.interactable = true;
        misTradeisLock = false;

        mConfirmTradeBtn.interactable = false;
        mConfirmTradeBtnTxt.color = Global.SetBtnUnableTxtColor(mConfirmTradeBtnTxt);
        PGameObjectExtend.GSetActive(mOtherLock, false);
        PGameObjectExtend.GSetActive(mOtherLockHand, false);
    }
    //同意交易
    public void StartToTrade()
    { 
       
        // Sends request 77 with only the partner id and changes no local state.
        JsonData msg = new JsonData();

        msg["playerBId"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradePlayerID;
   
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(77, msg);

      
    }
    //拒绝交易
    public void RefuseToTrade()
    {
        // Same shape as StartToTrade, but sends request 86.
        JsonData msg = new JsonData();

        msg["playerBId"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradePlayerID;

        PCompSingleTon<GameClient>.GetIns.SendHttpReq(86, msg);

    }



    #region 背包

    //初始化物品格子数量--每屏固定个数--当物品滑动时设置物品的位置和内容
    IEnumerator InitUIBoxes()
    {
        //根据预设数量--创建物品容器UI对象
        for (int i = 0; i < mInitNum; i++)
        {
            // Creates mInitNum (25) inactive bag boxes under the grid. UpdateCallback lends them
            // to elements as they scroll into view, so at most 25 elements can be shown at once.
            GameObject temp = PResMgr.GetObj("uiwidget__jy_bb_gezi01");
            temp.transform.SetParent(mBagGrid.transform, false);
            UI_TradeBox tempui = temp.AddComponent<UI_TradeBox>();
            temp.SetActive(false);
            mBagUIList.Add(tempui);
        }

        //交易窗口格子
        for (int i = 0; i < 4; i++)
        {
            // Adds slot components to the objects found in FindObj, giving each window list four
            // entries in the order gezi01 to gezi04.
            UI_TradeWindowBox tempcom = mbox[i].AddComponent<UI_TradeWindowBox>();
            mTradeWindowList.Add(tempcom);
        }
        for (int i = 0; i < 4; i++)
        {
            UI_TradeWindowBox tempcom = motherbox[i].AddComponent<UI_TradeWindowBox>();
            mOtherWindowList.Add(tempcom);
        }
        yield return new WaitForEndOfFrame();

        // The bag request goes out only after the boxes and slot components exist and one frame
        // has passed.
        mIsInit = true;
        JsonData msg = new JsonData();
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(17, msg);
    }
    public void UpdateBagUI()
    {
        mIsUIUpDone = false;

        StartCoroutine(InitMyBagUI());

    }
    //初始化背包物品
    IEnumerator InitMyBagUI()
    {
        //声明物品数量--差值
        int tempcount = PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList.Count - mBagElementsList.Count - mBagElementsPoolList.Count;
        //如果大于--添加到池子里
        if (tempcount >= 0)
        {
            // The first pass tops up the pool so that active plus pooled elements cover the bag.
            // For example, pack 30, active 20 and pool 5 gives 5 new elements, making the pool 10.
            // If the bag is smaller, nothing is created or freed here.
            for (int i = 0; i < tempcount; i++)
            {
                UI_TradeElement tempui = new UI_TradeElement();
                mBagElementsPoolList.Add(tempui);

            }
        }
        //声明物品数量--差值
        tempcount = PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList.Count - mBagElementsList.Count;
        //如果大于--从池子里取出
        if (tempcount >= 0)
        {
            // The second pass moves the difference from the front of one list to the other.
            // Continuing the example, 10 leave the pool, giving 30 active and none pooled; with
            // pack 12 and 20 active, 8 go back to the pool instead.
            for (int i = 0; i < tempcount; i++)
            {
                mBagElementsList.Add(mBagElementsPoolList[0]);
                mBagElementsPoolList.RemoveAt(0);
            }
        }
        else
        {//否则--添加到池子里
            for (int i = 0; i < -tempcount; i++)
            {
                mBagElementsPoolList.Add(mBagElementsList[0]);
                mBagElementsList.RemoveAt(0);
            }
        }

        //隐藏物品元素
        for (int i = 0; i < mBagElementsList.Count; i++)
        {
            // Each active element releases its display and every box is marked free, so culling
            // starts again from no shown elements.
            mBagElementsList[i].HideUI();
        }
        //将物品UI对象状态置为初始化
        for (int i = 0; i < mBagUIList.Count; i++)
        {
            mBagUIList[i].gameObject.SetActive(false);
            mBagUIList[i].mIsUsing = false;
        }

        //重置物品列表孩子
        yield return new WaitForEndOfFrame();
        // Layout runs only after the end-of-frame wait, and mIsUIUpDone is set afterward so
        // culling resumes against the new positions.
        ResetGridChild();
        mIsUIUpDone = true;
    }
    //设置物品容器的位置和数据内容
    void ResetGridChild()
    {
        // tempint keeps the last row index after the loop, and the grid height below is based on
        // it.
        int tempint = 0;
        for (int i = 0; i < mBagElementsList.Count; i++)
        {
            //第几行
            tempint = i / 5;
            // Rows of five, each element centred in its cell and growing downward: element 7 is
            // row 1, column 2, at (325, -195).
            mBagElementsList[i].mPos = new Vector3((i - tempint * 5) * mCellSize.x + mCellSize.x / 2f, -tempint * mCellSize.y - mCellSize.y / 2f, 0);
            //根据背包物品数据刷新物品内容
            mBagElementsList[i].SetData(PCompSingleTon<DATA_PlayerInfo>.GetIns.mPackItemDataList[i]);
        }
        // Eight elements end on row 1, giving a height of 260. With no elements tempint stays 0,
        // and the height is one cell.
        mBagGrid.sizeDelta = new Vector2(mBagGrid.sizeDelta.x, mCellSize.y * (tempint + 1));
    }

    //获取可用的物品UI容器对象
    UI_TradeBox GetUsableUI()
    {

        // Returns the first box not marked in use, or null when all boxes are taken.
        for (int i = 0; i < mBagUIList.Count; i++)
        {
            if (!mBagUIList[i].mIsUsing)
                return mBagUIList[i];
        }

        return null;
    }


    /// <summary>
    /// Culls bag elements each frame: an element is shown within 1.5 cells (195) either side of the
    /// grid's parent origin and hidden beyond that. With no scroll, row 0 (pos.y -65) gives 65 and
    /// is shown, while row 1 (pos.y -195) gives exactly 195 and stays hidden because the bound is
    /// strict. Checking mIsShow first makes each show or hide happen once.
    /// </summary>
    protected override void UpdateCallback()
    {
        if (!IsShow)
            return;

        if (!mIsInit)
            return;
        if (!mIsUIUpDone)
            return;

        for (int i = 0; i < mBagElementsList.Count; i++)
        {
            mTempfloat = -(mBagElementsList[i].mPos.y + mBagGrid.localPosition.y);
            //超出范围
            if (mTempfloat < -mCellSize.y * 1.5f)
            {
                //隐藏
                if (mBagElementsList[i].mIsShow)
                {
                    mBagElementsList[i].HideUI();
                }
            }
            else if (mTempfloat < mCellSize.y * 1.5f)
            {
                //进入范围显示
                if (!mBagElementsList[i].mIsShow)
                {
                    mBagElementsList[i].SetUI(GetUsableUI());
                }
            }
            //超出范围
            else
            {
                //隐藏
                if (mBagElementsList[i].mIsShow)
                {
                    mBagElementsList[i].HideUI();
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Sends request 17 with an empty payload on close, as OnOpenUI does on later opens.
    /// </summary>
    protected override void OnCloseUI()
    {
        JsonData msg = new JsonData();

        PCompSingleTon<GameClient>.GetIns.SendHttpReq(17, msg);
    }
}
