/*
 * Runs a seven-slot move puzzle: slots 1–3 start with A pieces, slot 4 is empty, and slots 5–7
 * hold B pieces. A pieces move only toward higher slots and B pieces only toward lower ones,
 * either one step into the empty slot or a jump of two. After each move the board is redrawn and
 * checked: all B on 1–3 and all A on 5–7 clears the puzzle, while no legal move left shows the
 * game-over object.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MovingGameScript : MonoBehaviour {

	[SerializeField]
	private GameObject GameOverObj;
	
	/// <summary>
	/// Maps slot number 1–7 to a piece code: CharaA, CharaB or CharaNone.
	/// </summary>
	Dictionary<int, int> charaDic = new Dictionary<int, int>();

	int CharaA = 1;
	int CharaB = 2;
	int CharaNone = 0;

	/// <summary>
	/// Cleared on a win or on game over, so later taps are ignored.
	/// </summary>
	bool isGame = true;

	// Use this for initialization
	void Start () {
		// Disables world touches and hides the HUD item icon while the puzzle is open; clearing or
		// backing out restores the icon.
		GameData.Instance.CanTouchFlg = false;

		GameObject.Find("UICanvas").GetComponent<UIManager>().UnDisplayItemIcon();
	
		charaDic.Add(1,CharaA);
		charaDic.Add(2,CharaA);
		charaDic.Add(3,CharaA);
		charaDic.Add(4,CharaNone);
		charaDic.Add(5,CharaB);
		charaDic.Add(6,CharaB);
		charaDic.Add(7,CharaB);
	}
	
	/// <summary>
	/// Handles a tap on slot pos. An A at 3 with slot 4 empty moves to 4; an A at 2 with slot 3
	/// occupied and slot 4 empty jumps to 4. A tap on the empty slot returns early, while a blocked
	/// piece leaves the board unchanged but is still redrawn and checked.
	/// </summary>
	public void OnCharaImg(int pos) {
		if (!isGame) {
			return;
		}

		SoundManager.Instance.PlaySE(define.SoundPuzzle,0.5f);

		if (CharaA == charaDic[pos]) {
			// ContainsKey keeps moves within slots 1–7, and the one-step move is tried before the
			// jump.
			if (charaDic.ContainsKey(pos + 1) && CharaNone == charaDic[pos+1]) {
				charaDic[pos+1] = CharaA;
				charaDic[pos] = CharaNone;
			} else if (charaDic.ContainsKey(pos + 2) && CharaNone == charaDic[pos+2]) {
				charaDic[pos+2] = CharaA;
				charaDic[pos] = CharaNone;
			} 
		} else if (CharaB == charaDic[pos]) {
			if (charaDic.ContainsKey(pos - 1) && CharaNone == charaDic[pos-1]) {
				charaDic[pos-1] = CharaB;
				charaDic[pos] = CharaNone;
			} else if (charaDic.ContainsKey(pos - 2) && CharaNone == charaDic[pos-2]) {
				charaDic[pos-2] = CharaB;
				charaDic[pos] = CharaNone;
			}
		} else if (CharaNone == charaDic[pos]) {
			return;
		}
		
		foreach(int key in charaDic.Keys) {
			GameObject obj = transform.FindChild("Main/" + key.ToString() + "/Chara").gameObject;
			if (CharaA == charaDic[key]) {
				obj.GetComponent<Image>().enabled = true;
				SetAtlasSprite.SetSprite (obj, "Event/ExhibitionIIAtlas2", "exhibition_two_game_03");
			} else if (CharaB == charaDic[key]) {
				obj.GetComponent<Image>().enabled = true;
				SetAtlasSprite.SetSprite (obj, "Event/ExhibitionIIAtlas2", "exhibition_two_game_02");
			} else if (CharaNone == charaDic[key]) {
				obj.GetComponent<Image>().enabled = false;
			}
		}
		
		CheckJadgement();
	}
	
	/// <summary>
	/// Slot 4 is not checked for the win. When the puzzle is not cleared, isClear is reused to mean
	/// some piece still has a legal move, using the same rules as OnCharaImg.
	/// </summary>
	void CheckJadgement() {

		bool isClear = true;
		
		foreach(int key in charaDic.Keys) {
			if (key < 4) {
				if (CharaB != charaDic[key]) {
					isClear = false;
					break;
				}
			} else if (4 < key) {
				if (CharaA != charaDic[key]) {
					isClear = false;
					break;
				}
			}
		}
		
		if (isClear) {
			
			Debug.Log("CLEAR");
			SoundManager.Instance.PlaySE(define.SoundPuzzleClear,0.5f);
			GameObject.Find("Manager").GetComponent<EventManager>().UnLockAchievement ("12");

			if (GameObject.Find("Manager").GetComponent<EventManager>().SetEvent("EVENT_CLEAR_MOVE_PUZZLE")) {
				GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
			}

			GameObject.Find("UICanvas").GetComponent<UIManager>().SetUseItemIcon();

			isGame = false;

			Destroy(gameObject);
		} else {
			isClear = false;
			foreach(int key in charaDic.Keys) {
				if (CharaA == charaDic[key]) {
					if (charaDic.ContainsKey(key + 1) && CharaNone == charaDic[key+1]) {
						isClear = true;
						break;
					} else if (charaDic.ContainsKey(key + 2) && CharaNone == charaDic[key+2]) {
						isClear = true;
						break;
					}
				} else if (CharaB == charaDic[key]) {
					if (charaDic.ContainsKey(key - 1) && CharaNone == charaDic[key-1]) {
						isClear = true;
						break;
					} else if (charaDic.ContainsKey(key - 2) && CharaNone == charaDic[key-2]) {
						isClear = true;
						break;
					}
				}
			}
			
			if (!isClear) {
				GameOverObj.SetActive(true);

				isGame = false;
			}
		}
	}

	/// <summary>
	/// Resets by spawning a fresh copy of the puzzle prefab under EventCanvas and destroying this
	/// one; renaming drops the "(Clone)" suffix that Instantiate adds.
	/// </summary>
	public void OnReset() {
		SoundManager.Instance.PlaySE(define.SoundOpenMenu,0.5f);
	
		GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/ExhibitionII/PREFAB_PUZZLE_2"), Vector3.zero, Quaternion.identity) as GameObject;
		obj.name = "PREFAB_PUZZLE_2";
		obj.transform.SetParent (GameObject.Find("EventCanvas").transform, false);	
		
		Destroy(gameObject);
	}

	public void OnBack() {
		SoundManager.Instance.PlaySE(define.SoundMenuCommon,1.0f);
		
		if (GameObject.Find("Manager").GetComponent<EventManager>().SetEvent("EVENT_BACK_PUZZLE_2")) {
			GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
		}

		GameObject.Find("UICanvas").GetComponent<UIManager>().SetUseItemIcon();

		Destroy(gameObject);
	}

	/// <summary>
	/// With fewer than five magatama, a shortage prefab is shown instead of the hint popup, whose
	/// Yes spends five.
	/// </summary>
	public void OnHint() {
		SoundManager.Instance.PlaySE(define.SoundOpenMenu,0.5f);
	
		GameObject prefab = null;
		if (GameData.Instance.GetAllMagatama() < 5) {
			prefab = Resources.Load<GameObject>("Prefabs/Common/PREFAB_REDUCE_MAGATAMA");
		} else {
			prefab = Resources.Load<GameObject>("Prefabs/ExhibitionII/PREFAB_PUZZLE2_HINT_POP");
		}

		GameObject obj = Instantiate(prefab, prefab.transform.position, prefab.transform.rotation) as GameObject;
		obj.transform.SetParent (GameObject.Find("SpecialCanvas").transform, false);	
	}
}
