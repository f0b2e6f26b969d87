using UnityEngine;
using GridFramework;

[RequireComponent(typeof(Collider), typeof(GFGrid))]
public class PointDebug : MonoBehaviour {
	
	// SCALE - To scale the point's position to the nearest point based on the grid's scale.
	public Vector3 scale = new Vector3(1, 2, 1);

	// Private variables
	private bool debugPoints = false;
	private Vector3 point;
	private Collider col;
	private GFGrid grid;

	void Awake() {
		col = GetComponent<Collider>();
		grid = GetComponent<GFGrid>();
	}

	// ===============================================
	// EVENTS
	// ===============================================
	/// <summary>
	/// Visualize Point alignment when clicking on the grid's surface.
	/// </summary>
	void OnMouseDown() {
		debugPoints = true;
	}

	/// <summary>
	/// Stop visualizing.
	/// </summary>
	void OnMouseUp() {
		debugPoints = false;
	}

	// ===============================================
	// UPDATE
	// ===============================================
	void Update() {
		if (debugPoints) {
			RaycastHit hit;

			// In this example we're using a ray cast to find the mouse position on the grid.
			col.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity);

			point = (hit.collider != null) ? hit.point : transform.position;
		}
	}

	// ===============================================
	// ON DRAW GIZMOS
	// ===============================================
	void OnDrawGizmos() {
		if (debugPoints) {
			Gizmos.color = Color.green;
			Gizmos.DrawSphere(point, 0.3f);

			Gizmos.color = Color.red;
			Gizmos.DrawSphere(grid.AlignVector3(point, scale), 0.3f);
		}
	}
}
