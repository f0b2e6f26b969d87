/*
 * Handles taps on the exhibition room's big frame. GameData's picture dictionary maps each slot
 * number to a picture item id, or to an empty string when the slot is empty. OnFrame stores the
 * slot in selectNo and then, depending on the held item, opens a set-picture popup, a
 * frame-removal popup (for "item_bar"), a picture-removal popup, or a text event. Each popup
 * answers through a yes/no callback, and the callbacks read selectNo, so it must be set before the
 * popup opens. Pictures taken out of a slot go back to the player through SetItemFlg.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

//
// 1H 展示室の大枠
//
public class BigFrameScript : PictureFrameScript {
	/// <summary>
	/// The slot chosen by the last OnFrame call. It is read later by the popup callbacks.
	/// </summary>
	private string selectNo = "1";			//選択した場所

	void Start () {
		Dictionary<string, string> pictureDic = GameData.Instance.GetPictureDic ();
		foreach (string key in pictureDic.Keys) {
			SetPictureSprite(key);
		}
	}

	public void OnFrame(string no){

		// Taps are ignored while CanTouchFlg is false. UIManager clears that flag while a header
		// popup is open.
		if(!GameData.Instance.CanTouchFlg){
			return;
		}

		selectNo = no;
		if(isPicture(GameData.Instance.SetItem)){
			GameObject obj = CreateSetingPicturePop();
			obj.GetComponent<SetPicturePopupScript>().func = SelectPopupBigFrameCallback;	
			obj.GetComponent<SetPicturePopupScript>().SetBigFramePicture(no);
		}else if(GameData.Instance.SetItem.Equals("item_bar")){

			GameObject obj = CreateRemoveFramePop();
			obj.GetComponent<SetPicturePopupScript>().func = SelectRemoevBigFramePopupCallback;	
			obj.GetComponent<SetPicturePopupScript>().RemoeveFrame();

		}else{
			// No picture is held here. A filled slot offers to remove its picture, and an empty
			// slot plays the frame's description event.
			Dictionary<string, string> pictureDic = GameData.Instance.GetPictureDic ();

			//画像がある場合
			if(string.Empty != pictureDic[no]){
				GameObject obj = CreateRemovePicturePop();
				obj.GetComponent<SetPicturePopupScript>().func = SelectRemovePopupCallback;	
				obj.GetComponent<SetPicturePopupScript>().RemovePicture(selectNo);

			}else{
				GameObject manager = GameObject.Find ("Manager");
				manager.GetComponent<EventManager> ().SetEvent ("TEXT_EXHIBITION_II_BIG_FRAME");
			}
		}
	}

	//---------------------------------------
	// 表示画像設定選択ポップアップコールバック
	private void SelectPopupBigFrameCallback (bool isYes) {

		// When replacing a picture, the old one is returned with SetItemFlg before the held item
		// is stored in the slot. The held item is then deleted through EventManager.DeleteItem.
		if(isYes){
			Dictionary<string, string> pictureDic = GameData.Instance.GetPictureDic ();

			//画像がある場合
			if(string.Empty != pictureDic[selectNo]){
				GameData.Instance.SetItemFlg(pictureDic[selectNo]);
			}
			GameData.Instance.SetPictureDic(selectNo, GameData.Instance.SetItem);
			SoundManager.Instance.PlaySE(define.SoundPuzzleClear, 1f);
			SetPictureSprite(selectNo);
			GameObject manager = GameObject.Find ("Manager");
			manager.GetComponent<EventManager>().DeleteItem (GameData.Instance.SetItem, false);
		}
	}

	//---------------------------------------
	// 額縁削除ポップアップコールバック
	private void SelectRemoevBigFramePopupCallback (bool isYes) {

		if(isYes){
			Dictionary<string, string> pictureDic = GameData.Instance.GetPictureDic ();
			// The keys are copied into a list first, so the loop stays valid even if SetPictureDic
			// changes the dictionary fetched above.
			List<string> keyList = new List<string> (pictureDic.Keys);

			foreach(string key in keyList){
				if(string.Empty != pictureDic[key]){
					GameData.Instance.SetItemFlg(pictureDic[key]);
					GameData.Instance.SetPictureDic(key, string.Empty);
				}
			}
			// Clears the "set big frame" flag and sets the "got one frame" flag. The pickup event
			// starts only when SetEvent returns true.
			GameData.Instance.SetNonActiveEventFlg("FLG_EXHIBITION_II_SET_BIG_FRAME");
			GameData.Instance.SetEventFlg("FLG_EXHIBITION_II_GET_ONE_FRAME");

			if(GameObject.Find ("Manager").GetComponent<EventManager> ().SetEvent ("EVENT_EXHIBITION_II_GET_BIG_FRAME")){
				GameObject.Find ("Manager").GetComponent<EventManager> ().StartEvent ();
			}
		}
	}

	//---------------------------------------
	// 画像削除ポップアップコールバック
	private void SelectRemovePopupCallback (bool isYes) {

		if(isYes){
			// The slot number selects the child image, so slot "2" hides FRAME/Picture2. The
			// picture id goes back to the player before the slot is emptied.
			transform.FindChild("FRAME/Picture" + selectNo).GetComponent<Image> ().enabled = false;
			Dictionary<string, string> pictureDic = GameData.Instance.GetPictureDic ();
			GameData.Instance.SetItemFlg(pictureDic[selectNo]);
			GameData.Instance.SetPictureDic(selectNo, string.Empty);
		}
	}
}
