/*
 * Load confirmation popup: OK asks the TitleManager on "Manager" to load save data, and No just
 * closes. Both play a sound and destroy the popup.
 */
using UnityEngine;

public class SavedataLoadScript : MonoBehaviour {



	//OKの処理
	public void OnSavedataLoad() {
		SoundManager.Instance.PlaySE( define.SoundOpenMenu, 1.0f );

		//セーブデータを読み込む
		GameObject.Find("Manager").GetComponent<TitleManager>().LoadSaveData();
		
		Object.Destroy( this.gameObject );
		
	}
	
	//NOの処理
	//ポップを消すだけ
	public void OnNo() {
		SoundManager.Instance.PlaySE( define.SoundMenuCommon, 1.0f );

		Object.Destroy( this.gameObject );

	}
}
