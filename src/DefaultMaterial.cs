/*
 * Sets this object's Renderer material to one passed in by the caller, or to the serialized
 * default material when null is passed.
 */
using UnityEngine;

// マテリアルを直接変えると色々問題が出るので渡してもらう
public class DefaultMaterial : MonoBehaviour 
{

	[SerializeField]
	Material default_material;

	public void SetMaterial( Material mate )
	{
		// 指定されなかった場合
		if( null == mate)
		{
			// デフォルト
			GetComponent<Renderer>().material = default_material;
		}
		// されていた場合
		else
		{
			// マテリアルを渡す
			GetComponent<Renderer>().material = mate;
		}
	}
}
