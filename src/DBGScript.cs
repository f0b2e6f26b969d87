/*
 * Fills a scroll view with one prefab button per SceneData key, each showing that scene's contents
 * and handing its key to DBGList.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DBGScript : MonoBehaviour
{
	[SerializeField] private RectTransform prefab;
	[SerializeField] private GameObject scroll;
	
	public void SetList()
	{
		scroll.SetActive (true);

		SceneData sceneData = Resources.Load<SceneData> ("Xml/Data/SceneData");
		Dictionary<string,SceneData.Param> sceneTable = new Dictionary<string, SceneData.Param>();
		foreach( SceneData.Param param in sceneData.list ){
			// Dictionary.Add throws on a repeated key, so each SceneData key must be unique.
			sceneTable.Add( param.key, param );
		}

		foreach (string key in sceneTable.Keys) {
			RectTransform obj = GameObject.Instantiate (prefab) as RectTransform;
			// Items are parented under Viewport/Content, keeping local layout because
			// worldPositionStays is false.
			obj.SetParent (scroll.transform.FindChild("Viewport/Content").transform, false);
			obj.GetComponent<DBGList> ().key = key;
			Text text = obj.GetComponentInChildren<Text> ();
			text.text = sceneTable[key].contents;
		}
	}


	public void OnArchive()
	{
	}
}
