/*
 * ScriptableObject asset whose list holds rows of four string fields: number, point, hint and flag
 * name.
 */
using UnityEngine;

using System.Collections.Generic;

public class AchievementData : ScriptableObject {

	[System.Serializable]
	public class Param {
		public string no;
		public string point;
		public string hint;
		public string flgName;
	}

	public List<Param> list = new List<Param>();
}
