/*
 * Controls picture frame "1". Start shows its stored picture, and a tap opens one of three popups
 * depending on the equipped item: placing a picture, removing the frame with "item_bar", or taking
 * back the current picture. Each popup has a callback that acts only on Yes. With nothing relevant
 * equipped and an empty frame, a tap sets a text event instead.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class OneFrameScript : PictureFrameScript {
	// Use this for initialization
	void Start () {
		SetPictureSprite("1");
	}
	
	public void OnFrame() {
		if (!GameData.Instance.CanTouchFlg) {
			return;
		}

		string place = GameData.Instance.GetNowPlaceKey();
		
		if (isPicture(GameData.Instance.SetItem)) {
			
			GameObject obj = CreateSetingPicturePop();
			obj.GetComponent<SetPicturePopupScript>().func = SelectPopupCallback;
			obj.GetComponent<SetPicturePopupScript>().SetPicture();
			
		} else if (GameData.Instance.SetItem.Equals("item_bar")) {
			
			GameObject obj = CreateRemoveFramePop();
			obj.GetComponent<SetPicturePopupScript>().func = SelectRemoevFramePopupCallback;
			obj.GetComponent<SetPicturePopupScript>().RemoeveFrame();
			
		} else {

			Dictionary<string, string> pictureDic = GameData.Instance.GetPictureDic();
			// An empty string in the picture dictionary marks an empty frame.
			if (string.Empty != pictureDic["1"]) {
				
				GameObject obj = CreateRemovePicturePop();
				obj.GetComponent<SetPicturePopupScript>().func = SelectRemovePopupCallback;
				obj.GetComponent<SetPicturePopupScript>().RemovePicture("1");
			} else {
				GameObject.Find("Manager").GetComponent<EventManager>().SetEvent("TEXT_EXHIBITION_II_ONE_FRAME");
			}
		} 

	}

	/// <summary>
	/// Placing swaps pictures. Any picture already in the frame goes back to the inventory, and the
	/// equipped picture is stored and drawn, then removed from the inventory. SetItem is read for
	/// SetPictureDic before it is passed to DeleteItem.
	/// </summary>
	private void SelectPopupCallback(bool isYes) {
		if (isYes) {
			Dictionary<string, string> pictureDic = GameData.Instance.GetPictureDic();
			if (string.Empty != pictureDic["1"]) {
				GameData.Instance.SetItemFlg(pictureDic["1"]);
			}
			SoundManager.Instance.PlaySE(define.SoundPuzzleClear,1.0f);
			GameData.Instance.SetPictureDic("1", GameData.Instance.SetItem);
			SetPictureSprite("1");

			GameObject.Find("Manager").GetComponent<EventManager>().DeleteItem(GameData.Instance.SetItem, false);
		}
	}
	
	private void SelectRemovePopupCallback(bool isYes) {
		if (isYes) {
			transform.FindChild("FRAME/Picture1").GetComponent<Image>().enabled = false;
			Dictionary<string, string> pictureDic = GameData.Instance.GetPictureDic();
			GameData.Instance.SetItemFlg(pictureDic["1"]);
			GameData.Instance.SetPictureDic("1", string.Empty);
		}
	}

	/// <summary>
	/// Before the frame is taken, any picture in it returns to the inventory; then the flag is set
	/// and the frame event started.
	/// </summary>
	private void SelectRemoevFramePopupCallback(bool isYes) {
		if (isYes) {
	
			Dictionary<string, string> pictureDic = GameData.Instance.GetPictureDic();
			if (string.Empty != pictureDic["1"]) {
				GameData.Instance.SetItemFlg(pictureDic["1"]);
				GameData.Instance.SetPictureDic("1", string.Empty);
			}
			
			GameData.Instance.SetEventFlg("FLG_EXHIBITION_II_GET_ONE_FRAME");

			if (GameObject.Find("Manager").GetComponent<EventManager>().SetEvent("EVENT_EXHIBITION_II_GET_ONE_FRAME")) {
				GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
			}
		}
	}
}
