/*
 * Drives one build card. An upward drag lifts the card, and dragging it out of the area that
 * UI_MainStationCopy.CheckInRect checks starts a temporary building through StationCopyCtrl.
 * OnPointerUp then either keeps the placement when ApplyCreateBuild succeeds or rolls it back with
 * OnCancelDragOut. OnDragSuc consumes one unit. mBagInfo.count is decremented only in OnDragSuc;
 * until then the card shows count minus one.
 */
using System.Collections.Generic;
using Table;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_BuildItem : PUIBase, IPointerDownHandler, IPointerUpHandler, IDragHandler
{

    private RectTransform mRect;
    private float mInitHeight;
    private float mMoveDis;
    private bool mIsDragOut;
    public stCreateBuildInfo mBagInfo;
    public int mID;
    private Text mName;
    private Text mNum;
    private Text mExplain;
    private Image mBuildImage;

    /// <summary>
    /// Starts at 166 but Awake replaces it with the rect width. It drops to 0 while the last unit
    /// is hidden and is restored on cancel.
    /// </summary>
    public float mWight = 166;
    public bool mIsShow = true;


    protected override void AwakeCallback()
    {
        mRect = gameObject.GetComponent<RectTransform>();
        mInitHeight = mRect.localPosition.y;
        mWight = mRect.sizeDelta.x;
        FindObj();
    }

    private void FindObj()
    {
        mName = PGetChild(gameObject, "Text").GetComponent<Text>();
        mNum = PGetChild(gameObject, "Text01").GetComponent<Text>();
        mExplain = PGetChild(gameObject, "Text02").GetComponent<Text>();
        mBuildImage = PGetChild(gameObject, "icon").GetComponent<Image>();
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (mIsDragOut)
        {
            return;
        }

        // A horizontal move of more than 2 pixels in a frame snaps the card back to its rest
        // height. Otherwise each upward delta adds twice its size to the lift, which is applied
        // only while it stays under a third of the card height. For example, with a height of 150
        // the card follows up to 50, then stops while mMoveDis keeps growing.
        if (eventData.delta.x > 2 || eventData.delta.x < -2)
        {
            if (mMoveDis != 0)
            {
                mMoveDis = 0;
                mRect.localPosition = new Vector3(mRect.localPosition.x, mInitHeight, 0);
            }
        }
        else
        {
            if (eventData.delta.y > 0)
            {
                mMoveDis += eventData.delta.y * 2;
                if (mMoveDis < mRect.sizeDelta.y / 3)
                {
                    mRect.localPosition = new Vector3(mRect.localPosition.x, mMoveDis + mInitHeight, 0);
                }
            }

        }

        // The drag-out fires once, when CheckInRect first returns false. After that, drag events
        // return at the top, so OnSelfItemDrag stops receiving deltas.
        if (!PUISingleTon<UI_MainStationCopy>.GetIns.CheckInRect())
        {
            mIsDragOut = true;
            OnDragOut();
        }
        PUISingleTon<UI_MainStationCopy>.GetIns.OnSelfItemDrag(eventData.delta * 2);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        mMoveDis = 0;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (mIsDragOut)
        {
            // A true result leaves the card dragged out; only a false result rolls back and clears
            // the build state.
            if (!PCompSingleTon<StationCopyCtrl>.GetIns.ApplyCreateBuild())
            {
                OnCancelDragOut();
                PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCreateBuildState = ECreateBuildState.NonBuild;
            }
        }
        else
        {
            OnCancelDragOut();
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCreateBuildState = ECreateBuildState.NonBuild;
        }
    }

    void OnDragOut()
    {
        // When this is the last unit, the card is collapsed to zero scale and zero width and the
        // list is laid out again, but it is not destroyed, so a cancel can bring it back.
        if (mBagInfo.count - 1 <= 0)//隐藏
        {
            mRect.localScale = Vector3.zero;
            mWight = 0;
            PUISingleTon<UI_MainStationCopy>.GetIns.ResetUIList();
        }
        mRect.localPosition = new Vector3(mRect.localPosition.x, mInitHeight, 0);
        mNum.text = (mBagInfo.count - 1).ToString();

        PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurChoseUI = this;
        PCompSingleTon<StationCopyCtrl>.GetIns.CreateTempBuild();
    }

    public void OnCancelDragOut()
    {
        mIsDragOut = false;
        mRect.localPosition = new Vector3(mRect.localPosition.x, mInitHeight, 0);
        mNum.text = mBagInfo.count.ToString();

        if (mBagInfo.count - 1 <= 0)
        {
            mRect.localScale = Vector3.one;
            mWight = mRect.sizeDelta.x;
            PUISingleTon<UI_MainStationCopy>.GetIns.ResetUIList();
        }
    }

    public void OnDragSuc()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_jz_js", false);
        mIsDragOut = false;
        // The count changes only here. At zero the card is removed from the list, the list is laid
        // out again and the object is destroyed.
        mBagInfo.count--;
        if (mBagInfo.count <= 0)
        {
            PUISingleTon<UI_MainStationCopy>.GetIns.mBuildItemUIList.Remove(this);
            PUISingleTon<UI_MainStationCopy>.GetIns.ResetUIList();
            Destroy(gameObject);
        }
    }
    
    public void SetData(stCreateBuildInfo info)
    {
        mBagInfo = info;
        mName.text = mBagInfo.tbInfo.Name;
        mNum.text = mBagInfo.count.ToString();
        mExplain.text = mBagInfo.tbInfo.Name;
        mBuildImage.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(mBagInfo.tbInfo.Icon);
    }

    public void SetShow()
    {
        mIsShow = true;
        gameObject.SetActive(true);
    }

    public void SetHide()
    {
        mIsShow = false;
        gameObject.SetActive(false);
    }
   
}
