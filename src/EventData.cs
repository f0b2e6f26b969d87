/*
 * ScriptableObject asset whose list holds event rows: a name, an integer number, kind, content and
 * an extra string.
 */
using UnityEngine;

using System.Collections.Generic;

public class EventData : ScriptableObject {

	[System.Serializable]
	public class Param {
		public string name;
		public int no;
		public string kind;
		public string content;
		public string other;
	}

	public List<Param> list = new List<Param>();
}
