/*
 * Handles a tap on an item icon. It plays the menu sound, dims the icon to half brightness and
 * passes the object's name to the ItemScript on UICanvas/ItemPop as the selected item.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemIconScript : MonoBehaviour
{
	//==============================================================
	// public
	//==============================================================

	/// <summary>
	/// アイテムをクリックした時
	/// </summary>
	public void OnItemIcon()
	{
		SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1.0f);

		// 本体は暗くする
		gameObject.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1.0f);		
		
		GameObject.Find("UICanvas/ItemPop").GetComponent<ItemScript>().SelectItem(transform.name, false);
	}
		
	/// <summary>
	/// アイコンを破棄する
	/// </summary>
	private void DestroyIcon()
	{
		Destroy(gameObject);		
	}
}
