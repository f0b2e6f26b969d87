/*
 * Popup whose Shop button opens the shop through TitleManager and whose No only closes; both play
 * a sound.
 */
using UnityEngine;

public class NotPurchaseSaveScript : MonoBehaviour {
	
	public void OnShop () {
		SoundManager.Instance.PlaySE(define.SoundOpenMenu,1.0f);
		
		GameObject.Find("Manager").GetComponent<TitleManager>().DisplayShop();
		
		Destroy(gameObject);
	}
	
	public void OnNo() {
		SoundManager.Instance.PlaySE(define.SoundMenuCommon,1.0f);
		
		Destroy(gameObject);		
	}
}
