/*
 * ScriptableObject asset listing item rows with names, the events that use the item, and match
 * data.
 */
using UnityEngine;

using System.Collections.Generic;

public class ItemData : ScriptableObject {

	[System.Serializable]
	public class Param {
		public string key;
		public string contents;
		public string name;
		/// <summary>
		/// The match fields name the partner item, the resulting name, whether to delete on match,
		/// and the event to run.
		/// </summary>
		public string[] usedEventArray;
		public string matchItem;
		public string matchedItemName;
		public bool isDeleteInMatch;
		public string matchedEvent;
	}

	public List<Param> list = new List<Param>();
}
