/*
 * Shows battle-progress entries as a vertical list inside a scroll frame, reusing a fixed pool of
 * mInitUICount (100) item objects built at Awake from WindowUIManager's prefab. UpDateUI first
 * moves items between the pool and MoveGrid until the visible count equals mBattleProgressCount,
 * then fills them from mBattleChatInfoList, stacking them top-down and sizing the grid to their
 * total height. Both steps only act when mPublicChatChannel is 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_BattleProgressPanel : PUIBase
{
    //战斗进度显示的值
    private List<UI_BattleProgressInfo> mPublicChatInfoList;
    //可重用的池
    private List<UI_BattleProgressInfo> mPublicChatInfoPoolList;
    //整个公共聊天界面位置
    private GameObject mMsgArea;
    //移动组件位置
    private RectTransform mMoveGridRect;
    //ScrollRect
    private ScrollRect mScrollRect;
    //ScrollRect
    private RectTransform mScrollRectTrans;
    //可重用的池的根子节点
    private GameObject mPoolRoot;
    //是否开启
    public bool mIsOpen;
    //增加UI
    private int mAddUICount;
    //减去UI
    private int mRemoveUICount;
    //界面高度
    private float mPanelHeight;
    //界面跳出的条件
    private float mPanelPosY;
    //初始化出来的UI数量
    private int mInitUICount = 100;

    //初始化
    protected override void AwakeCallback()
    {
        //数据列表
        mPublicChatInfoList = new List<UI_BattleProgressInfo>();
        //类似池子的东西
        mPublicChatInfoPoolList = new List<UI_BattleProgressInfo>();

        mPoolRoot = PGetChild(this.gameObject, "PoolRoot");

        //获取UI可移动的区域
        mMsgArea = this.gameObject;
        //循环显示的界面
        mMoveGridRect = PGetChild(this.gameObject, "MoveGrid").GetComponent<RectTransform>();
        //scroll界面
        mScrollRect = PGetChild(this.gameObject, "Frame").GetComponent<ScrollRect>();
        //scroll界面
        mScrollRectTrans = mScrollRect.GetComponent<RectTransform>();

        InitListUI();
    }

    //初始化UI
    private void InitListUI()
    {
        // The pool is filled once here. Items later only move between the pool and the visible
        // list, so their combined count stays at mInitUICount.
        for (int i = 0; i < mInitUICount; i++)
        {
            GameObject tUIPerfab = GameObject.Instantiate<GameObject>(PCompSingleTon<WindowUIManager>.GetIns.mPublicChatItemUI);
            tUIPerfab.transform.SetParent(mPoolRoot.transform, false);
            // Each instance gets its UI_BattleProgressInfo component at runtime and starts
            // inactive under PoolRoot.
            UI_BattleProgressInfo tPublicChatInfo = tUIPerfab.AddComponent<UI_BattleProgressInfo>();
            tUIPerfab.SetActive(false);
            mPublicChatInfoPoolList.Add(tPublicChatInfo);
        }
    }

    //打开战斗过程界面
    public void OpenBattleProgress()
    {
        this.gameObject.SetActive(true);
        mIsOpen = true;
        //刷新界面
        UpDateUI();
    }

    //每次刷新界面调用
    public void UpDateUI()
    {
        RefreshListUI();
        RefreshListUIData();

    }

    //刷新UI
    private void RefreshListUI()
    {
        // Both counters are reset on every call; when the channel isn't 0 they stay at zero and
        // the visible list is left unchanged.
        mAddUICount = 0;
        mRemoveUICount = 0;
        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatChannel == 0)
        {
            if (mPublicChatInfoList.Count < PCompSingleTon<DATA_ChatContactInfo>.GetIns.mBattleProgressCount)
            {
                // For example, 3 visible items and a count of 5 give mAddUICount 2, each taken
                // from the front of the pool.
                mAddUICount = PCompSingleTon<DATA_ChatContactInfo>.GetIns.mBattleProgressCount - mPublicChatInfoList.Count;
            }
            else
            {
                mRemoveUICount = mPublicChatInfoList.Count - PCompSingleTon<DATA_ChatContactInfo>.GetIns.mBattleProgressCount;
            }
        }

        //增加UI
        if (mAddUICount > 0)
        {
            for (int i = 0; i < mAddUICount; i++)
            {
                mPublicChatInfoPoolList[0].gameObject.SetActive(true);
                mPublicChatInfoPoolList[0].transform.SetParent(mMoveGridRect.transform, false);
                mPublicChatInfoList.Add(mPublicChatInfoPoolList[0]);
                mPublicChatInfoPoolList.RemoveAt(0);
            }
        }
        //删除UI
        if (mRemoveUICount > 0)
        {
            // Items are removed from the front of the visible list. For example, 5 visible and a
            // count of 3 send the first two back to the end of the pool.
            for (int i = 0; i < mRemoveUICount; i++)
            {
                mPublicChatInfoList[0].gameObject.SetActive(false);
                mPublicChatInfoList[0].transform.SetParent(mPoolRoot.transform, false);
                mPublicChatInfoPoolList.Add(mPublicChatInfoList[0]);
                mPublicChatInfoList.RemoveAt(0);
            }
        }
    }

    //显示数据
    private void RefreshListUIData()
    {
        mPanelHeight = 0f;
        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatChannel == 0)
        {
            int tIndew = 0;
            // Item i shows data entry i, so the data list must not be longer than the visible list
            // that RefreshListUI sized to mBattleProgressCount.
            for (int i = 0; i < PCompSingleTon<DATA_ChatContactInfo>.GetIns.mBattleChatInfoList.Count; i++)
            {
                mPublicChatInfoList[tIndew].SetData(PCompSingleTon<DATA_ChatContactInfo>.GetIns.mBattleChatInfoList[i]);
                // Each item sits below the previous ones at y equal to minus their summed heights.
                // For example, heights 40 and 60 give y 0 and -40 and a total height of 100.
                mPublicChatInfoList[tIndew].transform.localPosition = new Vector3(0, -mPanelHeight, 0);
                mPanelHeight += mPublicChatInfoList[tIndew].mCompHeight;

                tIndew++;
            }
        }


        mMoveGridRect.sizeDelta = new Vector2(mMoveGridRect.sizeDelta.x, mPanelHeight);

        //数据图的边缘
        mPanelPosY = mMoveGridRect.sizeDelta.y - mScrollRectTrans.rect.height;

        // The overflow is content height minus frame height. For example, 500 minus 300 moves the
        // grid up by 200, while content shorter than the frame leaves it at zero.
        if (mPanelPosY > 0)
        {
            mMoveGridRect.localPosition = new Vector3(0, mPanelPosY, 0);
        }
        else
        {
            mMoveGridRect.localPosition = Vector3.zero;
        }
    }

    //关闭战斗进度界面
    public void CloseBattleProgress()
    {
        // Closing deactivates the object, and OpenBattleProgress reactivates it and rebuilds the
        // list.
        this.gameObject.SetActive(false);
        mIsOpen = false;
    }
}
