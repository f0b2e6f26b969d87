/*
 * Shows and builds the picture-frame UI. SetPictureSprite reads the picture dictionary from
 * GameData, keyed by frame number. It either hides the child Image "FRAME/Picture"+no or turns it
 * on with the atlas sprite for the picture hung there. isPicture tells whether an item name is one
 * of the four picture items that SetPictureSprite maps. The three Create methods each load a popup
 * prefab from the folder named by the current place key, rename the clone, parent it under
 * "UICanvas" and return it for the caller to set up.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PictureFrameScript : MonoBehaviour {

	/// <summary>
	/// 指定された絵の情報をセットする
	/// </summary>
	/// <param name="no">No.</param>
	public void SetPictureSprite( string no ) {
		// Indexing with no throws KeyNotFoundException when the dictionary has no entry for that
		// frame number; an empty string value means the frame holds no picture.
		Dictionary<string,string> dic = GameData.Instance.GetPictureDic();
		if( string.Empty == dic[no] ) {
			this.transform.FindChild( "FRAME/Picture" + no ).GetComponent<Image>().enabled = false;
			return;
		}
		string spriteNo = string.Empty;
		// Each of the four picture item names maps to one sprite suffix; e.g.
		// "item_picture_dogroom" gives the sprite "exhibition_two_frame_04".
		if( "item_picture_portrait" == dic[no] ) {
			spriteNo = "06";
		} else if( "item_picture_dogroom" == dic[no] ) {
			spriteNo = "04";
		} else if( "item_picture_crucifixion" == dic[no] ) {
			spriteNo = "05";
		} else if( "item_picture_playroom" == dic[no] ) {
			spriteNo = "07";
		} else {
			//ここには来ない
			this.transform.FindChild( "FRAME/Picture" + no ).GetComponent<Image>().enabled = false;
			return;
		}

		if( string.Empty == spriteNo ) return;

		// The Image is re-enabled before the sprite swap because an earlier call may have disabled
		// it for an empty frame.
		this.transform.FindChild( "FRAME/Picture" + no ).GetComponent<Image>().enabled = true;
		SetAtlasSprite.SetSprite( this.transform.FindChild("FRAME/Picture" + no).gameObject, "Event/ExhibitionIIAtlas1", "exhibition_two_frame_" + spriteNo, false );
	}

	/// <summary>
	/// 検査したアイテムは絵画か
	/// </summary>
	/// <returns><c>true</c>, if picture was ised, <c>false</c> otherwise.</returns>
	/// <param name="item">アイテム名</param>
	public bool isPicture( string item ) {
		if( item.Equals ("item_picture_portrait") ) {
			return true;
		} else if( item.Equals( "item_picture_dogroom" ) ) {
			return true;
		} else if( item.Equals( "item_picture_crucifixion" ) ) {
			return true;
		} else if( item.Equals( "item_picture_playroom" ) ) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// 額縁に絵画をはめ込む関数を呼ぶポップを作成する
	/// </summary>
	/// <returns>The setting picture pop.</returns>
	public GameObject CreateSetingPicturePop() {
		string nowPlaceKey = GameData.Instance.GetNowPlaceKey();
		// The prefab path depends on the current place key, so each place needs its own
		// PREFAB_SET_PICTURE_POPUP under Resources/Prefabs/<place>.
		GameObject obj = Instantiate( Resources.Load<GameObject>( "Prefabs/" + nowPlaceKey + "/PREFAB_SET_PICTURE_POPUP" ),
		                              Vector3.zero, Quaternion.identity ) as GameObject;
		// Renaming drops the "(Clone)" suffix Unity appends, so the object carries the exact
		// prefab name.
		obj.name = "PREFAB_SET_PICTURE_POPUP";
		// Passing false to SetParent keeps the prefab's own local layout instead of preserving its
		// world position.
		obj.transform.SetParent( GameObject.Find( "UICanvas" ).transform, false );
		return obj;		
	}

	/// <summary>
	/// 額縁を壁から取り外すポップを作成する
	/// </summary>
	/// <returns>The remove frame pop.</returns>
	public GameObject CreateRemoveFramePop() {
		string nowPlaceKey = GameData.Instance.GetNowPlaceKey();
		GameObject obj = Instantiate( Resources.Load<GameObject>( "Prefabs/" + nowPlaceKey + "/PREFAB_REMOVE_FRAME_POPUP" ),
		                              Vector3.zero, Quaternion.identity ) as GameObject;
		obj.name = "PREFAB_REMOVE_FRAME_POPUP";
		obj.transform.SetParent( GameObject.Find( "UICanvas" ).transform, false );
		return obj;
	}

	/// <summary>
	/// 額縁にはめ込んだ絵画を取り外すポップを作成する
	/// </summary>
	/// <returns>The remove picture pop.</returns>
	public GameObject CreateRemovePicturePop() {
		string nowPlaceKey = GameData.Instance.GetNowPlaceKey();
		GameObject obj = Instantiate( Resources.Load<GameObject>( "Prefabs/" + nowPlaceKey + "/PREFAB_REMOVE_PICTURE_POPUP" ),
		                              Vector3.zero, Quaternion.identity ) as GameObject;
		obj.name = "PREFAB_REMOVE_PICTURE_POPUP";
		obj.transform.SetParent( GameObject.Find( "UICanvas" ).transform, false );
		return obj;
	}

	
}
