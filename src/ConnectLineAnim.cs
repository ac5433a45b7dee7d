/*
 * Animates a line between two GPS-derived points in two phases and then removes itself. For
 * mLengthTime seconds UpdateCallback stretches a flat ribbon out from the start point while a
 * camp-coloured marker rides its tip. For the next mHeightTime seconds the full-length ribbon is
 * raised into an arch. Once the height phase passes 1, OnCreateLineDone receives mLineDate and the
 * object is destroyed shortly after. Each frame's shape is a fresh 12-vertex mesh that reuses the
 * model's triangle list and replaces, then destroys, the previous mesh.
 */
using UnityEngine;

public class ConnectLineAnim : PMonoBase
{

    public stLinesInfo mLineDate;

    float mLineHeight = 8f;
    float mLineWidth = 5f;

    GameObject mLineObj = null;
    MeshFilter mLineMeshFilter = null;
    MeshRenderer mLineMeshRender = null;
    Mesh mLineMesh = null;
    GameObject mLinePar = null;

    Vector3 mStartPos;
    Vector3 mEndPos;

    float mLengthRate;
    /// <summary>
    /// Seconds the ribbon takes to grow from zero to full length.
    /// </summary>
    float mLengthTime = 3f;

    float mHeightRate;
    /// <summary>
    /// Seconds the arch takes to rise once the length is complete.
    /// </summary>
    float mHeightTime = 1f;

    /// <summary>
    /// Invoked once with mLineDate when the animation finishes, before the object is scheduled for
    /// destruction.
    /// </summary>
    public PAction<stLinesInfo> OnCreateLineDone;

    protected override void StartCallback()
    {
        // A marker is fetched only for blue or green camps, yet later steps use mLinePar
        // unconditionally.
        if (mLineDate.campType == ECampType.CampBlue)
        {
            mLinePar = PCompSingleTon<MapCopyCtrl>.GetIns.GetLineBluePar();
            mLinePar.transform.SetParent(transform, false);
        }
        else if (mLineDate.campType == ECampType.CampGreen)
        {
            mLinePar = PCompSingleTon<MapCopyCtrl>.GetIns.GetLineGreePar();
            mLinePar.transform.SetParent(transform, false);
        }

        mStartPos = Common.GamePosOfGps(mLineDate.slatitude, mLineDate.slongitude, 5.67f);
        mEndPos = Common.GamePosOfGps(mLineDate.elatitude, mLineDate.elongitude, 5.67f);

        // These four values are cached for the whole animation; the length phase scales distance
        // by mLengthRate, and the height phase uses them unchanged.
        distance = (mStartPos - mEndPos).magnitude;
        center = (mStartPos + mEndPos) / 2;
        forward = (mEndPos - mStartPos).normalized;
        width = Vector3.Cross(forward, Vector3.up);

        // The marker is turned to face back toward the start point while it travels along forward.
        mLinePar.transform.forward = -forward;

        mLineObj = GameObject.Instantiate(PCompSingleTon<SceneCtrl>.GetIns.mLineModel);
        mLineObj.SetActive(true);
        mLineObj.transform.SetParent(transform,false);
        mLineObj.transform.localPosition = Vector3.zero;

        mLineMeshFilter = mLineObj.GetComponent<MeshFilter>();
        mLineMeshRender = mLineObj.GetComponent<MeshRenderer>();

        // Holds the filter's mesh so the first ResetMeshLength can copy its triangles and then
        // destroy it.
        mLineMesh = mLineMeshFilter.mesh;
        

        mLineMeshRender.receiveShadows = false;
        mLineMeshRender.useLightProbes = false;
        mLineMeshRender.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        mLineMeshRender.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off; 

        ChangeCampType();


        mLineObj.name = mLineDate.strKey; //设置关键字
        // mHeightRate starts at its default of 0 and is only ever increased, in the height phase.
        mLengthRate = 0;
        isEnd = false;
    }

    void ChangeCampType()
    {
        if (mLineDate.campType == ECampType.CampBlue)
        {
            mLineMeshRender.material = PCompSingleTon<SceneCtrl>.GetIns.mLineBlueMat;
        }
        else if (mLineDate.campType == ECampType.CampGreen)
        {
            mLineMeshRender.material = PCompSingleTon<SceneCtrl>.GetIns.mLineGreenMat;
        }
    }

    bool isEnd = false;

    float distance;
    Vector3 center;
    Vector3 forward;
    Vector3 width;
    protected override void UpdateCallback()
    {
        // Once isEnd is set no more meshes are built, so the last arch stays on screen until
        // DestroySelf runs.
        if (isEnd)
            return;
        if (mLengthRate < 1)
        {
            // Example: with distance 100 and mLengthTime 3, after 1.5 s mLengthRate is 0.5,
            // tempdistance is 50 and tempCenter is 25 units along forward. The ribbon then spans
            // from the start to 50 units out, and the marker sits at its tip.
            mLengthRate += Time.deltaTime / mLengthTime;
            tempdistance = distance * mLengthRate;
            tempCenter = mStartPos + forward * mLengthRate * distance * 0.5f;
            mLinePar.transform.position = mStartPos + forward * tempdistance;

            ResetMeshLength();
        }
        else
        {
            // The end test runs before the increment, so on the finishing frame the height is
            // still raised and the mesh rebuilt once more after OnDone is called.
            if (mHeightRate>1)
            {
                isEnd = true;
                OnDone();
            }

            mHeightRate += Time.deltaTime / mHeightTime;
            // Example: at mHeightRate 0.5 the apex pairs sit 4 units up and the shoulder pairs
            // 0.66 × 4 = 2.64 units up.
            tempHeight = mLineHeight * mHeightRate;
            ResetMeshHeight();
        }
    }

    float tempdistance = 0;
    Vector3 tempCenter = Vector3.zero;
    /// <summary>
    /// Builds the same 12-vertex layout as the arch, but with every vertex at height 0, centred on
    /// tempCenter and spanning tempdistance, so the strip grows out from the start point. UVs scale
    /// with tempdistance, so the texture keeps a fixed size per unit instead of stretching.
    /// </summary>
    void ResetMeshLength()
    {
        Vector3[] tvertics = new Vector3[12]{
              forward * tempdistance * 0.3f- mLineWidth * width + tempCenter - mLineObj.transform.position,
              forward * tempdistance * 0.3f+ mLineWidth * width + tempCenter - mLineObj.transform.position,

              forward * tempdistance * 0.5f - mLineWidth * width + tempCenter - mLineObj.transform.position,
              forward * tempdistance * 0.5f + mLineWidth * width + tempCenter - mLineObj.transform.position,

              forward * tempdistance * 0.1f + mLineWidth * width + tempCenter - mLineObj.transform.position,
              forward * tempdistance * 0.1f - mLineWidth * width + tempCenter - mLineObj.transform.position,

              - forward * tempdistance * 0.1f + mLineWidth * width + tempCenter - mLineObj.transform.position,
              - forward * tempdistance * 0.1f - mLineWidth * width + tempCenter - mLineObj.transform.position,

              - forward * tempdistance * 0.3f + mLineWidth * width + tempCenter - mLineObj.transform.position,
              - forward * tempdistance * 0.3f - mLineWidth * width + tempCenter - mLineObj.transform.position,

              -forward * tempdistance * 0.5f + mLineWidth * width + tempCenter - mLineObj.transform.position,
              -forward * tempdistance * 0.5f - mLineWidth * width + tempCenter - mLineObj.transform.position,
        };
        Vector2[] tuv = new Vector2[12];
        float temprate = 0.01f;
        tuv[2] = new Vector2(0, 0);
        tuv[3] = new Vector2(0, 1);

        tuv[0] = new Vector2(tempdistance * temprate * 0.2f, 0);
        tuv[1] = new Vector2(tempdistance * temprate * 0.2f, 1);

        tuv[5] = new Vector2(tempdistance * temprate * 0.4f, 0);
        tuv[4] = new Vector2(tempdistance * temprate * 0.4f, 1);

        tuv[7] = new Vector2(tempdistance * temprate * 0.6f, 0);
        tuv[6] = new Vector2(tempdistance * temprate * 0.6f, 1);

        tuv[9] = new Vector2(tempdistance * temprate * 0.8f, 0);
        tuv[8] = new Vector2(tempdistance * temprate * 0.8f, 1);

        tuv[11] = new Vector2(tempdistance * temprate, 0);
        tuv[10] = new Vector2(tempdistance * temprate, 1);


        // A new Mesh is built every frame and the previous one is destroyed.
        Mesh tempmesh = new Mesh();
        tempmesh.Clear();
        tempmesh.vertices = tvertics;
        // Triangles are read from the previous mesh before it is destroyed; mLineMesh is then
        // pointed at the new mesh, so the next frame repeats the swap.
        tempmesh.triangles = mLineMesh.triangles;
        tempmesh.uv = tuv;
        mLineMeshFilter.mesh = tempmesh;
        Destroy(mLineMesh);
        mLineMesh = mLineMeshFilter.mesh;
    }

    float tempHeight = 0;
    /// <summary>
    /// Positions use the full distance and center, but UVs use tempdistance, which keeps its last
    /// value from the length phase.
    /// </summary>
    void ResetMeshHeight()
    {
        Vector3[] tvertics = new Vector3[12]{
              forward * distance * 0.3f + Vector3.up * tempHeight * 0.66f - mLineWidth * width + center - mLineObj.transform.position,
              forward * distance * 0.3f + Vector3.up * tempHeight * 0.66f + mLineWidth * width + center - mLineObj.transform.position,

              forward * distance * 0.5f - mLineWidth * width + center - mLineObj.transform.position,
              forward * distance * 0.5f + mLineWidth * width + center - mLineObj.transform.position,

              forward * distance * 0.1f + Vector3.up * tempHeight + mLineWidth * width + center - mLineObj.transform.position,
              forward * distance * 0.1f + Vector3.up * tempHeight - mLineWidth * width + center - mLineObj.transform.position,

              - forward * distance * 0.1f + Vector3.up * tempHeight + mLineWidth * width + center - mLineObj.transform.position,
              - forward * distance * 0.1f + Vector3.up * tempHeight - mLineWidth * width + center - mLineObj.transform.position,

              - forward * distance * 0.3f + Vector3.up * tempHeight * 0.66f + mLineWidth * width + center - mLineObj.transform.position,
              - forward * distance * 0.3f + Vector3.up * tempHeight * 0.66f - mLineWidth * width + center - mLineObj.transform.position,

              -forward * distance * 0.5f + mLineWidth * width + center - mLineObj.transform.position,
              -forward * distance * 0.5f - mLineWidth * width + center - mLineObj.transform.position,

        };
        Vector2[] tuv = new Vector2[12];
        float temprate = 0.01f;
        tuv[2] = new Vector2(0, 0);
        tuv[3] = new Vector2(0, 1);

        tuv[0] = new Vector2(tempdistance * temprate * 0.2f, 0);
        tuv[1] = new Vector2(tempdistance * temprate * 0.2f, 1);

        tuv[5] = new Vector2(tempdistance * temprate * 0.4f, 0);
        tuv[4] = new Vector2(tempdistance * temprate * 0.4f, 1);

        tuv[7] = new Vector2(tempdistance * temprate * 0.6f, 0);
        tuv[6] = new Vector2(tempdistance * temprate * 0.6f, 1);

        tuv[9] = new Vector2(tempdistance * temprate * 0.8f, 0);
        tuv[8] = new Vector2(tempdistance * temprate * 0.8f, 1);

        tuv[11] = new Vector2(tempdistance * temprate, 0);
        tuv[10] = new Vector2(tempdistance * temprate, 1);


        Mesh tempmesh = new Mesh();
        tempmesh.Clear();
        tempmesh.vertices = tvertics;
        tempmesh.triangles = mLineMesh.triangles;
        tempmesh.uv = tuv;
        mLineMeshFilter.mesh = tempmesh;
        Destroy(mLineMesh);
        mLineMesh = mLineMeshFilter.mesh;
    }
    /// <summary>
    /// The callback may be null; DestroySelf is then handed to Invoke with 0.5 as the delay.
    /// </summary>
    void OnDone()
    {
        if (OnCreateLineDone != null)
            OnCreateLineDone(mLineDate);
        Invoke(DestroySelf, 0.5f);
    }

   void DestroySelf()
    {
        // The marker is destroyed explicitly even though it is parented under this object.
        if (mLinePar!=null)
        {
            Destroy(mLinePar);
        }
        Destroy(gameObject);
    }
}
