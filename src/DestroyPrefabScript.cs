/*
 * Destroys the GameObject this component is on when DestoryPrefab is called.
 */
using UnityEngine;

public class DestroyPrefabScript : MonoBehaviour 
{
	public void DestoryPrefab()
	{
		Destroy(this.gameObject);
	}
}
