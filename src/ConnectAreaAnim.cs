/*
 * Animates a territory triangle growing before it is created. The third GPS point stays fixed as
 * an apex, and a moving corner slides from the first point toward the second over mLengthTime
 * seconds, while the mesh is rebuilt every frame. When growth completes, OnCreateAreaDone receives
 * mAreaInfo and the object destroys itself 0.5 s later.
 */
using UnityEngine;

public class ConnectAreaAnim : PMonoBase
{

    //帮派领地数据
    public stAreasInfo mAreaInfo;

    //模型
    public GameObject mAreaModel;

    MeshRenderer mAreaMeshRender;
    MeshFilter mAreaFilter;

    public Vector3 startpos;
    public Vector3 endpos;
    /// <summary>
    /// The third GPS point, which stays fixed as a triangle corner for the whole animation.
    /// </summary>
    public Vector3 oldpos;
    /// <summary>
    /// Growth progress: it starts at 0, and growth stops once it reaches 1.
    /// </summary>
    private float mLengthRate;//延伸的进度
    private float mLengthTime = 3;//延伸的总时间
    private bool isEnd;
    private float distance;
    private Vector3 center;

    private Vector3 forward;
    private float tempdistance;
    private Vector3 tempend;
    private Mesh mLastMesh;


    /// <summary>
    /// Fired once, with this object's mAreaInfo, after growth completes.
    /// </summary>
    public PAction<stAreasInfo> OnCreateAreaDone;

    protected override void StartCallback()
    {
        startpos = Common.GamePosOfGps(mAreaInfo.latitude1, mAreaInfo.longitude1, 0);
        endpos = Common.GamePosOfGps(mAreaInfo.latitude2, mAreaInfo.longitude2, 0);
        oldpos = Common.GamePosOfGps(mAreaInfo.latitude3, mAreaInfo.longitude3, 0);

        distance = (startpos - endpos).magnitude;
        center = (startpos + endpos) / 2;
        forward = (endpos - startpos).normalized;

        LoadModel();
        isEnd = false;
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
        mAreaMeshRender = mAreaModel.GetComponent<MeshRenderer>();

        mAreaMeshRender.receiveShadows = false;
        mAreaMeshRender.useLightProbes = false;
        mAreaMeshRender.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        mAreaMeshRender.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;

        mAreaFilter = mAreaModel.GetComponent<MeshFilter>();
    }

    protected override void UpdateCallback()
    {
        if (isEnd)
            return;
        if (mLengthRate < 1)
        {
            // Example: at 60 fps, each frame adds about 0.0167 / 3 ≈ 0.0056, so growth takes about
            // 180 frames.
            mLengthRate += (float)Time.deltaTime / mLengthTime;

            tempdistance = distance * mLengthRate;
            tempend = startpos + forward * mLengthRate * distance;

            ResetMesh();
        }
        else
        {
            // Completion happens on the frame after the rate passes 1, and isEnd stops all further
            // updates.
            isEnd = true;
            OnDone();
        }

    }

    private void ResetMesh()
    {
        Mesh t_mesh = new Mesh();
        t_mesh.Clear();

        Vector3[] verTtices = new Vector3[3];
        // Six indices list the same triangle in both windings, so it is visible from above and
        // below.
        int[] tRianGles = new int[6];
        Vector2[] uv = new Vector2[3];

        //完全重置坐标和三角形绘制
        verTtices[0] = oldpos + Vector3.up * 1f - mAreaModel.transform.position;
        verTtices[1] = startpos + Vector3.up * 1f - mAreaModel.transform.position;
        verTtices[2] = tempend + Vector3.up * 1f - mAreaModel.transform.position;
        tRianGles[0] = 0;
        tRianGles[1] = 2;
        tRianGles[2] = 1;
        tRianGles[3] = 0;
        tRianGles[4] = 1;
        tRianGles[5] = 2;

        Vector3 v0_1 = verTtices[0] - verTtices[1];
        Vector3 v0_2 = verTtices[0] - verTtices[2];
        float angle0 = Vector3.Angle(v0_1, v0_2);

        // Half the UV scale used by ConnectArea: 0.005 per unit, so a 400-unit edge gives U = 2.
        float temprate = 0.005f;
        if (angle0 == 90)
        {
            uv[0] = Vector2.zero;
            uv[1] = new Vector2(0,v0_1.magnitude * temprate);
            uv[2] = new Vector2(v0_2.magnitude * temprate,0);
        }
        else
        {
            uv[0] = Vector2.zero;
            uv[1] = new Vector2(v0_1.magnitude * Mathf.Cos(angle0 * Mathf.Deg2Rad) * temprate, v0_1.magnitude * Mathf.Sin(angle0 * Mathf.Deg2Rad) * temprate);
            uv[2] = new Vector2(v0_2.magnitude * temprate, 0);
        }

        t_mesh.vertices = verTtices;
        t_mesh.triangles = tRianGles;
        t_mesh.uv = uv;
        // A new mesh is made every frame, so the previous one is destroyed to keep them from
        // piling up.
        if (mLastMesh != null)
            Destroy(mLastMesh);
        mLastMesh = t_mesh;
        mAreaFilter.mesh = t_mesh;
    }

    void OnDone()
    {
        if (OnCreateAreaDone != null)
            OnCreateAreaDone(mAreaInfo);
        // The callback runs first; the object is removed half a second later.
        this.Invoke(()=> DestroySelf(), 0.5f);
    }

    void DestroySelf()
    {
        Destroy(this.gameObject);
    }
}
