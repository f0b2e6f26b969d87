/*
 * Spins this object about the Y axis from horizontal drags, with inertia. OnDragging is subscribed
 * to IT_Gesture only while the component is enabled and stores a yaw speed from the drag delta.
 * Update applies that speed every frame and decays it. In ExhibitionI and Portrait, a fast spin
 * may spawn one hand prefab on the UI canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class RotateCameraScript : MonoBehaviour {

	/// <summary>
	/// While this image is enabled, drags are ignored.
	/// </summary>
	[SerializeField]
	private Image eventSprite;		//イベントが残ってたらドラッグさせたくないのでチェックするよう
	/// <summary>
	/// Its stopSec is reset to zero on every accepted drag.
	/// </summary>
	[SerializeField]
	private EventManager eventManager;		//ランダム幽霊用

	/// <summary>
	/// The value is negative, so a drag with delta.x of 100 gives a yaw speed of -4 degrees per
	/// frame.
	/// </summary>
	public float rotYSpeedModifier = -0.04f;

	/// <summary>
	/// Degrees of yaw added each frame.
	/// </summary>
	private float orbitSpeedY; // 加速度
	/// <summary>
	/// Set once a hand has spawned and never reset here, so at most one hand appears per component
	/// lifetime.
	/// </summary>
	private bool isGhost;

	/// <summary>
	/// 起動処理
	/// </summary>
	void Start() {

	}

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update() {
		float y = this.transform.rotation.eulerAngles.y;
		// The current yaw is rebuilt with no pitch or roll, so any X or Z tilt is dropped every
		// frame.
		Quaternion to = Quaternion.Euler( 0, y, 0 )  						// 0 から y への回転
			* Quaternion.Euler( 0, orbitSpeedY, 0 );
		
		this.transform.rotation = to;
		
		// At 60 fps the factor is 0.95, so the speed halves in about 14 frames.
		orbitSpeedY *= 1 - ( Time.deltaTime * 3.0f );								// 加速度を減少させる

		if( GameData.Instance.GetNowPlaceKey().Equals( "ExhibitionI" ) || GameData.Instance.GetNowPlaceKey().Equals( "Portrait" ) ) {	//ここはデモ画面の部屋では呼ばれない
			DisplayHand();
		}


	}

	//-------------------------------------------------------
	/// <summary>起動時</summary>
	void OnEnable() {
		IT_Gesture.onDraggingE += OnDragging;
		// The speed is reset on enable so a spin from before the disable does not carry on.
		orbitSpeedY = 0;
	}

	/// <summary>無効化時</summary>
	void OnDisable() {
		IT_Gesture.onDraggingE -= OnDragging;
	}

	void OnDragging( DragInfo dragInfo ) {
		if( eventSprite.enabled ) return;
		//動かして良い状況か
		if (GameData.Instance.CanTouchFlg == false) {
			return;
		}
		eventManager.stopSec = 0;
		// Mouse drags with index 1 go to OnMFDragging, which is empty, so they do not rotate the
		// view.
		if( dragInfo.isMouse == true && dragInfo.index == 1 ) {
			OnMFDragging( dragInfo );
		} else {
			//ドラッグ量を記録する
			this.orbitSpeedY = ( dragInfo.delta.x * rotYSpeedModifier );
		}
	}

	//----------------------------------------------------------
	//マルチFingerでの回転
	void OnMFDragging( DragInfo dragInfo ) {
	}

	void DisplayHand() {
		// On each frame with speed above 5, this sets FLG_COMMON_HAND and then rolls a 20% chance.
		// Failed rolls are tried again on later frames while the speed stays above the threshold.
		if( !isGhost && 5 < orbitSpeedY ) {
			GameData.Instance.SetEventFlg( "FLG_COMMON_HAND" );
			//確率で出す
			bool okFlg = Random.Range( 0.0f, 1.0f ) < 0.2f; 
			if( ! okFlg ) return;

			isGhost = true;
			
			GameObject obj = Instantiate( Resources.Load<GameObject>( "Prefabs/Common/PREFAB_HAND" ),
			                             Vector3.zero, Quaternion.identity ) as GameObject;
			obj.transform.SetParent( GameObject.Find( "UICanvas" ).transform, false );
			obj.name = "PREFAB_HAND";
		} else if( !isGhost && orbitSpeedY < -5 ) {
			GameData.Instance.SetEventFlg( "FLG_COMMON_HAND" );
			//確率で出す
			bool okFlg = Random.Range( 0.0f, 1.0f ) < 0.2f; 
			if( ! okFlg ) return;
			
			isGhost = true;
			
			GameObject obj = Instantiate( Resources.Load<GameObject>( "Prefabs/Common/PREFAB_HAND" ),
			                             Vector3.zero, Quaternion.identity ) as GameObject;
			obj.transform.SetParent( GameObject.Find( "UICanvas" ).transform, false );
			obj.name = "PREFAB_HAND";
			// The hand for a negative spin is turned 180 degrees about Y to mirror it.
			obj.transform.SetEulerAnglesY(180);
		}

	}

}
