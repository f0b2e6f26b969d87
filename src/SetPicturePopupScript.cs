/*
 * Text and answer handling for the popup that confirms hanging or removing pictures. The caller
 * picks the message by calling SetPicture, RemovePicture, RemoeveFrame or SetBigFramePicture.
 * These build a prompt from the picture dictionary, which maps frame number to item name, and from
 * GameData.SetItem, the picture being hung. The caller must also assign func, because OnSelect
 * passes the player's answer to it and then destroys the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SetPicturePopupScript : MonoBehaviour {

	public delegate void funcDelegate(bool isYes);
	/// <summary>
	/// Must be assigned before a button calls OnSelect.
	/// </summary>
	public funcDelegate func;

	void Start() {
	}

	/// <summary>
	/// 文章を普通の絵を飾るパターンにセットする
	/// </summary>
	public void SetPicture() {
		// The message is built in order: a removal line for the current picture, then the new
		// picture's name, then the question.
		string set = string.Empty;

		Dictionary<string,string> pictureDic = GameData.Instance.GetPictureDic();
		//先に現在飾っている絵を取り外す
		if( string.Empty != pictureDic[ "1" ] ) {
			if( pictureDic[ "1" ].Equals( "item_picture_portrait" ) ) {
				set = "肖像画";
			} else if( pictureDic[ "1" ].Equals( "item_picture_dogroom" ) ) {
				set = "イヌの絵";
			} else if( pictureDic[ "1" ].Equals( "item_picture_crucifixion" ) ) {
				set = "磔(はりつけ)の絵";
			} else if( pictureDic[ "1" ].Equals( "item_picture_playroom" ) ) {
				set = "プレイルームの絵";
			}
			// If the hung item is not one of the four names, this line is only "を外して".
			set += "を外して\n";
		}

		//飾る絵の名称
		if( GameData.Instance.SetItem.Equals( "item_picture_portrait" ) ) {
			set += "肖像画";
		} else if( GameData.Instance.SetItem.Equals( "item_picture_dogroom" ) ) {
			set += "イヌの絵";
		} else if( GameData.Instance.SetItem.Equals( "item_picture_crucifixion" ) ) {
			set += "磔(はりつけ)の絵";
		} else if( GameData.Instance.SetItem.Equals( "item_picture_playroom" ) ) {
			set += "プレイルームの絵";
		}

		
		this.transform.FindChild( "Text" ).GetComponent<Text>().text = set + "を飾りますか？";

	}

	/// <summary>
	/// アイテム欄を押した段階では、その枠に飾る絵がないため外し候補のみ渡す
	/// </summary>
	public void RemovePicture( string no ) {
		string set = string.Empty;
		
		Dictionary<string,string> pictureDic = GameData.Instance.GetPictureDic();
		//先に現在飾っている絵を取り外す
		if( string.Empty != pictureDic[ no ] ) {
			if( pictureDic[ no ].Equals( "item_picture_portrait" ) ) {
				set = "肖像画";
			} else if( pictureDic[ no ].Equals( "item_picture_dogroom" ) ) {
				set = "イヌの絵";
			} else if( pictureDic[ no ].Equals( "item_picture_crucifixion" ) ) {
				set = "磔(はりつけ)の絵";
			} else if( pictureDic[ no ].Equals( "item_picture_playroom" ) ) {
				set = "プレイルームの絵";
			}
		}
				
		this.transform.FindChild( "Text" ).GetComponent<Text>().text = set + "を\n外しますか？";
	}

	/// <summary>
	/// 額縁だけ外す時のポップ
	/// </summary>
	public void RemoeveFrame() {
		this.transform.FindChild( "Text" ).GetComponent<Text>().text = "額縁を外しますか？";
	}

	/// <summary>
	/// YESかNOが押された時
	/// </summary>
	public void OnSelect( bool isYes ) {
		// Yes and No play different menu sounds.
		if( isYes ) {
			SoundManager.Instance.PlaySE( define.SoundOpenMenu, 1.0f );
		} else {
			SoundManager.Instance.PlaySE( define.SoundMenuCommon, 1.0f );
		}

		//呼び出し元のクラスにYESかNOかを伝える
		func( isYes );

		// func runs before this destroy, so the callback can still reach the popup object.
		Object.Destroy( this.gameObject );
	}

	/// <summary>
	/// 文章を大きい額縁に飾る飾るパターンにセットする
	/// </summary>
	public void SetBigFramePicture( string no ) {
		string set = string.Empty;
		
		Dictionary<string,string> pictureDic = GameData.Instance.GetPictureDic();
		//先に現在飾っている絵を取り外す
		if( string.Empty != pictureDic[ no ] ) {
			if( pictureDic[ no ].Equals( "item_picture_portrait" ) ) {
				set = "肖像画";
			} else if( pictureDic[ no ].Equals( "item_picture_dogroom" ) ) {
				set = "イヌの絵";
			} else if( pictureDic[ no ].Equals( "item_picture_crucifixion" ) ) {
				set = "磔(はりつけ)の絵";
			} else if( pictureDic[ no ].Equals( "item_picture_playroom" ) ) {
				set = "プレイルームの絵";
			}
			set += "を外して\n";
		} else {
			// With an empty frame, a bare newline keeps the same line count as when a removal line
			// is present.
			set += "\n";
		}

		string symbolName = string.Empty;

		// Frame numbers "1" to "4" map to symbol sprites. Any other number leaves symbolName
		// empty, but the Mark image is still enabled and SetSprite is still called.
		if( no.Equals( "1" ) ) {
			symbolName = "symbol_spade";
		} else if( no.Equals( "2" ) ) {
			symbolName = "symbol_diamond";
		} else if( no.Equals( "3" ) ) {
			symbolName = "symbol_triangle";
		} else if( no.Equals( "4" ) ) {
			symbolName = "symbol_playroom";
		}

		this.transform.FindChild( "Mark" ).GetComponent<Image>().enabled = true;

		SetAtlasSprite.SetSprite( this.transform.FindChild( "Mark" ).gameObject, "Event/ExhibitionIIAtlas2", symbolName, true );

		set += "          に\n";

		//飾る絵の名称
		if( GameData.Instance.SetItem.Equals( "item_picture_portrait" ) ) {
			set += "肖像画";
		} else if( GameData.Instance.SetItem.Equals( "item_picture_dogroom" ) ) {
			set += "イヌの絵";
		} else if( GameData.Instance.SetItem.Equals( "item_picture_crucifixion" ) ) {
			set += "磔(はりつけ)の絵";
		} else if( GameData.Instance.SetItem.Equals( "item_picture_playroom" ) ) {
			set += "プレイルームの絵";
		}

		
		this.transform.FindChild( "Text" ).GetComponent<Text>().text = set + "を飾りますか？";
	}

}
