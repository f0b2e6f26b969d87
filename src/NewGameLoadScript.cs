/*
 * Confirmation popup: Yes starts a new game through TitleManager, No only closes; both play a
 * sound.
 */
using UnityEngine;

public class NewGameLoadScript : MonoBehaviour {
	
	public void OnNewGame () {
		SoundManager.Instance.PlaySE(define.SoundOpenMenu,1.0f);
		
		GameObject.Find("Manager").GetComponent<TitleManager>().StartNewGame();
		
		Destroy(gameObject);
	}
	
	public void OnNo() {
		SoundManager.Instance.PlaySE(define.SoundMenuCommon,1.0f);
		
		Destroy(gameObject);		
	}
}
