/*
 * While this tutorial prefab exists, touch and UI-button input are off. Start clears both GameData
 * flags, and DestroyPrefab sets them back to true before destroying the object.
 */
using UnityEngine;

public class SaveTutorialScript : MonoBehaviour {

	void Start() {
		//処理を止める
		GameData.Instance.CanTouchFlg = false;
		//ボタンも押せなくする
		GameData.Instance.CanPushUIFlg = false;
	}

	public void DestroyPrefab() {
		SoundManager.Instance.PlaySE( define.SoundMenuCommon, 1.0f );
		
		//処理を再開させる
		GameData.Instance.CanTouchFlg = true;
		//ボタンも押せるようにする
		GameData.Instance.CanPushUIFlg = true;

		//Destoryする
		Object.Destroy( this.gameObject );
	}
}
