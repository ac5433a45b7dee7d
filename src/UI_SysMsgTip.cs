/*
 * Keeps a fixed pool of system message items stacked upward from a base position. InitUI must run
 * before ShowMessage, because it fills the pool with mMaxTipCount hidden items. ShowMessage
 * re-shows an item that already holds the same text. Otherwise it moves every active item up one
 * slot, retires any item that reaches the slot count, and shows the new text at the base position
 * in a free item.
 */
using UnityEngine;

using System.Collections.Generic;

public class UI_SysMsgTip : PUISingleTon<UI_SysMsgTip>
{
    List<UI_SysMsgTipItem> mTipItemList;
    public int mMaxTipCount = 5;
    public int mMaxShowTime = 3;

    public Vector3 mBasePos = new Vector3(0, 200, 0);
    public Vector3 mDeltaPos = new Vector3(0, 45, 0);
    UI_SysMsgTipItem mCurShowTipItem;

    protected override void AwakeCallback()
    {
        SetUILayer(EUIlayer.Top);
        SetNotDestroy();
        SetUseInput(false);

        mTipItemList = new List<UI_SysMsgTipItem>();
    }

	//用于热更后调用
	public void InitUI()
	{
		for (int i = 0; i < mMaxTipCount; ++i)
		{
			GameObject obj = PResMgr.GetObj("uiwidget__xt_tishi");
			obj.transform.SetParent(this.transform, false);
			UI_SysMsgTipItem item = obj.AddComponent<UI_SysMsgTipItem>();
			item.mIsInUse = false;
			item.transform.localPosition = mBasePos;
			item.gameObject.SetActive(false);
			mTipItemList.Add(item);
		}
    }

    public void ShowMessage(int strid)
    {
        ShowMessage(Singleton<Table.StrDicManager>.Instance.GetItem(strid).Str);
    }

    public void ShowMessage(string msgstr)
    {
        for (int i = 0; i < mMaxTipCount; ++i)
        {
            // Duplicate text is not stacked again: the existing item is re-shown in place and
            // nothing moves.
            if (mTipItemList[i].mIsInUse && mTipItemList[i].mTipStr == msgstr)
            {
                mTipItemList[i].ReShow();
                return;
            }
        }
	
        for (int i = 0; i < mMaxTipCount; ++i)
        {
            if (mTipItemList[i].mIsInUse)
            {
                mTipItemList[i].mIndex += 1;
                mTipItemList[i].transform.localPosition += mDeltaPos;
                // Example with five slots: an item at index 4 moves to 5, is hidden and becomes
                // free, so at most five items are visible at once.
                if (mTipItemList[i].mIndex >= mMaxTipCount)
                {
                    mTipItemList[i].mIsInUse = false;
                    mTipItemList[i].mIndex = 0;
                    mTipItemList[i].gameObject.SetActive(false);
                    mCurShowTipItem = mTipItemList[i];
                }
            }
            else
            {
                // The last free or retired item found in list order becomes the one used for the
                // new message.
                mCurShowTipItem = mTipItemList[i];
            }
        }

        mCurShowTipItem.transform.localPosition = mBasePos;
        mCurShowTipItem.Show(msgstr);
    }
}
