/*
 * Builds a fixed arched ribbon between two map points given as latitude/longitude pairs in
 * mLineDate, coloured by camp. On start it converts both ends to scene positions and adds a marker
 * at each end whose id matches a fortress role. It then instantiates the shared line model as a
 * child, picks the camp material and swaps the model's mesh for a 12-vertex arch in a coroutine.
 * UpdateLine re-tints the line when the camp changes, and DestoryLine removes the line, the
 * markers and this object. mLineDate must be filled in before Start runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class ConnectLine : PMonoBase
{
    /// <summary>
    /// Peak height of the arch above the endpoints; the shoulder vertices sit at 0.66 of it.
    /// </summary>
    float mLineHeight = 8f;
    /// <summary>
    /// Half-width of the ribbon: vertices are offset by this much on each side of the centre line.
    /// </summary>
    float mLineWidth = 5f;

    GameObject mLineObj = null;
    MeshFilter mLineMeshFilter = null;
    MeshRenderer mLineMeshRender = null;
    Mesh mLineMesh = null;

    public bool mStartID = false;
    public bool mEndID = false;
    GameObject mLineStartPar = null;
    GameObject mLineEndPar = null;

    public Vector3 mStartPos;
    public Vector3 mEndPos;

    Vector3 mTStartPos;
    Vector3 mTEndPos;

    public stLinesInfo mLineDate;

    bool mIsReseting = false;

    public Vector3 mScreenPos = Vector3.zero;

    protected override void AwakeCallback()
    {
        mStartPos = Vector3.zero;
        mEndPos = Vector3.zero;
        mIsReseting = true;
    }
    protected override void StartCallback()
    {   
        // Each fortress role is compared with both ids. A match only sets the flag and adds an end
        // marker, since the position comes from the same GPS fields either way.
        for (int i = 0; i < PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList.Count; i++)
        {
            if (PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList[i].mEntityInfo.id == mLineDate.startId)
            {
                mStartPos = Common.GamePosOfGps(mLineDate.slatitude, mLineDate.slongitude, 5.67f);
                mStartID = true;
                mLineStartPar = PCompSingleTon<StationCopyCtrl>.GetIns.CreateLineStartPar(mStartPos ,mLineDate.campType);
            }
            if (PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList[i].mEntityInfo.id == mLineDate.endId)
            {
                mEndPos = Common.GamePosOfGps(mLineDate.elatitude, mLineDate.elongitude, 5.67f);
                mEndID = true;
                mLineEndPar = PCompSingleTon<StationCopyCtrl>.GetIns.CreateLineStartPar(mEndPos, mLineDate.campType);
            }
        }
        // Ends with no matching role still get positions from the GPS fields, so the mesh is
        // always built.
        if (!mStartID)
            mStartPos = Common.GamePosOfGps(mLineDate.slatitude, mLineDate.slongitude, 5.67f);
        if (!mEndID)
            mEndPos = Common.GamePosOfGps(mLineDate.elatitude, mLineDate.elongitude, 5.67f);

        if (mLineStartPar != null)
        {
            mLineStartPar.transform.SetParent(transform);
            // Markers are re-parented under this line and turned to face the arch's apex, which is
            // the midpoint raised by mLineHeight.
            mLineStartPar.transform.LookAt((mStartPos + mEndPos) / 2 + Vector3.up * mLineHeight);
        }
        if (mLineEndPar != null)
        {
            mLineEndPar.transform.SetParent(transform);
            mLineEndPar.transform.LookAt((mStartPos + mEndPos) / 2 + Vector3.up * mLineHeight);
        }

        // The model sits at this object's origin; its triangle list is reused later by ResetMesh.
        mLineObj = GameObject.Instantiate(PCompSingleTon<SceneCtrl>.GetIns.mLineModel);
        mLineObj.SetActive(true);
        mLineObj.transform.SetParent(transform,false);
        mLineObj.transform.localPosition = Vector3.zero;
        
        mLineMeshFilter = mLineObj.GetComponent<MeshFilter>();
        mLineMeshRender = mLineObj.GetComponent<MeshRenderer>();

        mLineMeshRender.receiveShadows = false;
        mLineMeshRender.useLightProbes = false;
        mLineMeshRender.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        mLineMeshRender.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off; 

        ChangeCampType();
        mLineObj.name = mLineDate.strKey; //设置关键字
        mIsReseting = true;
        StartCoroutine(ResetMesh());
    }
    /// <summary>
    /// Vertices come in pairs across the ribbon at -0.5, -0.3, -0.1, 0.1, 0.3 and 0.5 of the length
    /// from the centre along forward, at heights 0, 0.66, 1, 1, 0.66 and 0 times mLineHeight. Each
    /// vertex is made relative to the line object's world position. mIsReseting is cleared only
    /// after the end of the frame in which the new mesh is assigned.
    /// </summary>
    IEnumerator ResetMesh()
    {
        float distance = (mStartPos - mEndPos).magnitude;
        Vector3 center = (mStartPos + mEndPos) / 2;
        Vector3 forward = (mEndPos - mStartPos).normalized;
        // Horizontal sideways axis of the ribbon; if both ends coincide, forward and this are both
        // zero.
        Vector3 width = Vector3.Cross(forward, Vector3.up);
        Vector3[] tvertics = new Vector3[12]{
              forward * distance * 0.3f + Vector3.up * mLineHeight * 0.66f - mLineWidth * width + center - mLineObj.transform.position,
              forward * distance * 0.3f + Vector3.up * mLineHeight * 0.66f + mLineWidth * width + center - mLineObj.transform.position,

              forward * distance * 0.5f - mLineWidth * width + center - mLineObj.transform.position,
              forward * distance * 0.5f + mLineWidth * width + center - mLineObj.transform.position,

              forward * distance * 0.1f + Vector3.up * mLineHeight + mLineWidth * width + center - mLineObj.transform.position,
              forward * distance * 0.1f + Vector3.up * mLineHeight - mLineWidth * width + center - mLineObj.transform.position,

              - forward * distance * 0.1f + Vector3.up * mLineHeight + mLineWidth * width + center - mLineObj.transform.position,
              - forward * distance * 0.1f + Vector3.up * mLineHeight - mLineWidth * width + center - mLineObj.transform.position,

              - forward * distance * 0.3f + Vector3.up * mLineHeight * 0.66f + mLineWidth * width + center - mLineObj.transform.position,
              - forward * distance * 0.3f + Vector3.up * mLineHeight * 0.66f - mLineWidth * width + center - mLineObj.transform.position,

              -forward * distance * 0.5f + mLineWidth * width + center - mLineObj.transform.position,
              -forward * distance * 0.5f - mLineWidth * width + center - mLineObj.transform.position,

        };

        // U runs along the line at 0.01 per unit of distance, and V is 0 on the -width side and 1
        // on the other. For a 200-unit line the pairs from the end side to the start side get U =
        // 0, 0.4, 0.8, 1.2, 1.6 and 2, so the texture tiles twice.
        Vector2[] tuv = new Vector2[12];
        float temprate = 0.01f;
        tuv[2] = new Vector2(0, 0);
        tuv[3] = new Vector2(0, 1);

        tuv[0] = new Vector2(distance * temprate * 0.2f, 0);
        tuv[1] = new Vector2(distance * temprate * 0.2f, 1);

        tuv[5] = new Vector2(distance * temprate * 0.4f, 0);
        tuv[4] = new Vector2(distance * temprate * 0.4f, 1);

        tuv[7] = new Vector2(distance * temprate * 0.6f, 0);
        tuv[6] = new Vector2(distance * temprate * 0.6f, 1);

        tuv[9] = new Vector2(distance * temprate * 0.8f, 0);
        tuv[8] = new Vector2(distance * temprate * 0.8f, 1);

        tuv[11] = new Vector2(distance * temprate, 0);
        tuv[10] = new Vector2(distance * temprate, 1);


        mLineMesh = new Mesh();
        mLineMesh.Clear();
        mLineMesh.vertices = tvertics;
        // The model's triangles are read before the filter's mesh is replaced below, so that mesh
        // must index exactly these 12 vertices.
        mLineMesh.triangles = mLineMeshFilter.mesh.triangles;
        mLineMesh.uv = tuv;
        mLineMeshFilter.mesh = mLineMesh;
        yield return new WaitForEndOfFrame();
        mIsReseting = false;
    }

    /// <summary>
    /// Only blue and green have materials; any other camp keeps the renderer's current material.
    /// </summary>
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

    public void UpdateLine(ECampType newtype)
    {
        // The material is swapped only when the camp actually changes, and mLineDate keeps the new
        // camp for later checks.
        if (newtype != mLineDate.campType)
        {
            mLineDate.campType = newtype;
            ChangeCampType();
        }
    }

    /// <summary>
    /// Destroys the line model and any end markers, then this object; the references are cleared so
    /// later null checks see them as gone.
    /// </summary>
    public void DestoryLine()
    {
        if (mLineObj != null)
        {
            Destroy(mLineObj);
            mLineObj = null;
        }
        if (mLineStartPar != null)
        {
            Destroy(mLineStartPar);
            mLineStartPar = null;
        }
        if (mLineEndPar != null)
        {
            Destroy(mLineEndPar);
            mLineEndPar = null;
        }
        Destroy(gameObject);
    }
}
