/*
 * ScriptableObject asset whose list holds string rows of key, title, contents and format.
 */
using UnityEngine;

using System.Collections.Generic;

public class ArchiveData : ScriptableObject {

	[System.Serializable]
	public class Param {
		public string key;
		public string title;
		public string contents;
		public string format;
	}

	public List<Param> list = new List<Param>();
}
