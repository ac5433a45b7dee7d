/*
 * Draws a filled circle as a triangle fan in the local xz plane, with shadows and probes turned
 * off. Awake resets the local transform, caches the filter and renderer, and builds a default
 * circle of radius 4 with 18 segments.
 */
using UnityEngine;
using System.Collections.Generic;

public class StreeMapCircleObject : MonoBehaviour {

    Mesh mesh;
	MeshFilter meshFilter;
    MeshRenderer meshRender;

    void Awake()
    {
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
		meshFilter = GetComponent<MeshFilter>();
        meshRender = GetComponent<MeshRenderer>();
		meshRender.receiveShadows = false;
		meshRender.useLightProbes = false;
		meshRender.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		meshRender.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;

        ChangeMesh(4, 18);
    }

    /// <summary>
    /// Uses the meshFilter cached in Awake. Each segment spans 360/NumOfPoints degrees, which is 20
    /// for 18 points. Each new vertex is the previous one rotated by that angle about Y, giving
    /// NumOfPoints+2 vertices and NumOfPoints triangles. The last vertex lands back on
    /// (0,0,Radius).
    /// </summary>
    public void ChangeMesh(float Radius, int NumOfPoints)
    {
        mesh = new Mesh();
        mesh.Clear();

        var angle = 360f / NumOfPoints;
        var vertices = new List<Vector3>();
        var triangles = new List<int>();
        var q = Quaternion.Euler(0, angle, 0);

        //first triangle
        vertices.Add(new Vector3(0, 0, 0));
        vertices.Add(new Vector3(0, 0, Radius));
        vertices.Add(q * vertices[1]);
        triangles.Add(0);
        triangles.Add(1);
        triangles.Add(2);

        for (int i = 0; i < NumOfPoints - 1; i++)
        {
            triangles.Add(0);
            triangles.Add(vertices.Count - 1);
            triangles.Add(vertices.Count);

            vertices.Add(q * vertices[vertices.Count - 1]);
        }

        mesh.vertices = vertices.ToArray();
        mesh.triangles = triangles.ToArray();


		meshFilter.mesh = mesh;
    }

}
