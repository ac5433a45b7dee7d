/*
 * Builds and owns a flat building mesh from a footprint outline. Initialize triangulates the
 * points and assigns the mesh, setMaterial sets the renderer material, and OnDestroy frees the
 * mesh.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
class StreeMapBuildingPolygon : MonoBehaviour {

    public void Initialize(List<Vector3> verts)
    {
        var MeshFilter = GetComponent<MeshFilter>();
        MeshFilter.mesh = CreateMesh( verts );
    }
	
    void OnDestroy()
    {
        // The mesh made by CreateMesh is a separate asset, so it is destroyed along with this
        // component.
        Destroy(GetComponent<MeshFilter>().sharedMesh);
    }
	
	public void setMaterial( Material material ){
		var meshRenderer = GetComponent<MeshRenderer>();
		meshRenderer.material = material;
	}

    private static Mesh CreateMesh(List<Vector3> verts)
    {
        var triangulator = new Triangulator(verts.Select(x => x.ToVector2xz()).ToArray());
        var mesh = new Mesh();

        var newVerts = verts.Select(x => new Vector3(x.x, 0, x.z)).ToList();
        var indices = triangulator.Triangulate().ToList();

        // The ring is duplicated after the triangulated cap, and both copies sit at height 0. With
        // 4 points, the copies are vertices 4 to 7.
        var root2 = newVerts.Count;

        for (int i = 0; i < root2; i++)
        {
            var vertex = newVerts[i];
            newVerts.Add(new Vector3(vertex.x, 0, vertex.z));
        }

        // Each edge from i to i+1 joins the two rings with two triangles. With 4 points, edge 0
        // gives (0,4,5) and (0,5,1), and the closing edge from 3 to 0 gives (3,4,0) and (3,7,4).
        for (int i = 0; i < root2 - 1; i++)
        {
            indices.Add(i);
            indices.Add(i + root2);
            indices.Add(i + root2 + 1);

            indices.Add(i);
            indices.Add(i + root2 + 1);
            indices.Add(i + 1);
        }

        indices.Add(root2 - 1);
        indices.Add(root2);
        indices.Add(0);
        indices.Add(root2 - 1);
        indices.Add(root2 + root2 - 1);
        indices.Add(root2);

        mesh.vertices = newVerts.ToArray();
        mesh.triangles = indices.ToArray();
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        return mesh;
    }

}
