/*
 * Hint popup for the move puzzle. No just closes it; Yes records an analytics event, spends five
 * magatama, sets the main camera, refreshes the HUD item icon and starts the event that clears the
 * puzzle.
 */
using UnityEngine;

public class MovePuzzleHintScript : MonoBehaviour {

	void Start () {
	
	}

	public void OnMagatamaNo() {
		SoundManager.Instance.PlaySE(define.SoundMenuCommon,1.0f);

		Destroy(gameObject);
	}

	public void OnMagatamaYes() {
		GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendMagatamaEvent("31");
		
		SoundManager.Instance.PlaySE(define.SoundMenuCommon,1.0f);

		GameData.Instance.ReduceMagatama(5);

		
		GameObject.Find("Manager").GetComponent<EventManager>().SetMainCamera(true);
		
		GameObject.Find("UICanvas").GetComponent<UIManager>().SetUseItemIcon();
		
		if (GameObject.Find("Manager").GetComponent<EventManager>().SetEvent("EVENT_MAGATAMA_CLEAR_MOVE_PUZZLE")) {
			GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
		}
		
		Destroy(gameObject);
	}
}
