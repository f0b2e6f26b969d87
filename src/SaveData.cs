/*
 * Plain class holding saved player state in its fields: string-keyed bool dictionaries for items,
 * archives, event flags, read files and hints, a string-to-string picture map, currency and touch
 * counters, sound, vibration and ad settings, and the current scene key.
 */
using System;
using System.Collections.Generic;

public class SaveData {
	public string setItem = string.Empty;
	
	public Dictionary<string, bool> hasItemDic = new Dictionary<string, bool>();
	
	public Dictionary<string, bool> hasArchiveDic = new Dictionary<string, bool>();
	
	public Dictionary<string, bool> eventFlgDic = new Dictionary<string, bool>();
	
	public Dictionary<string, bool> readFileDic = new Dictionary<string, bool>();
	
	public Dictionary<string, bool> releaseHintDic = new Dictionary<string, bool>();
	public Dictionary<string, string> pictureDic = new Dictionary<string, string>();
	
	public int freeMagatama;
	public int payMagatama;
	public bool isBGM = true;
	public bool isSE = true;
	public bool isVIBRATE = true;
	public bool isDisplayAds = true;
	/// <summary>
	/// Holds DateTime.MinValue until it is assigned.
	/// </summary>
	public DateTime adsTime;
	public bool isPurchaseAds;
	public int pictureTouchCount;
	public int sculptureTouchCount;
	/// <summary>
	/// A fresh save starts this count at 1, not 0.
	/// </summary>
	public int playroomEnterCount = 1;
	public int clearCount;
	
	/// <summary>
	/// A fresh save starts at the SCENE_OP scene key.
	/// </summary>
	public string scene = "SCENE_OP";
}
