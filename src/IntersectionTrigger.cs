/*
 * Passes contacts with other trigger colliders on to a SnappingUnits script, setting it to
 * intersecting on entry and clearing that on exit.
 */
using UnityEngine;

public class IntersectionTrigger : MonoBehaviour
{
	private SnappingUnits snappingScript;
	private GameObject Target_Object;
	bool Check_Flag;

	public void SetSnappingScript(SnappingUnits script)
	{
		snappingScript = script;
	}

	/// <summary>
	/// SetSnappingScript must be called before any contact happens, and contacts with non-trigger
	/// colliders are ignored.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		if(other.isTrigger)
		{
			snappingScript.SetIntersecting(true);
		}
		else
		{
			
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(other.isTrigger)
		{
			snappingScript.SetIntersecting(false);
		}
	}
}
