using UnityEngine;
using GridFramework;

[RequireComponent(typeof(GFPolarGrid), typeof(MeshFilter), typeof(MeshCollider))]
public class DiscMeshGenerator : MonoBehaviour {

	// Used Components
	private GFPolarGrid grid;

	// ===============================================
	// AWAKE
	// ===============================================
	void Awake() {
		// cache the components used
		grid = GetComponent<GFPolarGrid>();
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		MeshCollider meshCollider = GetComponent<MeshCollider>();

		// Create the planar disc mesh
		Mesh mesh = new Mesh();

		// Clear the existing mesh to prepare for building a new one.
		mesh.Clear();

		// no. of triangles formed (sectors * smoothness)
		int triangleCount = grid.sectors * grid.smoothness;

		// ------------------------------------------------
		// assign vertices - start with center 
		Vector3[] vertices = new Vector3[triangleCount + 2];
		vertices[0] = Vector3.zero;

		for (int i = 1; i <= triangleCount; i++) {
			vertices[i] = AssignVertex(i);
		}
		vertices[triangleCount+1] = vertices[1];
		mesh.vertices = vertices;
		// ------------------------------------------------

		// ------------------------------------------------
		// assign the triangles
		int[] triangles = new int[triangleCount * 3];
		int current = 0;

		for (int i = 1; i <= triangleCount; i++) {
			triangles[current] = 0;

			triangles[current + 1] = i + 1;
			triangles[current + 2] = i;
			current += 3;
		}

		mesh.triangles = triangles;
		// ------------------------------------------------

		// ------------------------------------------------
		// assign UVs - For simplicity in this example , lets just use the vertices.
		Vector2[] uvs = new Vector2[vertices.Length];

		for (int i = 0; i < uvs.Length; i++) {
			uvs[i] = new Vector2(vertices[i].x, vertices[i].y);
		}

		mesh.uv = uvs;
		// ------------------------------------------------

		// Normals will still be necessary for lighting.
		mesh.RecalculateNormals();

		// Now that mesh creation is complete, simplify its data.
		mesh.RecalculateBounds();
		mesh.Optimize();

		// Set the mesh filter and its collider
		meshFilter.sharedMesh = mesh;
		meshCollider.sharedMesh = mesh;
	}

	// Assigns a single vertex
	private Vector3 AssignVertex(int i) {
		Vector3 vertex = new Vector3();

		if (grid.gridPlane == GridPlane.XY) {
			vertex = new Vector3(grid.size.x/grid.radius, 
			                     (float)i/grid.smoothness, 0);
		} else if (grid.gridPlane == GridPlane.XZ) {
			vertex = new Vector3(grid.size.x/grid.radius, 0,
			                     (float)i/grid.smoothness);
		} else {
			vertex = new Vector3(0, (float)i/grid.smoothness,
			                     grid.size.z/grid.radius);
		}

		// Mesh vertices are in local space, so we need to transform the vertex
		// from grid space to world space and then to local space.
		return transform.InverseTransformPoint(grid.GridToWorld(vertex));
	}
}
