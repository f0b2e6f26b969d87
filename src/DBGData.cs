/*
 * ScriptableObject asset that maps an event key to arrays of item flag names and event flag names.
 */
using UnityEngine;

using System.Collections.Generic;

public class DBGData : ScriptableObject {

	[System.Serializable]
	public class Param {
		public string event_key;
		public string[] item_flg_array;
		public string[] flg_array;
	};

	public List<Param> list = new List<Param>();
}
