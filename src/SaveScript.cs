/*
 * Save confirmation popup: Yes saves to the selected slot through GameData.SaveSlot, and both
 * buttons play a sound and close the popup through UIManager.
 */
using UnityEngine;

public class SaveScript : MonoBehaviour {

	//はいを押した時
	public void OnSave() {
		//セーブデータとして選択しているIDにsaveを行う
		GameData.Instance.SaveSlot();

		SoundManager.Instance.PlaySE( define.SoundOpenMenu, 1.0f );
		GameObject.Find( "UICanvas" ).GetComponent<UIManager>().ClosePopup( true );
	}

	//いいえを押した時
	public void OnNo() {
		SoundManager.Instance.PlaySE( define.SoundMenuCommon, 1.0f );
		GameObject.Find( "UICanvas" ).GetComponent<UIManager>().ClosePopup( true );
	}
}
