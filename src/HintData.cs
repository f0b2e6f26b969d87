/*
 * ScriptableObject asset listing hint rows with title, content, place, scene keys and two flag
 * conditions.
 */
using UnityEngine;

using System.Collections.Generic;

public class HintData : ScriptableObject {

	[System.Serializable]
	public class Param {
		public string no;
		public string title;
		public string content;
		public string place;
		public string[] sceneArray;
		public string conditionFlg;
		public string conditionFlgInNothing;
		/// <summary>
		/// Held as a string rather than a number.
		/// </summary>
		public string magatamaCount;
	}

	public List<Param> list = new List<Param>();
}
