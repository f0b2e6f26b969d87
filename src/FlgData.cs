/*
 * ScriptableObject asset listing flag rows with a string key, integer number and contents text.
 */
using UnityEngine;

using System.Collections.Generic;

public class FlgData : ScriptableObject {

	[System.Serializable]
	public class Param {
		public string key;
		public int no;
		public string contents;
	}

	public List<Param> list = new List<Param>();
}
