/*
 * Holds the game's saved progress and its read-only data tables in one object that survives scene
 * loads. On Awake the first instance loads a SaveData through the sibling SaveDataManager.
 * SetInitData then fills dictionaries from assets under Resources and adds any missing progress
 * keys to the save. Other code reaches the object through Instance to read table fields or to read
 * and change flags, items, archives, hints and currency; most setters change savedata and then
 * call dataManager.SaveData. Collecting every archive or every hint unlocks an achievement, some
 * event flags send analytics events, and spending paid magatama reports the new count to Client.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Expects a SaveDataManager on the same GameObject, since Awake fetches it with GetComponent and
/// every saving member goes through it; achievements are reached through the AchievementManager on
/// the object named GameData.
/// </summary>
public class GameData : MonoBehaviour {

	//	セーブデータ
	public SaveData savedata;	

	//	データを保存するクラス
	private SaveDataManager dataManager;

	/// <summary>
	/// Kept only in this field and not in savedata, so it starts false on each launch.
	/// </summary>
	private bool isAds = false;

	/// <summary>
	/// Plain switches read and written through CanPushUIFlg and CanTouchFlg; nothing in this class
	/// checks them, and they are not saved.
	/// </summary>
	private bool canPushUI = true;
	private bool canTouch = true;

	//	中身
	//	シーンのデータ
	private Dictionary<string, SceneData.Param> sceneDataDic = new Dictionary<string, SceneData.Param>();
	//	アイテムのデータ
	private Dictionary<string, ItemData.Param> itemDataDic = new Dictionary<string, ItemData.Param>();
	//	アーカイブのデータ
	private Dictionary<string, ArchiveData.Param > archiveDataDic = new Dictionary<string, ArchiveData.Param >();
	//	プレイする場所のデータ
	private Dictionary<string, PlaceData.Param> placeDataDic = new Dictionary<string, PlaceData.Param>();
	//	イベントのデータ
	private Dictionary<string, EventNameData.Param> eventDataDic = new Dictionary<string, EventNameData.Param>();
	//	ヒントのデータ
	private Dictionary<string, HintData.Param> hintDic = new Dictionary<string, HintData.Param>();
	//	実績のデータ
	private Dictionary<string, AchievementData.Param> achievementDic = new Dictionary<string, AchievementData.Param>();

	/// <summary>
	/// Assigned only by the first Awake; before that Instance returns null.
	/// </summary>
	private static GameData instance = null;

	public static GameData Instance{ 
		get{ return instance; } 
	}

	void Awake()
	{
		//60fpsに設定
		Application.targetFrameRate = 60;

		//	セーブ関連
		dataManager = GetComponent<SaveDataManager>();

		//  このゲームオブジェクトのシーン切り替え破棄を禁止
		//  このクラスのインスタンスが存在していれば、インスタンスを破棄する
		if (instance == null) {
			// Order matters here: savedata must be loaded before SetInitData, which writes default
			// entries into its dictionaries.
			instance = this;
			//	セーブデータ読み込み
			savedata = GetComponent<SaveDataManager>().LoadData();
			SetInitData();
			// Keeps this object across scene loads; a copy placed in a later scene reaches the
			// else branch and destroys itself, so the loaded state lives in one place.
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);			
		}
	}

	/// <summary>
	/// On Android, Escape is the hardware back key; pressing it plays a movie interstitial from the
	/// component on the object found by this name.
	/// </summary>
	void Update()
	{
		//	自動プレイ挿入画面
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown (KeyCode.Escape)) {
			
			// The object is looked up by name again on every press.
			GameObject AF =  GameObject.Find ("AdfurikunMovieInterstitialUtility");
			
			AdfurikunMovieInterstitialUtility AFU = AF.GetComponent<AdfurikunMovieInterstitialUtility> ();
			
			AFU.playMovieInterstitial (); 
			
			return;
		}
	}

	public bool CanPushUIFlg{
		get{ return canPushUI;}
		set{ canPushUI = value;}
	}

	public bool CanTouchFlg{
		get{ return canTouch;}
		set{ canTouch = value;}
	}

	//	取得しているアイテム
	public string SetItem{
		// Every assignment saves at once, even when it assigns the value already held.
		get{ return savedata.setItem;}
		set{ 
			savedata.setItem = value;
			dataManager.SaveData();
		}
	}

	//	アイテムの内容
	public string GetItemDetailContents(string itemName){
		// A missing name logs an error and yields an empty string rather than throwing;
		// GetItemDetailName below does the same.
		if (itemDataDic.ContainsKey (itemName)) {
			return itemDataDic [itemName].contents;
		} else {
			Debug.LogError ("Xmlにアイテムがない:" + itemName);
			return string.Empty;
		}
	}

	//	アイテムの名前
	public string GetItemDetailName(string itemName){
		if (itemDataDic.ContainsKey (itemName)) {
			return itemDataDic [itemName].name;
		} else {
			Debug.LogError ("Xmlにアイテムがない:" + itemName);
			return string.Empty;
		}
	}


	//	それぞれのデータをセット、ファイルが追加された時に更新の処理を追加する
	public void SetInitData(){
		//	シーンデータをセット
		SceneData sceneData = Resources.Load<SceneData>("Xml/Data/SceneData");	
		// A table entry whose key is already present is skipped, so with duplicate keys the first
		// entry wins; the same guard makes a second call to SetInitData harmless.
		foreach(SceneData.Param param in sceneData.list){
			if (!sceneDataDic.ContainsKey (param.key)) {
				sceneDataDic.Add (param.key,param);	
			}
		}
		//	アイテムデータをセット
		ItemData itemData = Resources.Load<ItemData>("Xml/Data/ItemData");	
		foreach(ItemData.Param param in itemData.list){
			if (!itemDataDic.ContainsKey (param.key)) {
				itemDataDic.Add (param.key,param);	
			}
			// Adds every item in the table to the save so later lookups by key succeed; entries
			// already in the save keep their stored value, so progress survives when new items are
			// added.
			if (!savedata.hasItemDic.ContainsKey(param.key)) {
				// item_sketchbook is the one item that starts owned; InitItemData restores the
				// same default.
				if (param.key.Equals ("item_sketchbook")) {
					savedata.hasItemDic.Add(param.key,true);
				} else {
					savedata.hasItemDic.Add(param.key,false);
				}
			}
		}
		//	イベントネームデータをセット
		EventNameData eventData = Resources.Load<EventNameData>("Xml/Data/EventNameData");	
		// Events are keyed by their name field, not by key, so GetTextEventContext and the
		// condition getters look them up by name.
		foreach(EventNameData.Param param in eventData.list){
			if (!eventDataDic.ContainsKey (param.name)) {
				eventDataDic.Add (param.name,param);	
			}
		}
		//	プレイスネームデータをセット
		PlaceData placeData = Resources.Load<PlaceData>("Xml/Data/PlaceData");	
		foreach(PlaceData.Param param in placeData.list){
			if (!placeDataDic.ContainsKey (param.key)) {
				placeDataDic.Add (param.key,param);	
			}
		}
		//	イベントフラグをセット
		FlgData flgData = Resources.Load<FlgData>("Xml/Data/FlgData");	
		foreach(FlgData.Param param in flgData.list){
			// Flags exist only in the save; FlgData only supplies the list of names, each starting
			// false.
			if (!savedata.eventFlgDic.ContainsKey (param.key)) {					
				savedata.eventFlgDic.Add (param.key,false);	
			}
		}
		//	アーカイブ
		ArchiveData archiveData = Resources.Load<ArchiveData>("Xml/Data/ArchiveData");	
		foreach(ArchiveData.Param param in archiveData.list){
			if (!archiveDataDic.ContainsKey (param.key)) {
				archiveDataDic.Add (param.key,param);	
			}
			// Each archive gets two save entries, collected and read, both false until set.
			if (!savedata.hasArchiveDic.ContainsKey(param.key)) {
				savedata.hasArchiveDic.Add(param.key,false);
			}
			if (!savedata.readFileDic.ContainsKey(param.key)) {
				savedata.readFileDic.Add(param.key,false);
			}
		}
		//	ヒント
		HintData hintData = Resources.Load<HintData>("Xml/Data/HintData");	
		foreach(HintData.Param param in hintData.list){
			// Hints, and achievements below, are keyed by their no field.
			if (!hintDic.ContainsKey (param.no)) {
				hintDic.Add (param.no,param);	
			}
			if (!savedata.releaseHintDic.ContainsKey(param.no)) {
				savedata.releaseHintDic.Add(param.no,false);
			}
		}
		//	実績
		AchievementData achievementData = Resources.Load<AchievementData>("Xml/Data/AchievementData");	
		foreach(AchievementData.Param param in achievementData.list){
			if (!achievementDic.ContainsKey (param.no)) {
				achievementDic.Add (param.no,param);	
			}
		}

		//	投稿画像
		for(int i = 1; i < 5; i++){
			// i runs from 1 to 4, so the picture slots are "1" to "4"; SetPictureDic writes only
			// to these keys.
			if (!savedata.pictureDic.ContainsKey(i.ToString())) {
				savedata.pictureDic.Add(i.ToString(),string.Empty);
			}
		}



	}


	/**********************************************/
	//	scene
	/**********************************************/
	public Dictionary<string, SceneData.Param> GetSceneDic(){
		// Returns the live dictionary, not a copy, so changes made by callers alter the table
		// itself.
		return sceneDataDic;
	}

	//	真ん中のシーン
	public string SceneString{
		get{ return savedata.scene;}
		set{ 
			savedata.scene = value;
			dataManager.SaveData ();
		}
	}	

	//	プレイルームの入室回数
	public int PlayroomEnterCount{
		get{ return savedata.playroomEnterCount;}
		set{ 
			// Values above 5 are stored as 5: setting 7 stores 5, setting 3 stores 3. There is no
			// lower bound, and every set saves.
			if (5 < value) {
				savedata.playroomEnterCount = 5;
			} else {
				savedata.playroomEnterCount = value;
			}
			dataManager.SaveData ();
		}
	}	

	//	シーンに適応されているスプライトの親フォルダ名を返す
	public string GetNowPlaceKey(){
		// Indexes sceneDataDic with the saved scene name directly, so a scene name missing from
		// SceneData throws KeyNotFoundException; GetSceneSpriteNo behaves the same way.
		string rtn = sceneDataDic [this.savedata.scene].eventPrefabFolder;

		if (placeDataDic.ContainsKey (rtn)) {
			return rtn;
		} else {
			return rtn;
		}
	}

	//	シーンのスプライト番号を返す
	public string GetSceneSpriteNo(){
		return sceneDataDic [this.savedata.scene].spriteInfo;
	}

	//	アイテムフラグをすべて返す
	public Dictionary<string, bool> GetHasItemDic(){
		// Returns savedata's own dictionary; edits made through it change the save data without
		// calling SaveData.
		return savedata.hasItemDic;
	}

	//	指定のアイテムフラグを返す
	public bool GetHasItem(string key){
		// Uses the indexer directly, so an unknown key throws instead of logging as SetItemFlg
		// does.
		return savedata.hasItemDic[key];
	}

    /**********************************************/
    //	event
    /**********************************************/
    public string GetTextEventContext(string key){
		// A missing key gets only Debug.Log, not LogError, and yields an empty string.
		if (eventDataDic.ContainsKey (key)) {
			return eventDataDic [key].contexts;
		} else {
			Debug.Log ("あれーテキストキーないよー:" + key);
			return string.Empty;
		}
	}

	//	フラグの管理
	/***************/
	public void SetItemFlg(string itemName){
		// Only keys already in the save can be set; any other name logs an error and nothing is
		// saved.
		if (savedata.hasItemDic.ContainsKey (itemName)) {
			savedata.hasItemDic[itemName] = true;
			dataManager.SaveData ();
		} else {
			Debug.LogError ("アイテムフラグない:" + itemName);
		}
	}

	public void DeleteItemFlg(string itemName){
		if (savedata.hasItemDic.ContainsKey (itemName)) {
			savedata.hasItemDic [itemName] = false;
			dataManager.SaveData ();
		} else {
			Debug.LogError ("アイテムフラグない:" + itemName);
		}
	}

	public void SetEventFlg(string flgName){
		if (savedata.eventFlgDic.ContainsKey (flgName)) {
			savedata.eventFlgDic[flgName] = true;
			// After saving, the flag name goes to SendAnalytics, which sends an event only for the
			// names it lists.
			dataManager.SaveData ();

			//	analytics
			SendAnalytics(flgName);

		} else {
			Debug.LogError ("イベントフラグない:" + flgName);
		}
	}

    /// <summary>
    /// Lowers a flag; unlike SetEventFlg it sends no analytics.
    /// </summary>
    public void SetNonActiveEventFlg(string flgName){
		if (savedata.eventFlgDic.ContainsKey (flgName)) {
			savedata.eventFlgDic[flgName] = false;
			dataManager.SaveData ();
		} else {
			Debug.LogError ("イベントフラグない:" + flgName);
		}
	}

	/// <summary>
	/// An unknown flag logs an error and reads as false, so a caller cannot tell it apart from a
	/// lowered flag.
	/// </summary>
	public bool GetEventFlg(string flgName){
		if (savedata.eventFlgDic.ContainsKey (flgName)) {
			return savedata.eventFlgDic[flgName];
		} else {
			Debug.LogError ("イベントフラグない:" + flgName);
			return false;
		}
	}

	public string GetActiveEventNotFlg(string key){
		if (eventDataDic.ContainsKey (key)) {
			// A null condition in the table comes back as an empty string; a missing event also
			// gives an empty string, with nothing logged.
			return eventDataDic[key].conditionFlgInNothing != null ? eventDataDic[key].conditionFlgInNothing : string.Empty;
		} else {
			return string.Empty;
		}
	}

	public string GetActiveEventFlg(string key){
		if (eventDataDic.ContainsKey (key)) {
			return eventDataDic[key].conditionFlg != null ? eventDataDic[key].conditionFlg : string.Empty;
		} else {
			// The keys YES and NO return an empty string silently when missing; any other missing
			// key logs an error first.
			if(!key.Equals("YES") && !key.Equals("NO")){
				Debug.LogError ("あれーキーないよー:" + key);
			}
			return string.Empty;
		}
	}

	public string[] GetEventScene(string key){
		if (eventDataDic.ContainsKey (key)) {
			return eventDataDic[key].sceneArray;
		} else {
			// Unlike the other event getters, a missing key yields null rather than an empty
			// value, so callers must check for null.
			return null;
		}
	}

	//	初期化周り

	//	すべて
	public void InitAllData(){
		// Resets progress for a new game. The flag, item and archive resets below do not save on
		// their own; they are followed by the PictureTouchCount and SculptureTouchCount setters,
		// which call SaveData. Currency, hints, options and ClearCount are left as they are.
		SetItem = string.Empty;
		PlayroomEnterCount = 1;
		SceneString = "SCENE_OP";
		InitFlgData ();
		InitItemData ();
		InitArchiveData ();



		//	投稿画像
		this.PictureTouchCount = 0;

		this.SculptureTouchCount = 0;

		// Keys are copied to a list first because assigning through the indexer while enumerating
		// the dictionary's own Keys can invalidate the enumerator and throw
		// InvalidOperationException; the three Init methods below use the same pattern.
		List<string> keys = new List<string>(savedata.pictureDic.Keys);

		foreach(string key in keys) {
			savedata.pictureDic[key] = string.Empty;
		}

		//	中途まで読んだ
		List<string> keys2 = new List<string>(savedata.readFileDic.Keys);
		foreach(string key in keys2) {
			savedata.readFileDic[key] = false;
		}
	}

	//	初期化周り
	//	フリーマガタマ補充
	public void InitFreeMagatamaData(){
		// Sets free magatama to zero and saves; paid magatama is untouched.
		savedata.freeMagatama = 0;
		dataManager.SaveData ();
	}


	//	イベントフラグのみ
	public void InitFlgData(){
		List<string> keys = new List<string>(savedata.eventFlgDic.Keys);

		foreach(string key in keys) {
			savedata.eventFlgDic[key] = false;
		}
	}

	//	アイテムを持っているフラグだけ初期化
	public void InitItemData(){
		List<string> keys = new List<string>(savedata.hasItemDic.Keys);

		foreach(string key in keys) {
			// Matches the default from SetInitData, so after a reset the player still holds
			// item_sketchbook.
			if( key.Equals("item_sketchbook")){
				savedata.hasItemDic[key] = true;
			}else{
				savedata.hasItemDic[key] = false;
			}
		}
	}

	public void InitArchiveData(){
		List<string> keys = new List<string>(savedata.hasArchiveDic.Keys);

		foreach(string key in keys) {
			savedata.hasArchiveDic[key] = false;
		}
	}


	/**********************************************
	//	posedata
	**********************************************/
	public void SetArchiveGet(string fileName){
		// The name is checked against the archive table, not against the save, before the save
		// entry is set.
		if (archiveDataDic.ContainsKey (fileName)) {
			savedata.hasArchiveDic[fileName] = true;
			dataManager.SaveData ();
			// Returns at the first uncollected archive. Only when every entry in hasArchiveDic is
			// true does it call UnLockAchievement with "18", and it calls it again on every later
			// call once all are collected.
			foreach(bool flg in savedata.hasArchiveDic.Values){
				if(!flg){
					return;
				}
			}
			GameObject.Find("GameData").GetComponent<AchievementManager>().UnLockAchievement("18");
		} else {
			Debug.LogError ("アーカイブフラグない:" + fileName);
		}
	}


	/**********************************************/
	//	archive
	/**********************************************/
	public Dictionary<string, ArchiveData.Param > GetArchiveDic(){
		return archiveDataDic;
	}

	//	ファイルが存在しているか
	public bool GetArchiveData(string fileName){
		// An unknown name reads as false without logging, unlike ReadFile below.
		if (savedata.hasArchiveDic.ContainsKey (fileName)) {
			return savedata.hasArchiveDic[fileName];
		} else {
			return false;
		}
	}

	//	アーカイブで読んだかどうか
	public bool ReadFile(string no){
		if (savedata.readFileDic.ContainsKey (no)) {
			return savedata.readFileDic[no];
		} else {
			Debug.LogError ("アーカイブない:" + no);
			return false;
		}
	}

	public void SetReadFile(string no){
		if (savedata.readFileDic.ContainsKey (no)) {
			savedata.readFileDic[no] = true;
			dataManager.SaveData ();
		} else {
			Debug.LogError ("アーカイブない:" + no);
		}
	}



	/**********************************************
	//	location
	**********************************************/
	//	引数の場所の番号と名前をセット
	public Dictionary<int,string> GetPlaceSceneArray(string placeName){
		// Builds a map from scene no to scene key for each scene whose eventPrefabFolder equals
		// placeName. For scenes A (no 1) and B (no 2) in folder X, passing X gives {1: A, 2: B}.
		// Two matching scenes with the same no make Add throw ArgumentException.
		Dictionary<int,string> list = new Dictionary<int, string>();
		foreach (string key in sceneDataDic.Keys) {
			if (placeName.Equals(sceneDataDic[key].eventPrefabFolder)) {
				list.Add(sceneDataDic[key].no,key);
			}
		}
		return list;
	}




	/**********************************************/
	//	scene
	/**********************************************/
	//	シーンシーンが開ける条件かどうか
	public bool IsSceneDecisionFlg(string sceneName){
		if(sceneDataDic.ContainsKey(sceneName)){
			string key = sceneDataDic [sceneName].conditionFlg;
			// A scene whose condition flag is null or empty is always open; otherwise the result
			// is that event flag, which reads false if the flag is unknown.
			if (key == null || string.Empty == key) {
				return true;
			}
			return GetEventFlg (key);
		}else{
			// An unknown scene logs an error but falls through to true, so it is treated as open.
			Debug.LogError("そのシーンないっす");
		}
		return true;
	}




	/**********************************************/
	//	item
	/**********************************************/
	//	アイテムの加工,,,
	public string GetMatchItemKey(string itemName){
		// These four getters read the combining fields of an item entry. A missing item gives an
		// empty string or false, and only GetMatchItemEvent logs that as an error.
		if (itemDataDic.ContainsKey (itemName)) {
			return itemDataDic [itemName].matchItem;
		} else {
			Debug.Log ("アイテムない:" + itemName);
			return string.Empty;
		}
	}

	public string GetMatchedItemKey(string itemName){
		if (itemDataDic.ContainsKey (itemName)) {
			return itemDataDic [itemName].matchedItemName;
		} else {
			Debug.Log ("アイテムない:" + itemName);
			return string.Empty;
		}
	}

	public string GetMatchItemEvent(string itemName){
		if (itemDataDic.ContainsKey (itemName)) {
			return itemDataDic [itemName].matchedEvent;
		} else {
			Debug.LogError ("アイテムフラグない:" + itemName);
			return string.Empty;
		}
	}

	public bool IsDeleteMatchedItem(string itemName){
		if (itemDataDic.ContainsKey (itemName)) {
			return itemDataDic [itemName].isDeleteInMatch;
		} else {
			Debug.Log ("アイテムない:" + itemName);
			return false;
		}
	}

	/**********************************************/
	//	オプション系
	/**********************************************/
	public bool IsBGM{
		// Each option setter saves immediately.
		get{ return savedata.isBGM;}	
		set{ savedata.isBGM = value; dataManager.SaveData();}	
	}

	public bool IsSE{
		get{ return savedata.isSE;}	
		set{ savedata.isSE = value; dataManager.SaveData();}	
	}

	public bool IsVIBRATE{
		get{ return savedata.isVIBRATE;}	
		set{ savedata.isVIBRATE = value; dataManager.SaveData();}	
	}

	/**********************************************/
	//	ヒント系
	/**********************************************/
	public Dictionary<string, HintData.Param> GetHintDic(){
		return hintDic;
	}

	//	ヒントのタイトルを返す
	public string GetHintTitle(string no){
		if (hintDic.ContainsKey (no)) {
			return hintDic [no].title;
		} else {
			Debug.LogError ("ヒントナンバーない:" + no);
			return string.Empty;
		}
	}

	//	ヒント解放されているか
	public bool IsHintRelease(string no){
		// Reads the release state from the save, not from hintDic; an unknown number logs an error
		// and reads as false.
		if (savedata.releaseHintDic.ContainsKey (no)) {
			return savedata.releaseHintDic [no];
		} else {
			Debug.LogError ("ヒントナンバーない:" + no);
			return false;
		}
	}

	//	ヒント解放する
	public void SetHintRelease(string no){
		if (savedata.releaseHintDic.ContainsKey (no)) {
			savedata.releaseHintDic[no] = true;
			dataManager.SaveData();
			// Same pattern as SetArchiveGet: once every entry in releaseHintDic is true,
			// achievement "17" is unlocked on this call and again on any later release.
			foreach(bool flg in savedata.releaseHintDic.Values){
				if(!flg){
					return;
				}
			}
			GameObject.Find("GameData").GetComponent<AchievementManager>().UnLockAchievement("17");

		} else {
			Debug.LogError ("ヒントナンバーない:" + no);
		}
	}

	//	ヒントのコンテンツを返す
	public string GetHintContent(string no){
		if (hintDic.ContainsKey (no)) {
			return hintDic [no].content;
		} else {
			Debug.LogError ("ヒントナンバーない:" + no);
			return string.Empty;
		}
	}

	//	ヒントのマガタマの枚数を返す
	public string GetHintMagatama(string no){
		if (hintDic.ContainsKey (no)) {
			return hintDic [no].magatamaCount;
		} else {
			Debug.LogError ("ヒントナンバーない:" + no);
			return string.Empty;
		}
	}

	/**********************************************/
	//	課金
	/**********************************************/
	//	マガタマ補充分
	public void AddFreeMagatama(int addCount){
		// No upper limit or sign check; the value is added as given and saved.
		this.savedata.freeMagatama += addCount;
		this.dataManager.SaveData();
	}
	//	マガタマ
	public int GetAllMagatama(){
		// The spendable total is the sum of both pools; ReduceMagatama checks against this same
		// sum.
		return this.savedata.freeMagatama + this.savedata.payMagatama;
	}

	//	減らす
	public void ReduceMagatama(int reduceCount){
		//	足りないのかい
		if ((this.savedata.freeMagatama + this.savedata.payMagatama) < reduceCount) {
			// When the total is short, nothing changes and nothing is saved.
			Debug.LogError ("マガタマたりない:");
			return ;
		}


		//	フリーだけ
		if (reduceCount <= this.savedata.freeMagatama) {
			// Free magatama are spent first.
			this.savedata.freeMagatama -= reduceCount;
		} else {
			// The part of the cost beyond the free pool comes out of the paid pool. With 3 free,
			// 10 paid and a cost of 5: 2 remain after the free ones, free becomes 0, paid becomes
			// 8, and 8 is sent to Client. With a cost of 2, only free drops to 1 and Client is not
			// called.
			reduceCount -= this.savedata.freeMagatama;
			this.savedata.freeMagatama = 0;
			this.savedata.payMagatama -= reduceCount;

			//	通信
			Client.GetInstance().SetMagatamaCount(this.savedata.payMagatama.ToString(),SetMagatamaCountSuccess);
		}

		this.dataManager.SaveData();
	}

	//	マガタマ
	private void SetMagatamaCountSuccess(IDictionary response){}

	public void AddPayMagatama(int addCount){
		this.savedata.payMagatama += addCount;
		this.dataManager.SaveData();
	}
	public int GetPayMagatama(){
		return this.savedata.payMagatama;
	}
	/// <summary>
	/// Overwrites the paid count outright and saves.
	/// </summary>
	public void SetPayMagatama(int magatama){
		this.savedata.payMagatama = magatama;
		this.dataManager.SaveData();
	}

	public Dictionary<string, AchievementData.Param> GetAchievementDic(){
		return achievementDic;
	}

	public void SaveSlot(){
		// Saves with the argument true; LoadSlot reads with the same argument, so the two work as
		// a pair.
		dataManager.SaveData (true);
	}

	//	ロードする
	public bool LoadSlot(){
		
		// Returns false without touching savedata when the load gives null.
		if (this.dataManager.LoadData (true) != null) {
			SaveData loadData = this.dataManager.LoadData (true);
			
			//	課金
			loadData.payMagatama = this.savedata.payMagatama;
			// Currency is taken from the current save, so loading a slot never brings back an
			// older magatama balance.
			loadData.freeMagatama = this.savedata.freeMagatama;
			
			//	魂片
			foreach(string key in this.savedata.eventFlgDic.Keys){
				// Only flags whose names start with MAGATAMA_ are carried over from the current
				// save; all other event flags come from the slot. Writing through the indexer adds
				// the flag to the slot data if the slot lacks it.
				if(key.StartsWith("MAGATAMA_")){
					loadData.eventFlgDic [key] = this.savedata.eventFlgDic [key];
				}
			}
			//	ヒント
			loadData.releaseHintDic = this.savedata.releaseHintDic;
			//	オプション
			loadData.isBGM = this.savedata.isBGM;
			// Released hints, sound, vibration and the purchase flag also keep their current
			// values rather than the slot's.
			loadData.isSE = this.savedata.isSE;
			loadData.isVIBRATE = this.savedata.isVIBRATE;
			loadData.isPurchaseAds = this.savedata.isPurchaseAds;
			
			// The merged data replaces savedata and is saved at once.
			this.savedata = loadData;
			
			this.dataManager.SaveData ();
			
			return true;
		}
		return false;
	}

	public bool IsAds{
		get{ return isAds;}	
		set{ isAds = value;}	
	}

	public bool IsDisplayAds{
		get{ return savedata.isDisplayAds;}	
		set{ savedata.isDisplayAds = value;}	
	}

	public bool IsPurchaseAds{
		get{ return savedata.isPurchaseAds;}	
		set{ savedata.isPurchaseAds = value; dataManager.SaveData();}	
	}

	public DateTime ADsTime{
		get{ return savedata.adsTime;}	
		set{ savedata.adsTime = value; dataManager.SaveData();}	
	}

	public void SetPictureDic(string no, string picture){
		// Only slots "1" to "4", added by SetInitData, are written; any other key is ignored, with
		// no log and no save.
		if (savedata.pictureDic.ContainsKey (no)) {
			savedata.pictureDic[no] = picture;
			dataManager.SaveData();
		}
	}

	public Dictionary<string, string> GetPictureDic(){
		// Returns the live dictionary from savedata; edits made through it are not saved until
		// some setter calls SaveData.
		return savedata.pictureDic;
	}

	/**********************************************/
	//	作品制作
	/**********************************************/
	public int PictureTouchCount{
		get{ return savedata.pictureTouchCount;}	
		// Both counters are set to 0 by InitAllData.
		set{ savedata.pictureTouchCount = value; dataManager.SaveData();}	
	}
	public int SculptureTouchCount{
		get{ return savedata.sculptureTouchCount;}	
		set{ savedata.sculptureTouchCount = value; dataManager.SaveData();}	
	}

	/**********************************************/
	//	クリア回数カウント
	/**********************************************/
	public int ClearCount{
		get{ return savedata.clearCount;}	
		// Not reset by InitAllData, so it keeps counting across new games.
		set{ savedata.clearCount = value; dataManager.SaveData();}	
	}

	private void SendAnalytics(string flgName){
		// Each listed flag name maps to the AnalyticsKind value of the same name and is sent
		// through the AnalyticsManager on the object named GAv3, which is looked up again on every
		// call; any other name sends nothing.
		if (flgName.Equals ("FLG_TUTORIAL_1")) {
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(AnalyticsKind.FLG_TUTORIAL_1);
		}else if(flgName.Equals("FLG_WAREHOUSE_GET_DUSTER")){
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(AnalyticsKind.FLG_WAREHOUSE_GET_DUSTER);
		}else if(flgName.Equals("FLG_PLAYROOM_DISAPPEAR_WAREHOUSE_PICTURE")){
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(AnalyticsKind.FLG_PLAYROOM_DISAPPEAR_WAREHOUSE_PICTURE);
		}else if(flgName.Equals("FLG_DOGROOM_AVOID_CLOTH")){
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(AnalyticsKind.FLG_DOGROOM_AVOID_CLOTH);
		}else if(flgName.Equals("FLG_CRUCIFIXION_GET_OIL")){
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(AnalyticsKind.FLG_CRUCIFIXION_GET_OIL);
		}else if(flgName.Equals("FLG_CRUCIFIXION_GET_TRANSFER_PAPER")){
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(AnalyticsKind.FLG_CRUCIFIXION_GET_TRANSFER_PAPER);
		}else if(flgName.Equals("FLG_DOGROOM_INVISIBLE_INK")){
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(AnalyticsKind.FLG_DOGROOM_INVISIBLE_INK);
		}else if(flgName.Equals("FLG_DOGROOM_GET_WAREHOUSE_PICTURE")){
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(AnalyticsKind.FLG_DOGROOM_GET_WAREHOUSE_PICTURE);
		}else if(flgName.Equals("FLG_PLAYROOM_TAKE_PAINT")){
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(AnalyticsKind.FLG_PLAYROOM_TAKE_PAINT);
		}else if(flgName.Equals("FLG_PORTRAIT_SET_PUZZLE_PAPER")){
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(AnalyticsKind.FLG_PORTRAIT_SET_PUZZLE_PAPER);
		}else if(flgName.Equals("FLG_PORTRAIT_GET_WAREHOUSE_PICTURE")){
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(AnalyticsKind.FLG_PORTRAIT_GET_WAREHOUSE_PICTURE);
		}else if(flgName.Equals("FLG_PORTRAIT_EAT_SWEETS")){
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(AnalyticsKind.FLG_PORTRAIT_EAT_SWEETS);
		}else if(flgName.Equals("FLG_PORTRAIT_DRINK")){
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(AnalyticsKind.FLG_PORTRAIT_DRINK);
		}else if(flgName.Equals("FLG_PORTRAIT_NOTHING")){
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(AnalyticsKind.FLG_PORTRAIT_NOTHING);
		}else if(flgName.Equals("FLG_CRUCIFIXION_GET_WAREHOUSE_PICTURE")){
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(AnalyticsKind.FLG_CRUCIFIXION_GET_WAREHOUSE_PICTURE);
		}else if(flgName.Equals("FLG_ESCAPE_PLAYROOM")){
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(AnalyticsKind.FLG_ESCAPE_PLAYROOM);
		}else if(flgName.Equals("FLG_EXHIBITION_II_OPEN_GLASS_CASE")){
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(AnalyticsKind.FLG_EXHIBITION_II_OPEN_GLASS_CASE);
		}else if(flgName.Equals("FLG_DOGROOM_DRAW_DOG")){
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(AnalyticsKind.FLG_DOGROOM_DRAW_DOG);
		}else if(flgName.Equals("FLG_EXHIBITION_II_SET_BIG_FRAME")){
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(AnalyticsKind.FLG_EXHIBITION_II_SET_BIG_FRAME);
		}
	}
}
