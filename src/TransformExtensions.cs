/*
 * Extension methods that replace part of a transform's local position or world rotation and keep
 * the other components as they were.
 */
using UnityEngine;

/// <summary>
/// Transform の値を一部だけ変える拡張メソッド
/// </summary>
public static class TransformExtensions {

	public static void SetLocalPosition(this RectTransform transform, float x, float y){
		transform.localPosition = new Vector3(x, y, transform.localPosition.z);
	}

	public static void SetEulerAnglesY(this Transform transform, float y){
		Vector3 angles = transform.eulerAngles;
		transform.eulerAngles = new Vector3(angles.x, y, angles.z);
	}
}
