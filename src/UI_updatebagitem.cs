/*
 * Fills the bag strip with one button per building and keeps the strip wide enough for its
 * children. On wake it creates NumOfBld prefab copies named item1 onward under the bag, then
 * attaches UI_itemdrop to each and keeps them in mitemList. Each update compares the bag's child
 * count with the recorded count and resizes the strip by one 179-unit slot.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_updatebagitem : PUISingleTon<UI_updatebagitem> {

    /// <summary>
    /// 货架展示栏
    /// </summary>

    //货架子物体列表
    public List<UI_itemdrop> mitemList;
    /// <summary>
    /// Number of slots visible without scrolling. Only items beyond this widen the strip.
    /// </summary>
    public int mShowitemNum = 4;

    //UI物体
    private GameObject BuildingButton;
    private GameObject mBag;
    private Scrollbar mScrollbar;

    //背包内物体计数
    private int mNumOfBld;

    //预制体路径
    private string BuildingButtonPath = "TestUI/BuildingButton";

    protected override void AwakeCallback()
    {
        mNumOfBld = AllData.NumOfBld;
        FindObj();
        Initmybag();
    }


    //UI物体查找
    void FindObj()
    {
        BuildingButton = Resources.Load(BuildingButtonPath, typeof(GameObject)) as GameObject;
        mBag = transform.FindChild("bag").gameObject;
        mScrollbar = transform.FindChild("Scrollbar").GetComponent<Scrollbar>();
    }
    

    //初始化背包内物体
    void Initmybag()
    {

        mitemList = new List<UI_itemdrop>();
        if (mNumOfBld > mShowitemNum)
        {
            // Width grows by 179 per extra item, and the strip shifts right by half that growth:
            // with 11 items and 4 shown it widens by 1253 and moves 626.5.
            mBag.GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x + (mNumOfBld - mShowitemNum) * 179, GetComponent<RectTransform>().sizeDelta.y);
            mBag.GetComponent<RectTransform>().Translate(new Vector3((mNumOfBld - mShowitemNum) * 179 / 2f,0, 0));
            
        }


        for (int i = 1; i <= mNumOfBld; i++){
            GameObject itemtest = Instantiate(BuildingButton);
            itemtest.transform.SetParent(mBag.transform, false);
            itemtest.name = "item" + i.ToString();
        }
        // Buttons are looked up by the names set in the loop above, so those names must stay item1
        // to itemN.
        for (int i = 1; i <= mNumOfBld; i++){
            UI_itemdrop UIitem = PGameObjectExtend.GetChild(gameObject, "item" + i.ToString(), true).AddComponent<UI_itemdrop>();
            mitemList.Add(UIitem);
        }
    }

    protected override void UpdateCallback()
    {
        int cout = mBag.transform.childCount;
        // Children leave the bag while being dragged and return when a placement fails. Each
        // change moves the strip by half a slot to match the one-slot resize.
        if (mNumOfBld < cout && cout > mShowitemNum)
        {
            mBag.GetComponent<RectTransform>().sizeDelta = new Vector2(mBag.GetComponent<RectTransform>().sizeDelta.x + 179, mBag.GetComponent<RectTransform>().sizeDelta.y);
            mNumOfBld = cout;
            mBag.GetComponent<RectTransform>().Translate(new Vector3(179 / 2f, 0, 0));
        }
        if(mNumOfBld > cout && cout >= mShowitemNum)
        {
            mBag.GetComponent<RectTransform>().sizeDelta = new Vector2(mBag.GetComponent<RectTransform>().sizeDelta.x - 179, mBag.GetComponent<RectTransform>().sizeDelta.y);
            mNumOfBld = cout;
            mBag.GetComponent<RectTransform>().Translate(new Vector3(-179 / 2f, 0, 0));
        }
    }
}
