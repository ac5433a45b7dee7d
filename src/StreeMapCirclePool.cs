/*
 * Keeps reusable circle objects parented under this transform on layer 9. Each one is built from
 * StreeMapManager.CreateNewLine with a StreeMapCircleObject added. Init creates the list, so it
 * must run before GetCircle or ReBackCircle.
 */
using UnityEngine;
using System.Collections.Generic;

public class StreeMapCirclePool : MonoBehaviour
{
    public int InitNum = 100;
    private StreeMapCircleObject mTempCircle;
    private List<StreeMapCircleObject> mCirclePoolList;
    public void Init()
    {
        mCirclePoolList = new List<StreeMapCircleObject>();
        for (int i = 0; i < InitNum; i++)
        {
            GameObject tNewLine = StreeMapManager.GetIns.CreateNewLine();
            tNewLine.transform.SetParent(this.transform, false);
            tNewLine.layer = 9;
            mTempCircle = tNewLine.AddComponent<StreeMapCircleObject>();
            mCirclePoolList.Add(mTempCircle);
        }
    }

    public StreeMapCircleObject GetCircle()
    {
        // Hands out the front entry. When the list is empty, a new circle is built instead, and it
        // joins the pool only if it is later passed to ReBackCircle.
        if (mCirclePoolList.Count > 0)
        {
            mTempCircle = mCirclePoolList[0];
            mCirclePoolList.RemoveAt(0);

            return mTempCircle;
        }
        else
        {
            GameObject tNewLine = StreeMapManager.GetIns.CreateNewLine();
            tNewLine.transform.SetParent(this.transform, false);
            tNewLine.layer = 9;
            mTempCircle = tNewLine.AddComponent<StreeMapCircleObject>();
            return mTempCircle;

        }
    }

    public void ReBackCircle( StreeMapCircleObject instance)
    {
        // Returned circles are deactivated, and GetCircle does not reactivate them.
        mCirclePoolList.Add(instance);
        instance.gameObject.SetActive(false);

    }
}
