/*
 * Checks whether the block puzzle is solved. It is solved when every child that has a
 * SnappingUnits component reports the correct position. Start turns the main camera off. The first
 * solved check plays a sound, turns the main camera back on, unlocks achievement "6" and runs the
 * clear event. isClear makes every later call do nothing.
 */
using UnityEngine;

//
// 3o 7M ブロックパズル
//

public class CorrectValueScript : MonoBehaviour {

	[SerializeField]
	private GameObject		 canvas;

	public bool			dragObject = false;
	private bool		isClear = false;				// クリア状態

	void Start () {
		GameObject manager = GameObject.Find ("Manager");
		manager.GetComponent<EventManager>().SetMainCamera (false);
	}

	//***************************
	//
	// クリアチェック
	//
	//***************************
	public void CheckCorrect()
	{
		bool isPosition = true;
		foreach (Transform child in this.transform)
		{
			// Children without SnappingUnits are skipped, and the first piece in a wrong position
			// ends the loop.
			if(null != child.gameObject.GetComponent<SnappingUnits>() && (!child.gameObject.GetComponent<SnappingUnits>().IsCollectPosition()))
			{
				isPosition = false;
				break;
			}
		}

		// isClear makes sure the sound, achievement and event happen only once, even if
		// CheckCorrect is called again after the puzzle is solved.
		if(isPosition && !isClear) {
			isClear = true;

			// パズルが正解状態
			Debug.Log ("*******  END  *******");
			SoundManager.Instance.PlaySE(define.SoundPuzzleClear, 0.5f);

			GameObject manager = GameObject.Find ("Manager");
			
			manager.GetComponent<EventManager> ().SetMainCamera (true);

			// Achievement 解錠
			manager.GetComponent<EventManager> ().UnLockAchievement("6", string.Empty);
			if (manager.GetComponent<EventManager> ().SetEvent ("EVENT_CLEAR_BLOCK_PUZZLE")) {
				manager.GetComponent<EventManager> ().StartEvent ();
			}
		}
	}
}
