/*
 * Skip button: it plays a sound, adds a fade-out prefab under SpecialCanvas, sets the scene
 * string, and after 2 seconds loads the game scene with the new-game option.
 */
using UnityEngine;
using DG.Tweening;
using UniRx;

public class SkipScript : MonoBehaviour {
	
	//スキップを押した時に呼ばれる
	public void OnSkip() {
		SoundManager.Instance.PlaySE( define.SoundOpenMenu, 1.0f );

		//ここでもフェードアウト
		GameObject obj = Instantiate( Resources.Load<GameObject>( "Prefabs/Common/PREFAB_FADE_OUT" ), Vector3.zero, Quaternion.identity ) as GameObject;
		obj.name = "FADE_OUT";
		obj.transform.SetParent( GameObject.Find( "SpecialCanvas" ).transform, false );
		
		// This is set before the timer so the value is in place when the game scene loads.
		GameData.Instance.SceneString = "SCENE_WAREHOUSE_FIRST";

		Observable.Timer( System.TimeSpan.FromSeconds( 2f ) )
		.Subscribe( _ => {
			GlobalObject.LoadLevelWithString( define.SceneNameGame, define.SceneOptNewGame );
		} );
	}
	

}
