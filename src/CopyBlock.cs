/*
 * Represents one tile of a build grid, with two flat UI markers showing whether it is available
 * and whether it holds a building. Awake creates both markers from StationCopyCtrl templates and
 * registers them with PCanvas3DMgr. The four SetX calls record which neighbouring directions are
 * open, and Check moves the tile to mPos, then tints and lifts the availability marker by the
 * current fortress's camp. ShowUI, HideUI, SetBuild and SetNoBuild then toggle the markers.
 */
using UnityEngine;

public class CopyBlock : PMonoBase
{
    public Vector2 mIndex = Vector2.zero;
    public Vector3 mPos = Vector3.zero;

    public bool mIsAvailable = false;
    public bool mIsHasBuild = false;//是否有建筑

    public GameObject mAvailableObj = null;
    public GameObject mHasBuildObj = null;

    private Color mTempColor = Color.gray;

    public bool mIsLeftEnable { get; private set; }
    public bool mIsRightEnable { get; private set; }
    public bool mIsUpEnable { get; private set; }
    public bool mIsDownEnable { get; private set; }

    /// <summary>
    /// Counts how many SetX calls passed true. It only goes up: a repeated true counts twice, and
    /// false never lowers it.
    /// </summary>
    private int mEnableCount = 0;

    protected override void AwakeCallback()
    {
        mIndex = Vector2.zero;
        mIsAvailable = false;
        mIsHasBuild = false;
        mIsLeftEnable = false;
        mIsRightEnable = false;
        mIsUpEnable = false;
        mIsDownEnable = false;
        mEnableCount = 0;
        mAvailableObj = GameObject.Instantiate(PCompSingleTon<StationCopyCtrl>.GetIns.mBlockAvailableObj);
        PCanvas3DMgr.GetIns.AddUIObj(mAvailableObj, 1f);
        mAvailableObj.transform.position = transform.position;
        // A 90° turn about X lays the marker flat on the ground plane.
        mAvailableObj.transform.localEulerAngles = new Vector3(90f, 0, 0);

        mHasBuildObj = GameObject.Instantiate(PCompSingleTon<StationCopyCtrl>.GetIns.mBlockHasBuildObj);
        PCanvas3DMgr.GetIns.AddUIObj(mHasBuildObj, 1f);
        mHasBuildObj.transform.position = transform.position;
        mHasBuildObj.transform.localEulerAngles = new Vector3(90f, 0, 0);
    }
    public void SetLeft(bool val)
    {
        mIsLeftEnable = val;
        if (val)
            ++mEnableCount;
    }
    public void SetRight(bool val)
    {
        mIsRightEnable = val;
        if (val)
            ++mEnableCount;
    }
    public void SetUp(bool val)
    {
        mIsUpEnable = val;
        if (val)
            ++mEnableCount;
    }
    public void SetDown(bool val)
    {
        mIsDownEnable = val;
        if (val)
            ++mEnableCount;
    }
    public void Check()
    {
        transform.position = mPos;
        // Colour by the number of open directions: 0 red, 1 magenta, 2 yellow, 3 blue, 4 or more
        // green. An unavailable tile is red regardless.
        if (mEnableCount == 0)
        {
            mTempColor = Color.red;
        }
        else if (mEnableCount == 1)
        {
            mTempColor = Color.magenta;
        }
        else if (mEnableCount == 2)
        {
            mTempColor = Color.yellow;
        }
        else if (mEnableCount == 3)
        {
            mTempColor = Color.blue;
        }
        else
        {
            mTempColor = Color.green;
        }
        if (!mIsAvailable)
        {
            mTempColor = Color.red;
        }
        else
        {
            // Only blue and green camps set a colour; the marker is raised 1 unit so it sits above
            // the tile.
            if (PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressRole.mEntityInfo.campType == ECampType.CampBlue)
            {
                mAvailableObj.GetComponent<UnityEngine.UI.Image>().color = Global.CopyBlockBlue2;
            }
            else if (PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressRole.mEntityInfo.campType == ECampType.CampGreen)
            {
                mAvailableObj.GetComponent<UnityEngine.UI.Image>().color = Global.CopyBlockGree2;
            }
            mAvailableObj.transform.position = transform.position + Vector3.up;
        }
    }
    /// <summary>
    /// The two markers are not children of this tile, so they are destroyed along with it here.
    /// </summary>
    public void DestorySelf()
    {
        Destroy(mAvailableObj);
        Destroy(mHasBuildObj);
        Destroy(gameObject);
    }

    public void ShowUI()
    {
        // The availability marker is always shown, and the build marker only when the tile has a
        // building.
        mAvailableObj.SetActive(true);
        if (mIsHasBuild)
        {
            mHasBuildObj.SetActive(true);
        }
    }
    public void HideUI()
    {
        mAvailableObj.SetActive(false);
        mHasBuildObj.SetActive(false);
    }

    public void SetNoBuild()
    {
        mIsHasBuild = false;
        mHasBuildObj.SetActive(false);
    }
    public void SetBuild()
    {
        mIsHasBuild = true;
        if (PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressRole.mEntityInfo.campType == ECampType.CampBlue)
        {
            mHasBuildObj.GetComponent<UnityEngine.UI.Image>().color = Global.CopyBlockBlue1;
        }
        else if (PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressRole.mEntityInfo.campType == ECampType.CampGreen)
        {
            mHasBuildObj.GetComponent<UnityEngine.UI.Image>().color = Global.CopyBlockGree1;
        }
        // The build marker appears only while the availability marker is visible, so a building
        // set while the UI is hidden stays hidden until ShowUI.
        if (mAvailableObj.activeSelf)
        {
            mHasBuildObj.SetActive(true);
        }
        // Placed at 1.1 units, just above the availability marker at 1 unit.
        mHasBuildObj.transform.position = transform.position + Vector3.up * 1.1f;
    }
}
