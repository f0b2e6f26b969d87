/*
 * ScriptableObject asset listing named entries, each with scene keys, a flag to require, a flag to
 * require absent, text and a touch count.
 */
using UnityEngine;

using System.Collections.Generic;

public class EventNameData : ScriptableObject {

	[System.Serializable]
	public class Param {
		public string name;
		public string[] sceneArray;
		public string conditionFlg;
		public string conditionFlgInNothing;
		public string contexts;
		public int touchCount;
	}

	public List<Param> list = new List<Param>();
}
