/*
 * ScriptableObject asset of scene rows that DBGScript indexes by key to list contents; each row
 * also holds camera, sprite, prefab, room, event, flag and BGM settings.
 */
using UnityEngine;

using System.Collections.Generic;

public class SceneData : ScriptableObject {

	[System.Serializable]
	public class Param {
		public string key;
		public int no;
		public int fov;
		public string spriteInfo;
		public int cameraRotate;
		public string contents;
		public string touchPrefabName;
		public string eventPrefabFolder;
		public string roomName;
		public string eventKey;
		public string conditionFlg;
		public string bgmName;
		public float bgmVol;
		public bool isTitleEvent;
	}

	public List<Param> list = new List<Param>();
}
