/*
 * Keeps a scrolling list of rows in step with the player's synthesis item list in DATA_PlayerInfo.
 * InitUIs has to run first to create the lists and find the grid, count text and back button.
 * UpDateUI starts a coroutine that adds or destroys rows to match the data count, waits for the
 * end of the frame, fills each row from the item at the same position and sizes the grid. The
 * panel is shown and hidden by scale, and the back button also reopens the terminal panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// 合成界面分成两个部分一个为当前页面，一个为合成列表，此处显示合成列表
/// </summary>
public class UI_SynthesizeList : PUIBase
{
    List<UI_SynthesizeItem> mUIItemList;
    List<UI_SynthesizeElement> mSynEPoolList;//合成元素池
    List<UI_SynthesizeElement> mSynElementList;//合成图标的素材列表，现实在UIItem上

    public GameObject mSynthesizeList;
    RectTransform mMoveGrid;
    Button mListBackBtn;
    Text mBibleNumTxt;


    public bool mIsShow;

    public void InitUIs()
    {
        mUIItemList = new List<UI_SynthesizeItem>();
        mSynEPoolList = new List<UI_SynthesizeElement>();
        mSynElementList = new List<UI_SynthesizeElement>();

        mMoveGrid = PGetChild(this.gameObject, "grid").GetComponent<RectTransform>();
        mListBackBtn = PGetChild(this.gameObject, "ButtonBack").GetComponent<Button>();
        mListBackBtn.onClick.AddListener(closeSelf);
        mBibleNumTxt = PGetChild(this.gameObject, "shuliang").GetComponent<Text>();
    }


    public void UpDateUI()
    {
        StartCoroutine(UpdateItemList());
        UpdateNum();
    }

    IEnumerator UpdateItemList()
    {
        // A positive difference creates rows from the resource and a negative one destroys rows
        // from the front; e.g. 3 rows and 5 items create 2.
        int tempcount = PCompSingleTon<DATA_PlayerInfo>.GetIns.mSynthesizeItemList.Count - mUIItemList.Count;
        if (tempcount > 0)
        {
            for (int i = 0; i < tempcount; ++i)
            {
                GameObject tempobj = PResMgr.GetObj("uiwidget__beibao_wupin_lie");
                tempobj.transform.SetParent(mMoveGrid, false);
                UI_SynthesizeItem tempcomp = tempobj.AddComponent<UI_SynthesizeItem>();
                tempcomp.OnItemPreClk = ResetChosedShow;
                mUIItemList.Add(tempcomp);
            }
        }
        else if (tempcount < 0)
        {
            tempcount = -tempcount;
            for (int i = 0; i < tempcount; ++i)
            {
                GameObject.Destroy(mUIItemList[0].gameObject);
                mUIItemList.RemoveAt(0);
            }
        }

        // Filling and sizing wait until the end of the frame in which the rows were created.
        yield return new WaitForEndOfFrame();

        RefreshUIListData();

        // Fixed height of 106 per row: 4 rows give a grid 424 high.
        mMoveGrid.sizeDelta = new Vector2(mMoveGrid.sizeDelta.x, mUIItemList.Count * 106);
    }

    void RefreshUIListData()
    {
        for (int i = 0; i < mUIItemList.Count; ++i)
        {
            // Relies on the row count matched to the data count above, so row i shows item i.
            mUIItemList[i].SetData(PCompSingleTon<DATA_PlayerInfo>.GetIns.mSynthesizeItemList[i]);
        }
    }

    public void UpdateNum()
    {
        mBibleNumTxt.text = PCompSingleTon<DATA_PlayerInfo>.GetIns.mSynthesizeItemList.Count.ToString();
    }

    public void OpenSelf()
    {
        JsonData data = new JsonData();
        PCompSingleTon<GameClient>.GetIns.SendHttpReq((int)EReqType.QuerySythesisAllMaterial,data);
        // Only requests the data and shows the panel; the rows are not refreshed here.
        if (!this.gameObject.activeSelf)
            this.gameObject.SetActive(true);
        this.transform.localScale = Vector3.one;
        mIsShow = true;
    }

    void closeSelf()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);
        CloseSelf();
    }

    /// <summary>
    /// Passing false hides the panel without reopening the terminal panel.
    /// </summary>
    public void CloseSelf(bool val = true)
    {
        this.transform.localScale = Vector3.zero;
        mIsShow = false;
        if(val)
            OnCloseSelf();
    }

    void OnCloseSelf()
    {
        PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.OpenSelf();
    }

    /// <summary>
    /// Hooked as each row's OnItemPreClk; clears the chosen display on all rows.
    /// </summary>
    void ResetChosedShow()
    {
        for (int i = 0; i < mUIItemList.Count; ++i)
        {
            mUIItemList[i].ResetChoseShow();
        }
    }
}
