/*
 * Yes button of a store-review dialog: it plays the menu sound, opens the store listing and then
 * destroys the dialog object.
 */
using UnityEngine;

public class ReviewStoreScript : MonoBehaviour {
	
	
	//ストアにジャンプさせる
	public void OnYes() {
		SoundManager.Instance.PlaySE( define.SoundOpenMenu, 1.0f );
		Application.OpenURL("market://details?id=app.bratavex.playroom");		
		//ダイアログを消す
		Object.Destroy( this.gameObject );
	}


}
