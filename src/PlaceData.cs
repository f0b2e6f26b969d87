/*
 * ScriptableObject asset listing place rows that pair a key with a name.
 */
using UnityEngine;

using System.Collections.Generic;

public class PlaceData : ScriptableObject {

	[System.Serializable]
	public class Param {
		public string key;
		public string name;
	}

	public List<Param> list = new List<Param>();
}
