/*
 * Draws an arched strip mesh between two transforms. Start instantiates the scene's line model
 * under this object, gives it the control-line material with shadows and probes off, and builds
 * the mesh. Each frame it destroys itself if either end is gone, hides the strip while in a
 * station copy or real mode, and rebuilds the mesh only when an end has moved. ResetMesh lays out
 * six left/right vertex pairs along the arch and reuses the model's triangle list.
 */
using UnityEngine;

public class FCtrl_Line : PMonoBase {

    public Transform mStarTrans;
    public Transform mEndTrans;

    GameObject mLineObj;
    MeshFilter mLineMeshFilter;
    MeshRenderer mLineMeshRender;
    Mesh mLineMesh;
    Vector3 mStartPos;
    Vector3 mEndPos;

    /// <summary>
    /// Each side is offset by this width, so the strip is 2 × mLineWidth wide.
    /// </summary>
    public float mLineWidth = 1.5f;
    public float mLineHeight = 4f;

    protected override void StartCallback()
    {
        mStartPos = mStarTrans.position;
        mEndPos = mEndTrans.position;
        mLineObj = GameObject.Instantiate(PCompSingleTon<SceneCtrl>.GetIns.mLineModel);
        mLineObj.SetActive(true);

        mLineObj.transform.SetParent(transform, false);
        mLineObj.transform.localPosition = Vector3.zero;
        mLineObj.transform.localEulerAngles = Vector3.zero;
        mLineMeshFilter = mLineObj.GetComponent<MeshFilter>();
        mLineMeshRender = mLineObj.GetComponent<MeshRenderer>();
        // MeshFilter.mesh hands back an instance that this component then owns, which is why
        // ResetMesh destroys it before replacing it.
        mLineMesh = mLineMeshFilter.mesh;
        mLineMeshRender.material = PCompSingleTon<SceneCtrl>.GetIns.mCtrlLineMat;
        mLineMeshRender.receiveShadows = false;
        mLineMeshRender.useLightProbes = false;
        mLineMeshRender.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        mLineMeshRender.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
        ResetMesh();
    }

    protected override void UpdateCallback()
    {
        if (mStarTrans == null || mEndTrans == null)
        {
            DestoryLine();
            return;
        }

        // The early return also skips the move check. Once the strip is shown again, the stale
        // stored positions differ from the current ones and trigger a rebuild.
        if (Main.Ins.mIsInStationCopy||Main.Ins.mIsReal)
        {
            PSetActive(mLineObj, false);
            return;
        }
        else
        {
            PSetActive(mLineObj, true);
        }

        if (mStarTrans.position != mStartPos || mEndPos != mEndTrans.position)
        {
            mStartPos = mStarTrans.position;
            mEndPos = mEndTrans.position;
            ResetMesh();
        }
    }

    /// <summary>
    /// Pairs sit at offsets of ±0.5, ±0.3 and ±0.1 of the distance from the midpoint, at heights 0,
    /// 0.66 × mLineHeight and mLineHeight. For ends (0,0,0) and (10,0,0) with height 4, the x
    /// values are 10, 8, 6, 4, 2 and 0, and the heights are 0, 2.64, 4, 4, 2.64 and 0.
    /// </summary>
    void ResetMesh()
    {
        float dis = (mStartPos - mEndPos).magnitude;
        Vector3 midPOS = (mStartPos + mEndPos) / 2;
        Vector3 dirDirect = (mEndPos - mStartPos).normalized;
        Vector3 dirUp = Vector3.up;
        // The cross product with up is horizontal, giving the strip's sideways axis. It is zero
        // when the ends are vertically aligned or coincide, and then both sides of every pair
        // meet.
        Vector3 dirLeft = Vector3.Cross(dirDirect, dirUp);

        Vector3[] verts = new Vector3[12];
        // Subtracting the line object's world position gives positions relative to that object
        // rather than to the world origin.
        verts[2] = dirDirect * dis * 0.5f - mLineWidth * dirLeft + midPOS - mLineObj.transform.position;
        verts[3] = dirDirect * dis * 0.5f + mLineWidth * dirLeft + midPOS - mLineObj.transform.position;

        verts[0] = dirDirect * dis * 0.3f + Vector3.up * mLineHeight * 0.66f - mLineWidth * dirLeft + midPOS - mLineObj.transform.position;
        verts[1] = dirDirect * dis * 0.3f + Vector3.up * mLineHeight * 0.66f + mLineWidth * dirLeft + midPOS - mLineObj.transform.position;

        verts[5] = dirDirect * dis * 0.1f + Vector3.up * mLineHeight - mLineWidth * dirLeft + midPOS - mLineObj.transform.position;
        verts[4] = dirDirect * dis * 0.1f + Vector3.up * mLineHeight + mLineWidth * dirLeft + midPOS - mLineObj.transform.position;

        verts[7] = -dirDirect * dis * 0.1f + Vector3.up * mLineHeight - mLineWidth * dirLeft + midPOS - mLineObj.transform.position;
        verts[6] = -dirDirect * dis * 0.1f + Vector3.up * mLineHeight + mLineWidth * dirLeft + midPOS - mLineObj.transform.position;

        verts[9] = -dirDirect * dis * 0.3f + Vector3.up * mLineHeight * 0.66f - mLineWidth * dirLeft + midPOS - mLineObj.transform.position;
        verts[8] = -dirDirect * dis * 0.3f + Vector3.up * mLineHeight * 0.66f + mLineWidth * dirLeft + midPOS - mLineObj.transform.position;

        verts[11] = -dirDirect * dis * 0.5f - mLineWidth * dirLeft + midPOS - mLineObj.transform.position;
        verts[10] = -dirDirect * dis * 0.5f + mLineWidth * dirLeft + midPOS - mLineObj.transform.position;

        // u runs 0 to 1 across the strip. v climbs in even steps of 0.2 × dis × 0.1 from the end
        // pair to dis × 0.1 at the start pair, so the texture repeats once per 10 units. For
        // example, a distance of 10 gives v from 0 to 1.
        Vector2[] uvs = new Vector2[12];
        float f = 0.1f;
        uvs[2] = new Vector2(0f, 0);
        uvs[3] = new Vector2(1, 0);

        uvs[0] = new Vector2(0f, dis * f * 0.2f);
        uvs[1] = new Vector2(1, dis * f * 0.2f);

        uvs[5] = new Vector2(0f, dis * f * 0.4f);
        uvs[4] = new Vector2(1, dis * f * 0.4f);

        uvs[7] = new Vector2(0f, dis * f * 0.6f);
        uvs[6] = new Vector2(1, dis * f * 0.6f);

        uvs[9] = new Vector2(0f, dis * f * 0.8f);
        uvs[8] = new Vector2(1, dis * f * 0.8f);

        uvs[11] = new Vector2(0f, dis * f);
        uvs[10] = new Vector2(1, dis * f);

        Mesh me = new Mesh();
        me.Clear();
        me.vertices = verts;
        // Only the vertices and UVs are rebuilt, so how the 12 vertices are joined comes from the
        // line model's mesh.
        me.triangles = mLineMesh.triangles;
        me.uv = uvs;
        GameObject.Destroy(mLineMesh);
        mLineMeshFilter.mesh = me;
        // The mesh is re-read so the next rebuild copies triangles from, and destroys, the current
        // instance.
        mLineMesh = mLineMeshFilter.mesh; 
    }

    public void ChangeMat(Material newmat)
    {
        // mLineMeshRender is only set in StartCallback, so calling this earlier has no renderer to
        // use.
        mLineMeshRender.material = newmat;
    }

    /// <summary>
    /// UpdateCallback also calls this when either end transform is missing.
    /// </summary>
    public void DestoryLine()
    {
        if (mLineObj != null)
        {
            GameObject.Destroy(mLineObj);
            mLineObj = null;
        }
        GameObject.Destroy(gameObject);
    }
}
