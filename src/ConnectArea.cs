/*
 * Draws a triangular territory from three GPS points in mAreaInfo and answers whether a position
 * lies inside it. Start turns the points into game positions, keeps their XZ copies for hit tests,
 * spawns the model for the camp colour and builds a one-triangle mesh in a coroutine. mIsReseting
 * is true from model load until the mesh coroutine finishes, and again from DestoryArea on; while
 * it is set, IsInThisArea answers false. UpdateArea only swaps the material when the camp changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ConnectArea : PMonoBase
{
    //帮派领地数据
    public stAreasInfo mAreaInfo;

    //模型
    public GameObject mAreaModel;

    MeshRenderer mAreaMeshRender;
    MeshFilter mAreaFilter;
    Mesh mAreaMesh;

    bool mIsReseting = false;

    //坐标
    public Vector3 pos1;
    public Vector3 pos2;
    public Vector3 pos3;
    Vector3 center;
    /// <summary>
    /// Height is dropped here, so the inside test is done on the ground plane.
    /// </summary>
    Vector2[] posForCheck;

    //坐标集合
    public List<Vector3> mPosList;

    //屏幕坐标
    public Vector3 mScreenPos;

    protected override void StartCallback()
    {
        mIsReseting = false;
        // The list must exist before FindPoses appends the three points.
        mPosList = new List<Vector3>();

        FindPoses();
        LoadModel();
        gameObject.name = mAreaInfo.strKey;
    }

    void FindPoses()
    {
        pos1 = Common.GamePosOfGps(mAreaInfo.latitude1, mAreaInfo.longitude1, 0);
        pos2 = Common.GamePosOfGps(mAreaInfo.latitude2, mAreaInfo.longitude2, 0);
        pos3 = Common.GamePosOfGps(mAreaInfo.latitude3, mAreaInfo.longitude3, 0);
        posForCheck = new Vector2[3];
        posForCheck[0] = new Vector2(pos1.x, pos1.z);
        posForCheck[1] = new Vector2(pos2.x, pos2.z);
        posForCheck[2] = new Vector2(pos3.x, pos3.z);


        // Centroid of the three points, used as the pivot in ResetPosForClock.
        center = (pos1 + pos2 + pos3) / 3f;

        mPosList.Add(pos1);
        mPosList.Add(pos2);
        mPosList.Add(pos3);
    }

    /// <summary>
    /// A comparer that orders two points by their angle around center, measured from +Z. When a
    /// point's x is negative, its angle is mirrored to 360 minus the angle; for example, 90 becomes
    /// 270. It returns 1, -1 or 0.
    /// </summary>
    int ResetPosForClock(Vector3 posA, Vector3 posB)
    {
        float angleA = Vector3.Angle((posA - center).normalized, Vector3.forward);
        float angleB = Vector3.Angle((posB - center).normalized, Vector3.forward);

        if (posA.x < 0)
        {
            angleA = 360 - angleA;
        }

        if (posB.x < 0)
        {
            angleB = 360 - angleB;
        }
        if (angleA > angleB)
        {
            return 1;
        }
        else if (angleA < angleB)
        {
            return -1;
        }
        return 0;
    }

    IEnumerator ResetMesh()
    {
        mAreaMesh = new Mesh();
        mAreaMesh.Clear();


        Vector3[] verTtices = new Vector3[3];
        int[] tRianGles = new int[3];
        Vector2[] uv = new Vector2[3];

        //完全重置坐标和三角形绘制
        verTtices[0] = mPosList[0] + Vector3.up * 1f - mAreaModel.transform.position;
        // Each vertex is lifted 1 unit and offset by the model's world position, because mesh
        // vertices are placed relative to the model.
        verTtices[1] = mPosList[1] + Vector3.up * 1f - mAreaModel.transform.position;
        verTtices[2] = mPosList[2] + Vector3.up * 1f - mAreaModel.transform.position;
        tRianGles[0] = 0;
        tRianGles[1] = 2;
        tRianGles[2] = 1;

		Vector3 v0_1 = verTtices [0] - verTtices [1];
		Vector3 v0_2 = verTtices [0] - verTtices [2];
		float angle0 = Vector3.Angle (v0_1, v0_2);

		// UVs scale at 0.01 per unit. Vertex 0 is the origin, vertex 2 lies along U and vertex 1
		// sits at the corner angle; a 200-unit edge gives U = 2, so the texture repeats twice
		// along it.
		float temprate = 0.01f;
		if (angle0 == 90) {
			uv [0] = Vector2.zero;
			uv [1] = new Vector2 (0,            v0_1.magnitude * temprate);
			uv [2] = new Vector2 (v0_2.magnitude * temprate, 0);
		} else {
			uv [0] = Vector2.zero;
			uv [1] = new Vector2 (v0_1.magnitude * Mathf.Cos (angle0 * Mathf.Deg2Rad) * temprate, v0_1.magnitude * Mathf.Sin (angle0 * Mathf.Deg2Rad) * temprate);
			uv [2] = new Vector2 (v0_2.magnitude * temprate, 0);
		}

        Vector3 cross = Vector3.Cross(v0_1, v0_2);
        // The winding order follows the sign of the cross product's y, so which side faces out
        // does not depend on the order of the three points.
        if (cross.y < 0)
        {
            tRianGles[0] = 0;
            tRianGles[1] = 2;
            tRianGles[2] = 1;
        }
        else
        {
            tRianGles[0] = 0;
            tRianGles[1] = 1;
            tRianGles[2] = 2;
        }

        mAreaMesh.vertices = verTtices;
        mAreaMesh.triangles = tRianGles;
        mAreaMesh.uv = uv;
        mAreaFilter.mesh = mAreaMesh;

        yield return new WaitForEndOfFrame();
        // Hit tests are allowed only after the mesh has been assigned and the frame has ended.
        mIsReseting = false;
    }

    void LoadModel()
    {
        if (mAreaInfo.campType == ECampType.CampBlue)
        {
            mAreaModel = (GameObject)Instantiate(PCompSingleTon<SceneCtrl>.GetIns.mAreaBlue);
        }
        else if (mAreaInfo.campType == ECampType.CampGreen)
        {
            mAreaModel = (GameObject)Instantiate(PCompSingleTon<SceneCtrl>.GetIns.mAreaGreen);
        }
        mAreaModel.transform.SetParent(this.transform);

        // Raised before the coroutine starts, so IsInThisArea answers false until the mesh exists.
        mIsReseting = true;
        mAreaFilter = mAreaModel.GetComponent<MeshFilter>();
        mAreaMeshRender = mAreaModel.GetComponent<MeshRenderer>();

        mAreaMeshRender.receiveShadows = false;
        mAreaMeshRender.useLightProbes = false;
        mAreaMeshRender.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        mAreaMeshRender.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;

        StartCoroutine(ResetMesh());
    }

    /// <summary>
    /// Only the material changes; the model and its mesh stay as they are.
    /// </summary>
    void ChangeCampType()
    {
        if (mAreaInfo.campType == ECampType.CampBlue)
        {
            mAreaMeshRender.material = PCompSingleTon<SceneCtrl>.GetIns.mAreaBlueMat;
        }
        else if (mAreaInfo.campType == ECampType.CampGreen)
        {
            mAreaMeshRender.material = PCompSingleTon<SceneCtrl>.GetIns.mAreaGreenMat;
        }
    }

    public void UpdateArea(ECampType newtype)
    {
        // Does nothing when the camp is the same.
        if (newtype != mAreaInfo.campType)
        {
            mAreaInfo.campType = newtype;
            ChangeCampType();
        }
    }

    public void DestoryArea()
    {
        // Raised so that a hit test during teardown answers false.
        mIsReseting = true;
        if (mAreaModel != null)
        {
            Destroy(mAreaModel);
            mAreaModel = null;
        }
        Destroy(gameObject);
    }

    public bool IsInThisArea(Vector3 pos)
    {
        if (mIsReseting)
        {
            return false;
        }

        // Point-in-triangle test on the XZ plane against the three stored corners.
        return PCommon.PtinPolygon(new Vector2(pos.x, pos.z), posForCheck);
    }
}
