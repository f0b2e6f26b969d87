/*
 * Builds the archive list from GameData's archive dictionary, with one ArchiveName row per key.
 * Unlocked rows show their title and are named after their key; locked rows show "????".
 * SelectAechive hides the list, the close button and the ad, marks the file as read, and opens a
 * text or image detail prefab as a child. That detail later calls CloseArchiveDetail to restore
 * the list. The ad object is visible only while IsPurchaseAds is false.
 */
using UnityEngine;
using UnityEngine.UI;//UIを使うのに必要！
using System.Collections.Generic;

public class ArchiveScript : MonoBehaviour {

	[SerializeField]
	private GameObject		Content;					// スクロールコンテントオブジェクト

	[SerializeField]
	private GameObject		ArchiveListObj;			// アーカイブリストオブジェクト

	[SerializeField]
	private GameObject		CloseBtnObj;				// 閉じるボタン

	[SerializeField]
	private GameObject		AdObject;					// 広告

	/// <summary>
	/// Maps each archive key to its parameters (title, format, contents). Start replaces it with
	/// GameData's dictionary, and SelectAechive reads the chosen entry from it.
	/// </summary>
	private Dictionary<string, ArchiveData.Param> dic = new Dictionary<string, ArchiveData.Param>();

	void Start () {
		dic = GameData.Instance.GetArchiveDic();

		foreach (string key in dic.Keys) {
			GameObject archiveName = Instantiate(Resources.Load<GameObject>("Prefabs/UI/ArchiveName"), Vector3.zero, Quaternion.identity) as GameObject;
			archiveName.transform.SetParent(Content.transform,false);


			if(GameData.Instance.GetArchiveData(key)){
				archiveName.transform.FindChild("Text").GetComponent<Text>().text = dic[key].title;
				// Only unlocked rows are renamed to their key. SelectAechive relies on this when
				// it finds the row's "New" icon by the path key + "/New".
				archiveName.name = key;

				// Rows already marked read through SetReadFile have their new icon hidden when the
				// list is built.
				if(GameData.Instance.ReadFile(key)){
					archiveName.GetComponent<ArchiveNameScript>().NotDisplayNewIcon();
				}
			}else{
				// Locked rows keep the prefab's name, and InteractableBtn is called on their
				// ArchiveNameScript.
				archiveName.transform.FindChild("Text").GetComponent<Text>().text = "????";
				archiveName.GetComponent<ArchiveNameScript>().InteractableBtn ();
			}			
		}

		if(GameData.Instance.IsPurchaseAds){
			AdObject.SetActive (false);
		}else{
			AdObject.SetActive (true);
		}
		return;
	}

	public void SelectAechive(string fileName){

		// The ad is hidden only when ads have not been purchased, because after purchase it is
		// already inactive from Start.
		ArchiveListObj.SetActive(false);		
		CloseBtnObj.SetActive(false);
		if(!GameData.Instance.IsPurchaseAds){
			AdObject.SetActive (false);
		}

		GameData.Instance.SetReadFile(fileName);
		// Clears the new icon at once, so the row updates without rebuilding the list.
		Content.transform.FindChild(fileName + "/New").GetComponent<Image>().enabled = false;

		// Only the formats "TEXT" and "IMAGE" create a detail panel, and both set the title as
		// "【title】" followed by a newline.
		if(dic[fileName].format.Equals("TEXT")){
			GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/UI/ArchiveTextDetail"), Vector3.zero, Quaternion.identity) as GameObject;
			obj.transform.SetParent(this.transform,false);
			obj.transform.FindChild("ArchiveTextTitle").GetComponent<Text>().text = "【" + dic[fileName].title + "】\n";
			obj.GetComponent<ArchiveDetailScript>().SetDetail(dic[fileName].contents, fileName);


		}else if(dic[fileName].format.Equals("IMAGE")){

			GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/UI/ArchiveImageDetail"), Vector3.zero, Quaternion.identity) as GameObject;

			obj.transform.SetParent(this.transform,false);
			string file = fileName;
			// For file_ghoulian_1, the title and contents still come from that entry, but the
			// picture uses the sprite file_ghoulian_2. The first view also sets
			// FLG_MENU_VIEW_GHOULIAN.
			if(fileName.Equals("file_ghoulian_1"))
			{
				// FLG設定 グール城閲覧フラグオン
				file = "file_ghoulian_2";
				if(!GameData.Instance.GetEventFlg("FLG_MENU_VIEW_GHOULIAN"))
				{
					GameData.Instance.SetEventFlg("FLG_MENU_VIEW_GHOULIAN");
				}
			}
			obj.transform.FindChild("ArchiveTextTitle").GetComponent<Text>().text = "【" + dic[fileName].title + "】\n";
			obj.GetComponent<ArchiveDetailScript>().SetDetail(dic[fileName].contents, file);
		}


	}

	/// <summary>
	/// Called by ArchiveDetailScript.OnCloseBtn just before the detail destroys itself. It undoes
	/// the hiding that SelectAechive did.
	/// </summary>
	public void CloseArchiveDetail(){
		SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1f);
		ArchiveListObj.SetActive(true);		
		CloseBtnObj.SetActive(true);

		if(!GameData.Instance.IsPurchaseAds){
			AdObject.SetActive (true);
		}

	}

	//**********************
	//
	// 閉じるボタンイベント
	//
	//**********************
	public void OnCloseArchivePopup(){
		GameObject.Find("UICanvas").GetComponent<UIManager>().ClosePopup();
	}

}
