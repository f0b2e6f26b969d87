/*
 * Each frame, watches the camera's yaw. When it is strictly between 210 and 250 degrees, it asks
 * EventManager to queue EVENT_BACK_LADY_GHOST, starts the event if it was accepted, and removes
 * itself.
 */
using UnityEngine;

public class PortraitLadyGhost : MonoBehaviour {

	private GameObject cameraObj;


	//-------------------------------------------------------
	/// <summary>起動処理</summary>
	void Start() {
		this.cameraObj = GameObject.Find("CameraObject");
	}

	//----------------------------------------------------------------
	/// <summary>更新</summary>
	void Update() {

		if( null == this.cameraObj ) return;

		if( 210 < this.cameraObj.transform.localEulerAngles.y ) {
			if( this.cameraObj.transform.localEulerAngles.y < 250 ) {
				if( GameObject.Find("Manager").GetComponent<EventManager>().SetEvent( "EVENT_BACK_LADY_GHOST" ) ) {
					GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
				}
				// Destroy(this) removes only this component, not the GameObject, and runs whether
				// or not SetEvent accepted the event, so the check fires once.
				Destroy( this );
			}
		}

		
	}

}
