/*
 * A block that follows the mouse while snapped to a grid. OnMouseDown stores the start position
 * and the grab offset at the block's screen depth, and OnMouseDrag aligns each cursor point plus
 * that offset. OnMouseUp puts the block back if a child trigger reported an overlap through
 * SetIntersecting, then has the parent check the answer.
 */
using UnityEngine;
using GridFramework;

//
// ブロックパズルのブロック: ドラッグで動かし、グリッドに合わせて置く
//
public class SnappingUnits : MonoBehaviour {

	[SerializeField]
	private GFGrid grid;						// 合わせるグリッド
	[SerializeField]
	private Vector3 correctPosition;			// 正解のローカル位置

	private bool isIntersecting = false;		// 他のブロックと重なっている
	private Vector3 oldPosition;				// ドラッグ前の位置
	private Vector3 offset;
	private float screenZ;

	void Awake () {
		GetComponentInChildren<IntersectionTrigger>().SetSnappingScript(this);
	}

	public void SetIntersecting(bool isIntersect)
	{
		isIntersecting = isIntersect;
	}

	void OnMouseDown()
	{
		oldPosition = transform.position;
		screenZ = Camera.main.WorldToScreenPoint(transform.position).z;
		offset = transform.position - MousePosition();
	}

	//	ドラッグ中もグリッドに合わせる
	void OnMouseDrag()
	{
		transform.position = grid.AlignVector3(MousePosition() + offset);
	}

	//	重なっていれば元の位置に戻す
	void OnMouseUp()
	{
		if (isIntersecting) {
			transform.position = oldPosition;
			isIntersecting = false;
		}
		transform.parent.GetComponent<CorrectValueScript>().CheckCorrect();
	}

	//	正解の位置にあるか
	public bool IsCollectPosition()
	{
		// A block within 0.01 units of correctPosition, in local space, counts as placed.
		return Vector3.Distance(transform.localPosition, correctPosition) < 0.01f;
	}

	private Vector3 MousePosition()
	{
		return Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenZ));
	}
}
