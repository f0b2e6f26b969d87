/*
 * Runs the scripted events of a game scene built on Unity, with UniRx timers. Start loads the
 * event table and sets up either a panorama or a still background, then InitSetting plays room
 * audio, fades in, shows the room name, starts the scene's first event and arms idle and
 * random-event timers. An event is the set of table rows sharing a key: SetEvent gathers them into
 * eventDic, StartEvent runs row eventNo by its kind, and most handlers call AdvanceEvent to run
 * the next row, either at once or from a timer. While an event runs, SetEvent clears GameData's
 * CanTouchFlg and CanPushUIFlg, and EndEvent sets them again.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using UniRx;
using System.Runtime.InteropServices;

public class EventManager : MonoBehaviour {
	/// <summary>
	/// Scene objects set in the inspector. The code finds their children by name ("Image", "Text",
	/// "Next", "Sphere/polygon_NN", "InSphere"), so those child names must stay in the prefabs.
	/// </summary>
	[SerializeField] private GameObject PanoramaView;
	[SerializeField] private GameObject	MsgObj;
	[SerializeField] private GameObject	TouchMsgObj;
	[SerializeField] private GameObject	SpecialMsgObj;
	[SerializeField] private GameObject ItemObj;
	[SerializeField] private GameObject EventCanvas;
	[SerializeField] private GameObject EventCanvasBackBtn;
	[SerializeField] private GameObject CameraObj;
	[SerializeField] private GameObject HeaderObj;

	/// <summary>
	/// Every event row, loaded once in Start. SetEvent scans the whole list each time it is called.
	/// </summary>
	private EventData			eventData;
	/// <summary>
	/// Key of the event being run. StartEvent refuses to dispatch keys that start with TEXT_ or
	/// MAGATAMA_, and DisplayMsg checks the TEXT_ prefix to stop auto-advancing.
	/// </summary>
	private string				eventKey;
	/// <summary>
	/// Rows of the current event keyed by their row number. SetEvent rebuilds it, and the first row
	/// wins when two rows share a number.
	/// </summary>
	private Dictionary<int ,EventData.Param> eventDic = new Dictionary<int ,EventData.Param>();
	/// <summary>
	/// Row to run next. SetEvent resets it to 1, and jump handlers store target minus one because
	/// AdvanceEvent increments before it dispatches.
	/// </summary>
	private int					eventNo = 1;
	/// <summary>
	/// Subscription of the pending auto-hide timer for MsgObj. It is disposed before a new timer is
	/// armed, so an older timer cannot hide a newer message or advance the chain a second time.
	/// </summary>
	private IDisposable			disposer;
	/// <summary>
	/// Set by the SetLocalFlg row and used up (read, then cleared) by
	/// CrucifixionRobePersonController.
	/// </summary>
	private bool				isLocalFlg;
	/// <summary>
	/// Event key that the event-canvas back button runs next. It is cleared after use, and empty
	/// means the button just ends the current event.
	/// </summary>
	public	string				backBtnEvent = string.Empty;
	private bool				isPlusRotate = true;
	/// <summary>
	/// Seconds without an event, counted by UpdateStopSecEvent only while touch and UI are both
	/// allowed. It reaches 11 after eleven such ticks, and that is when FallDoll fires.
	/// </summary>
	public int	stopSec;
	/// <summary>
	/// Countdown in seconds to the next random event. InitSetting seeds it and UpdateRandomEvent
	/// lowers it by one each second.
	/// </summary>
	public int	randomSec;


	/// <summary>
	/// If the event table fails to load, the method logs and returns before any other setup, so the
	/// scene gets no background, audio or events.
	/// </summary>
	private void Start(){
		eventData = Resources.Load<EventData>("Xml/Data/EventData");
		if(null == eventData){
			Debug.Log("イベント詳細データでエラー中");
			return;
		}

		// The event image starts hidden. SetBackgroundView turns it back on only for still-image
		// scenes (fov 0), and the same flag later tells EndEvent whether an event image is
		// showing.
		EventCanvas.transform.FindChild("Image").GetComponent<Image>().enabled = false;
		SetBackgroundView();
		string arg = GlobalObject.getInstance().StringParam;
		// When the launch parameter equals the top option, the setup in InitSetting is skipped
		// entirely.
		if(!arg.Equals( define.SceneOptTop)){
			InitSetting();
		}
	}

	/// <summary>
	/// Opens input first, then runs the setup steps in order. StartSceneFirstEvent may close input
	/// again through SetEvent, so it must stay after the two flag lines. Special scenes stop after
	/// the first event; the header, idle timer, random timer and banner are for normal rooms only.
	/// </summary>
	public void InitSetting(){
		GameData.Instance.CanTouchFlg = true;
		GameData.Instance.CanPushUIFlg = true;

		PlayRoomSound();
		CreateTouchObject();
		DisplayFadeInAnim();
		DisplayRoomName();
		StartSceneFirstEvent();
		RandomEventController();

		// オプションの時はここで終了
		if(IsSpecialEvent()){
			return;
		}
		GameObject.Find("UICanvas").GetComponent<UIManager>().DisplayHeader();
		GameObject.Find("UICanvas").GetComponent<UIManager>().SetUseItemIcon();
		GetComponent<RandomSoundManager>().InitSetting();
		UpdateStopSecEvent();
		// Unity's integer Random.Range leaves out the upper bound, so the countdown starts between
		// 60 and 119 seconds.
		randomSec = UnityEngine.Random.Range(60,120);
		UpdateRandomEvent();
		GameObject.Find("PanoramaView/InSphere").GetComponent<InSphareManager>().SetInSphare();
		GameObject.Find("AdfurikunUtility").GetComponent<AdfurikunManager>().DisplayBanner();
	}

	/// <summary>
	/// オプション特殊系の処理の判定を行います
	/// </summary>
	/// <returns><c>true</c>, if special event is, <c>false</c> otherwise.</returns>
	/// <param name="sceneName">Scene name.</param>
	public bool IsSpecialEvent(string sceneName = ""){
		// An empty argument means the current scene. LoadScene passes the target scene instead, to
		// judge a scene before switching to it.
		if(string.Empty == sceneName){
			sceneName = GameData.Instance.SceneString;
		}
		Dictionary<string ,SceneData.Param> sceneDic = GameData.Instance.GetSceneDic();
		// sceneName must be a key of the scene dictionary, since the indexer throws otherwise. A
		// scene without a room name counts as special before either prefix is tested; for example
		// "SCENE_OP_WAREHOUSE" is special through the SCENE_OP prefix.
		if(string.Empty == sceneDic[ sceneName ].roomName){
			return true;
		}
		if(sceneName.StartsWith("SCENE_OP")){
			return true;
		}
		if(sceneName.StartsWith("SCENE_ED_")){
			return true;
		}
		return false;
	}

	/// <summary>
	/// A scene's fov picks its presentation. Zero means a still image on the event canvas; any
	/// other value means the 360-degree sphere, whose textures are set by a broadcast to Sphere.
	/// </summary>
	public void SetBackgroundView(){
		Dictionary<string ,SceneData.Param> sceneDic = GameData.Instance.GetSceneDic();
		// A non-empty scene key that is missing from the dictionary logs and returns before any
		// lookup that would throw.
		if(string.Empty != GameData.Instance.SceneString && !sceneDic.ContainsKey( GameData.Instance.SceneString )){
			Debug.Log("そんなシーンない：" + GameData.Instance.SceneString);
			return;
		}
		if(0 == sceneDic[GameData.Instance.SceneString].fov ){
			EventCanvas.transform.FindChild("Image").GetComponent<Image>().enabled = true;
			string imgName = sceneDic[ GameData.Instance.SceneString ].spriteInfo;
			// spriteInfo holds "sprite,atlas". For example "a,b" loads sprite a from atlas
			// Event/b. It needs at least two parts, or img[1] is out of range.
			string[] img = imgName.Split(new char[] {','});
			SetAtlasSprite.SetSprite( EventCanvas.transform.FindChild("Image").gameObject ,"Event/" + img[1]
				,img[0] ,false);
		}else {
			// The scene's base yaw is set first, so SetSpecialCameraAngles can override it for
			// certain arrivals.
			GameObject.Find("CameraObject").transform.eulerAngles = new Vector3(0, sceneDic[ GameData.Instance.SceneString ].cameraRotate, 0);
			SetSpecialCameraAngles();
			PanoramaView.transform.FindChild("Sphere").BroadcastMessage("SetSceneTexture", SendMessageOptions.RequireReceiver);
			// Rain is added under UICanvas as the first child. UI draws earlier siblings first, so
			// the rain sits behind the other UI.
			if(GameData.Instance.GetNowPlaceKey().Equals("Crucifixion")){
				GameObject rain;
				rain = Instantiate(Resources.Load<GameObject>("Prefabs/Crucifixion/PREFAB_RAIN")
					,Vector3.zero ,Quaternion.identity) as GameObject;
				rain.name = "PREFAB_RAIN";
				rain.transform.SetParent(GameObject.Find("UICanvas").transform ,false);
				// 先頭に
				rain.transform.SetAsFirstSibling();
			}
		}
	}

	/// <summary>
	/// Only panorama scenes get touch areas. The prefab is renamed to its asset name, dropping
	/// Unity's "(Clone)" suffix, so it can be found by that name later.
	/// </summary>
	public void CreateTouchObject(){
		Dictionary<string ,SceneData.Param> sceneDic = GameData.Instance.GetSceneDic();
		if(0 == sceneDic[GameData.Instance.SceneString].fov ){
			return;
		}else {
			if(string.Empty != sceneDic[ GameData.Instance.SceneString ].touchPrefabName){
				GameObject	touchObj;
				touchObj = Instantiate(Resources.Load<GameObject>("Prefabs/Touch/" + sceneDic[ GameData.Instance.SceneString ].touchPrefabName)
					,Vector3.zero ,Quaternion.identity) as GameObject;
				touchObj.transform.SetParent(PanoramaView.transform ,false);
				touchObj.name = sceneDic[ GameData.Instance.SceneString ].touchPrefabName;
			}
		}
	}

	/// <summary>
	/// その部屋のBGMを再生します
	/// </summary>
	private void PlayRoomSound(){
		Dictionary<string ,SceneData.Param> sceneDic = GameData.Instance.GetSceneDic();
		// An empty BGM name stops the room loop, so the previous room's sound does not carry on.
		if(string.Empty != sceneDic[ GameData.Instance.SceneString ].bgmName){
			SoundManager.Instance.PlayRoomBGM( sceneDic[ GameData.Instance.SceneString ].bgmName ,sceneDic[ GameData.Instance.SceneString ].bgmVol);
		}else {
			SoundManager.Instance.StopRoomBGM();
		}
	}

	/// <summary>
	/// Rolls a one-off random variant when a room is entered. In the Playroom, after
	/// FLG_MOVE_WAY_MSG_END, Range(0,6) gives 0 to 5, so the variant appears 1 time in 6 and is
	/// switched off otherwise. The Warehouse and ExhibitionI use Range(0,3), 1 in 3, once
	/// FLG_ESCAPE_PLAYROOM is set. Texture changes pass isNext false because no event chain is
	/// running here.
	/// </summary>
	private void RandomEventController(){
		if(GameData.Instance.GetNowPlaceKey().Equals( "Playroom") ){
			if(GameData.Instance.GetEventFlg("FLG_MOVE_WAY_MSG_END") ){
				int time = UnityEngine.Random.Range(0,6);
				if(0 == time){
					PanoramaView.transform.FindChild("InSphere").GetComponent<InSphareManager>().SetPlayroomRandomEventTexture();
					PanoramaView.BroadcastMessage("SetPlayRoomRandomEventTouch" ,SendMessageOptions.RequireReceiver);
				}else {
					PanoramaView.BroadcastMessage("SetPlayRoomRandomEventTouchOff" ,SendMessageOptions.RequireReceiver);
				}
			}
		}else if(GameData.Instance.GetNowPlaceKey().Equals( "Warehouse") ){
			if(GameData.Instance.GetEventFlg("FLG_ESCAPE_PLAYROOM") ){
				int time = UnityEngine.Random.Range(0,3);
				if(0 == time){
					Change360ViewImmediate("01,02,03,04" ,"7" ,false);
					PanoramaView.BroadcastMessage("WarehouseRandumEventTouchChange" ,SendMessageOptions.RequireReceiver);
				}
			}
		}else if(GameData.Instance.GetNowPlaceKey().Equals( "ExhibitionI") ){
			if(GameData.Instance.GetEventFlg("FLG_ESCAPE_PLAYROOM") ){
				int time = UnityEngine.Random.Range(0,3);
				if(0 == time){
					Change360ViewImmediate("08" ,"6" ,false);
					PanoramaView.BroadcastMessage("ExhibitionIRandumEventTouchChange" ,SendMessageOptions.RequireReceiver);
				}
			}
		}
	}

	private void SetSpecialCameraAngles(){
		// StringParam holds the value handed on at scene load; LoadScene passes the place being
		// left. A matching arrival gets a fixed yaw, and any other pairing keeps the yaw from the
		// scene data.
		string arg = GlobalObject.getInstance().StringParam;
		switch(GameData.Instance.GetNowPlaceKey())
		{
		case "Warehouse":
			if(arg.Equals("Playroom")){
				GameObject.Find("CameraObject").transform.eulerAngles = new Vector3(0, 200, 0);
			}
			break;
		case "Playroom":
			if(arg.Equals("Dogroom")){
				GameObject.Find("CameraObject").transform.eulerAngles = new Vector3(0, 290, 0);
			}else if(arg.Equals("Crucifixion")){
				GameObject.Find("CameraObject").transform.eulerAngles = new Vector3(0, 200, 0);
			}else if(arg.Equals("Portrait")){
				GameObject.Find("CameraObject").transform.eulerAngles = new Vector3(0, 115, 0);
			}
			break;
		case "ExhibitionI":
			if(arg.Equals("Warehouse")){
				GameObject.Find("CameraObject").transform.eulerAngles = new Vector3(0, 180, 0);
			}
			break;
		}
	}
	/// <summary>
	/// 360度viewの表示のフェードインを再生
	/// </summary>
	private void DisplayFadeInAnim(){
		// The fade depends on the place and on the previous place in arg. Four rooms fade in from
		// white only when arg is not empty. The Warehouse fades from white when arriving from the
		// Playroom and from black otherwise. ExhibitionI always fades from black.
		string arg = GlobalObject.getInstance().StringParam;
		Debug.Log("arg:" + arg);
		if( arg.Equals(define.SceneOptTop)){
			return; 
		}
		GameObject	fade = null;
		switch(GameData.Instance.GetNowPlaceKey())
		{
		case "Playroom":
			if(string.Empty != arg){
				fade = Instantiate(Resources.Load<GameObject>("Prefabs/Common/PREFAB_FADE_IN_WHITE")
					,Vector3.zero ,Quaternion.identity) as GameObject;
			}
			break;
		case "Dogroom":
			if(string.Empty != arg){
				fade = Instantiate(Resources.Load<GameObject>("Prefabs/Common/PREFAB_FADE_IN_WHITE")
					,Vector3.zero ,Quaternion.identity) as GameObject;
			}
			break;
		case "Portrait":
			if(string.Empty != arg){
				fade = Instantiate(Resources.Load<GameObject>("Prefabs/Common/PREFAB_FADE_IN_WHITE")
					,Vector3.zero ,Quaternion.identity) as GameObject;
			}
			break;
		case "Crucifixion":
			if(string.Empty != arg){
				fade = Instantiate(Resources.Load<GameObject>("Prefabs/Common/PREFAB_FADE_IN_WHITE")
					,Vector3.zero ,Quaternion.identity) as GameObject;
			}
			break;
		case "Warehouse":
			if(arg.Equals("Playroom")){
				fade = Instantiate(Resources.Load<GameObject>("Prefabs/Common/PREFAB_FADE_IN_WHITE")
					,Vector3.zero ,Quaternion.identity) as GameObject;
			}else {
				fade = Instantiate(Resources.Load<GameObject>("Prefabs/Common/PREFAB_FADE_IN")
					,Vector3.zero ,Quaternion.identity) as GameObject;
			}
			break;
		case "ExhibitionI":
			fade = Instantiate(Resources.Load<GameObject>("Prefabs/Common/PREFAB_FADE_IN")
				,Vector3.zero ,Quaternion.identity) as GameObject;
			break;
		default:
			// Only a new game gets a fade in an unlisted place. It goes under SpecialCanvas and
			// returns early, so the UICanvas parenting below does not move it.
			if(arg.Equals(define.SceneOptNewGame)){
				fade = Instantiate(Resources.Load<GameObject>("Prefabs/Common/PREFAB_FADE_IN")
					,Vector3.zero ,Quaternion.identity) as GameObject;
				fade.transform.SetParent(GameObject.Find("SpecialCanvas").transform ,false);
				return;
			}
			break;
		}
		if(null != fade){
			fade.transform.SetParent(GameObject.Find("UICanvas").transform ,false);
		}
	}

	/// <summary>
	/// ゲーム中、部屋名を表示
	/// </summary>
	private void DisplayRoomName () {
		// Special scenes show no room label and send no analytics scene.
		if(IsSpecialEvent()){
			return;
		}
		string nowKey = GameData.Instance.GetNowPlaceKey();
		GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendScene(nowKey);

		Dictionary<string ,SceneData.Param> sceneDic = GameData.Instance.GetSceneDic();
		GameObject roomName;
		roomName = Instantiate(Resources.Load<GameObject>("Prefabs/Common/PREFAB_ROOM_NAME")
			,Vector3.zero ,Quaternion.identity) as GameObject;
		roomName.transform.SetParent(GameObject.Find("UICanvas").transform ,false);
		roomName.GetComponentInChildren<Text>().text = sceneDic[ GameData.Instance.SceneString ].roomName;
	}

	public void SetMainCamera(bool isActive){
		CameraObj.SetActive(isActive);
	}

	// シーンを開始時、このシーンに設定されたイベントを開始する
	private void StartSceneFirstEvent(){
		Dictionary<string ,SceneData.Param> sceneDic = GameData.Instance.GetSceneDic();
		// Null and empty keys are both skipped. SetEvent returns true for non-TEXT_ keys, and
		// StartEvent then runs row 1.
		if(null != sceneDic[ GameData.Instance.SceneString ].eventKey){
			if(string.Empty != sceneDic[ GameData.Instance.SceneString ].eventKey){
				SetEvent(sceneDic[ GameData.Instance.SceneString ].eventKey);
				StartEvent();
			}
		}
	}

	/// <summary>
	/// てきすと枠を閉じる
	/// </summary>
	public void CancelMsgDispose(){
		// Disposing the timer also drops the auto-advance it would have done. A message closed
		// here does not move its event on.
		MsgObj.SetActive(false);
		if(null != disposer){
			disposer.Dispose();
		}
	}

	// イベント開始
	/// <summary>
	/// イベント開始
	/// </summary>
	/// <returns>true:次に進む(イベントスタートする) false:次に進まない</returns>
	/// <param name="key">Key.</param>
	public bool SetEvent(string key){
		if(string.Empty == key){
			return false;
		}
		eventKey = key;
		if(key.StartsWith( "TEXT_" ) ){
			SetDiagnosis(key);
			string msg = GameData.Instance.GetTextEventContext(key);
			if(string.Empty != msg){
				DisplayMsg( msg ,true ,true);
			}else {
				Debug.LogError("テキストメッセージが表示されていないようです");
			}
			return false;
		}
		GameData.Instance.CanTouchFlg = false;
		GameData.Instance.CanPushUIFlg = false;
		MsgObj.SetActive(false);
		EventCanvasBackBtn.SetActive(false);
		eventDic.Clear();
		eventNo = 1;
		// Rows match only on an exact name. A repeated row number logs an error, and the first row
		// read is kept.
		foreach(EventData.Param param in eventData.list){
			if(param.name.Equals( key )){
				if(!eventDic.ContainsKey(param.no)){
					eventDic.Add(param.no ,param);
				}else {
					Debug.LogError("イベントのキー重なってるっぽい:" + key + ":" + param.no);
				}
			}
		}
		Debug.Log("スタートイベント：" + eventKey);
		return true;
	}

	/// <summary>
	/// Runs row eventNo by its kind. Row numbers must run on from 1 without gaps: a missing number
	/// logs and ends the chain, with input left as the last row set it.
	/// </summary>
	public void StartEvent(){
		if(string.Empty == eventKey){
			return;
		}
		if(eventKey.StartsWith( "TEXT_" ) || eventKey.StartsWith( "MAGATAMA_" ) ){
			return;
		}
		if(!eventDic.ContainsKey( eventNo )){
			Debug.LogError("イベントキー飛んでる？:" + eventNo + " event_key:" + eventKey);
			return;
		}
		// Most handlers call AdvanceEvent, at once or from a timer. A few stop the chain and wait
		// for something outside: CreatePrefab on success, DisplayFullText, Ending,
		// DisplayTouchText without "Not", LoadScene, MovePlace, and EndEvent without isNext. A
		// maintainer adding a kind must choose which of these it does.
		string kind = eventDic[eventNo].kind;
		if(define.EVE_CHANGE_360VIEW_IMMEDIATE.Equals(kind)){
			Change360ViewImmediate(eventDic[eventNo].content ,eventDic[eventNo].other);
		}else if(define.EVE_GET_ITEM.Equals(kind)){
			GetItem(eventDic[eventNo].content ,eventDic[eventNo].other);
		}else if(define.EVE_ACTIVE_EVENT_FLG.Equals(kind)){
			ActiveEventFlg(eventDic[eventNo].content ,eventDic[eventNo].other);
		}else if(define.EVE_CHANGE_SCENE_VALUE.Equals(kind)){
			ChangeSceneValue(eventDic[eventNo].content);
		}else if(define.EVE_END_EVENT.Equals(kind)){
			EndEvent(eventDic[eventNo].content ,eventDic[eventNo].other);
		}else if(define.EVE_SET_EVENT_BACKGROUND_SPRITE.Equals(kind)){
			SetEventBackgroundImg(eventDic[eventNo].content ,eventDic[eventNo].other);
		}else if(define.EVE_JUMP_EVENT_NO_WHEN_HAS_EVENT_FLG.Equals(kind)){
			JumpEventNOWhenHasEventFlg(eventDic[eventNo].content ,eventDic[eventNo].other);
		}else if(define.EVE_JUMP_EVENT_NO_WHEN_USE_ITEM.Equals(kind)){
			JumpEventNOWhenUseItem(eventDic[eventNo].content ,eventDic[eventNo].other);
		}else if(define.EVE_DISPLAY_TEXT.Equals(kind)){
			DisplayMsg(eventDic[eventNo].content ,true ,true);
		}else if(define.EVE_DISPLAY_SPECIAL_TEXT.Equals(kind)){
			DisplaySpecialMsg(eventDic[eventNo].content);
		}else if(define.EVE_DISPLAY_EVENT_TEXT.Equals(kind)){
			DisplayEventMsg(eventDic[eventNo].content);
		}else if(define.EVE_CREATE_PREFAB.Equals(kind)){
			CreatePrefab(eventDic[eventNo].content ,eventDic[eventNo].other);
		}else if(define.EVE_DESTROY_PREFAB.Equals(kind)){
			DestroyPrefab(eventDic[eventNo].content ,eventDic[eventNo].other);
		}else if(define.EVE_PLAY_SE.Equals(kind)){
			PlaySE(eventDic[eventNo].content ,eventDic[eventNo].other);
		}else if(define.EVE_DELAY.Equals(kind)){
			PutDelay(eventDic[eventNo].content);
		}else if(define.EVE_JUMP_EVENT.Equals(kind)){
			JumpEvent(eventDic[eventNo].content ,eventDic[eventNo].other);
		}else if(define.EVE_DELETE_ITEM.Equals(kind)){
			DeleteItem(eventDic[eventNo].content);
		}else if(define.EVE_LOAD_SCENE.Equals(kind)){
			LoadScene(eventDic[eventNo].content ,eventDic[eventNo].other);
		}else if(define.EVE_PLAY_ANIMATION.Equals(kind)){
			PlayAnimation (eventDic[eventNo].content ,eventDic[eventNo].other);
		}else if(define.EVE_ROTATE_CAMERA_Y.Equals(kind)){
			RotateCameraY(eventDic[eventNo].content ,eventDic[eventNo].other);
		}else if(define.EVE_INVISIBLE_EVENT_BACKGROUND_SPRITE.Equals(kind)){
			InvisibleEventBackgroundSprite();
		}else if(define.EVE_STOP_ROOM_BGM.Equals(kind)){
			StopRoomSound();
		}else if(define.EVE_PLAY_BGM.Equals(kind)){
			PlayBGM(eventDic[eventNo].content ,eventDic[eventNo].other);
		}else if(define.EVE_STOP_BGM.Equals(kind)){
			StopBGM();
		}else if(define.EVE_MOVE_PLACE.Equals(kind)){
			MovePlace(eventDic[eventNo].content ,eventDic[eventNo].other);
		}else if(define.EVE_SET_BACK_BTN_EVENT.Equals(kind)){
			SetBackBtnEvent(eventDic[eventNo].content);
		}else if(define.EVE_FADE_OUT.Equals(kind)){
			FadeOut(eventDic[eventNo].content);
		}else if(define.EVE_SET_LOCAL_FLG.Equals(kind)){
			SetLocalFlg();
		}else if(define.EVE_FADE_IN.Equals(kind)){
			FadeIn(eventDic[eventNo].content);
		}else if(define.EVE_CHANGE_360VIEW_FADE.Equals(kind)){
			Change360ViewFade(eventDic[eventNo].content ,eventDic[eventNo].other);
		}else if(define.EVE_START_ROOM_BGM.Equals(kind)){
			StartRoomBGM();
		}else if(define.EVE_VIBRATE.Equals(kind)){
			StartVibrate(eventDic[eventNo].content);
		}else if(define.EVE_UNLOCK_ACHIEVEMENT.Equals(kind)){
			UnLockAchievement(eventDic[eventNo].content ,eventDic[eventNo].other);
		}else if(define.EVE_NONACTIVE_EVENT_FLG.Equals(kind)){
			NonActiveEventFlg(eventDic[eventNo].content);
		}else if(define.EVE_SHAKE_CAMERA.Equals(kind)){
			ShakeCamera();
		}else if(define.EVE_DISPLAY_TOUCH_TEXT.Equals(kind)){
			DisplayTouchText(eventDic[eventNo].content ,eventDic[eventNo].other);
		}else if(define.EVE_DISPLAY_FULL_TEXT.Equals(kind)){
			DisplayFullText(eventDic[eventNo].content);
		}else if(define.EVE_BGM_FADE_OUT.Equals(kind)){
			BGMFadeOut();
		}else if(define.EVE_SPECIAL_EVENT.Equals(kind)){
			// The content column picks a scene-specific routine. Content that matches none of them
			// does nothing, and the chain stops quietly.
			if(eventDic[eventNo].content.Equals("PlayroomBackground")){
				SetPlayroomBackground();
			}else if(eventDic[eventNo].content.Equals("PlayroomTouchingWarehousePicture")){
				PlayroomTouchingWarehousePictureController();
			}else if(eventDic[eventNo].content.Equals("PlayroomDisappearWarehouse")){
				PlayroomDisappearWarehouseController();
			}else if(eventDic[eventNo].content.Equals("PlayroomDisappearWarehouseEnd")){
				PlayroomDisappearWarehouseEndController();
			}else if(eventDic[eventNo].content.Equals("PlayroomRandumEvent")){
				PlayroomRandumEventController();
			}else if(eventDic[eventNo].content.Equals("DogroomRandumStartEvent")){
				DogroomRandumStartEventController();
			}else if(eventDic[eventNo].content.Equals("DogroomRandumEvent")){
				DogroomRandumEventController();
			}else if(eventDic[eventNo].content.Equals("CrucifixionThunder")){
				CrucifixionThunderController();
			}else if(eventDic[eventNo].content.Equals("CrucifixionRobePerson")){
				CrucifixionRobePersonController();
			}else if(eventDic[eventNo].content.Equals("PortraitMirrorLady")){
				PortraitMirrorLadyController();
			}else if(eventDic[eventNo].content.Equals("PortraitMirrorLadyEnd")){
				PortraitMirrorLadyEndController();
			}else if(eventDic[eventNo].content.Equals("PortraitMovieAdEvent")){
				PortraitMovieAdEventController();
			}else if(eventDic[eventNo].content.Equals("WarehouseRandumEvent")){
				WarehouseRandumEventController();
			}else if(eventDic[eventNo].content.Equals("ExhinitionIIBackEvent")){
				ExhinitionIIBackEventController();
			}else if(eventDic[eventNo].content.Equals("EscapeEdEvent")){
				EscapeEdEventEventController();
			}else if(eventDic[eventNo].content.Equals("DecisionEDEvent")){
				DecisionEDEventEventController();
			}else if(eventDic[eventNo].content.Equals("FrameSetEDEvent")){
				FrameSetEDEventEventController();
			}else if(eventDic[eventNo].content.Equals("FrameSetPictureEDEvent")){
				// This one runs as a coroutine because it waits between pictures. It is started by
				// its method name as a string, so renaming the method breaks it without a compile
				// error.
				StartCoroutine("FrameSetPictureEDEventController");
			}
		}else if(define.EVE_ENDING.Equals(kind)){
			Ending();
		}else {
			Debug.LogError("イベント指定間違い:" + kind);
		}

	}

	// 次のイベントに移動
	public void AdvanceEvent(){
		eventNo++;
		StartEvent();
	}

    // 最後まで行ったとき
    public void EndEvent(string allPram, string eventName=""){
		MsgObj.SetActive(false);
		ItemObj.SetActive(false);
		string[] prms = allPram.Split(new char[] {','});
		List<string> list = new List<string>();
		list.AddRange(prms);
		// 第2パラメータのなんちゃらのチェック系
		// Prefabをイベントの終了に合わせて消す
		if(list.Contains("isNotEndPrefab")){
			Debug.Log("Prefab消さない");
		}else {
			Debug.Log("Prefab消す");
			// RequireReceiver makes Unity log an error when no child of the event canvas handles
			// DestoryPrefab.
			EventCanvas.gameObject.BroadcastMessage("DestoryPrefab" ,SendMessageOptions.RequireReceiver);
		}
		Dictionary<string ,SceneData.Param> sceneDic = GameData.Instance.GetSceneDic();
		// With isDspBackBtn, the button appears only when an event image covers a panorama. A
		// still-image scene with the image hidden is left as it is. Any other case sets the image
		// from isNotEndEventCanvas.
		if(list.Contains("isDspBackBtn")){
			if(EventCanvas.transform.FindChild("Image").GetComponent<Image>().isActiveAndEnabled
				&& sceneDic[GameData.Instance.SceneString].fov != 0){
				EventCanvasBackBtn.SetActive(true);
			}else if(!EventCanvas.transform.FindChild("Image").GetComponent<Image>().isActiveAndEnabled
				&& sceneDic[GameData.Instance.SceneString].fov == 0 ){
				
			}else {
				if(list.Contains("isNotEndEventCanvas")){
					EventCanvas.transform.FindChild("Image").GetComponent<Image>().enabled = true;
				}else {
					EventCanvas.transform.FindChild("Image").GetComponent<Image>().enabled = false;
				}
			}
		}else {
			EventCanvasBackBtn.SetActive(false);
			if(sceneDic[GameData.Instance.SceneString].fov == 0){
				EventCanvas.transform.FindChild("Image").GetComponent<Image>().enabled = true;
			}else if(list.Contains("isNotEndEventCanvas")){
				EventCanvas.transform.FindChild("Image").GetComponent<Image>().enabled = true;
			}else {
				EventCanvas.transform.FindChild("Image").GetComponent<Image>().enabled = false;
			}
		}
		// Both flags are written on every call, so EndEvent is what reopens the input that
		// SetEvent closed.
		if(list.Contains("isNotTouch")){
			GameData.Instance.CanTouchFlg = false;
		}else {
			GameData.Instance.CanTouchFlg = true;
		}
		if(list.Contains("isNotUI")){
			GameData.Instance.CanPushUIFlg = false;
		}else {
			GameData.Instance.CanPushUIFlg = true;
		}
		if(list.Contains("isNext")){
			// 次のイベントへ
			AdvanceEvent();
		}
	}

	/// <summary>
	/// てきすとを表示します
	/// </summary>
	/// <param name="msg">表示するテキスト</param>
	/// <param name="isNext">次のイベントへ進むならtrue</param>
	/// <param name="isAutoUndisplay">表示してある時間たったら強制的にてきすと枠を非表示にする場合はtrue</param>
	private void DisplayMsg(string msg ,bool isNext = true ,bool isAutoUndisplay = true){
		// The local copy is what the timer lambda captures. Forcing it to false for TEXT_ events
		// stops a message with no event rows from advancing a chain that belongs to another event.
		bool isNextEvent = isNext;
		MsgObj.SetActive(true);
		MsgObj.transform.FindChild("Text").GetComponent<Text>().text = msg;
		if(null != disposer){
			disposer.Dispose();
		}
		if(eventKey.StartsWith("TEXT_")){
			isNextEvent = false;
		}
		// With isAutoUndisplay false the box stays up until OnMsgBox or CancelMsgDispose closes
		// it.
		if(isAutoUndisplay ){
			disposer = Observable.Timer(System.TimeSpan.FromSeconds(define.DisplayTextSec)).Subscribe(_ => {
				// The timer can fire after the scene is unloaded. Unity's overloaded == makes a
				// destroyed object equal null, so the lambda returns.
				if(null == MsgObj){
					return;
				}
				MsgObj.SetActive(false);
				if(isNextEvent){
					AdvanceEvent();
				}
			});
		}
	}

	/// <summary>
	/// The chain moves on at once. This two-second hide timer is not kept in disposer, so nothing
	/// cancels it.
	/// </summary>
	private void DisplaySpecialMsg(string msg){
		SpecialMsgObj.SetActive(true);
		SpecialMsgObj.transform.FindChild("Text").GetComponent<Text>().text = msg;
		AdvanceEvent();
		Observable.Timer(System.TimeSpan.FromSeconds(2.0f)).Subscribe(_ => {
			SpecialMsgObj.SetActive(false);
		});
	}

	private void DisplayEventMsg(string msg){
		// The event is ended first, keeping its prefabs and offering the back button, which also
		// reopens input. The message then hides after DisplayTextSec without advancing anything.
		EndEvent("isDspBackBtn,isNotEndPrefab");
		MsgObj.SetActive(true);
		MsgObj.transform.FindChild("Text").GetComponent<Text>().text = msg;
		if(null != disposer){
			disposer.Dispose();
		}
		disposer = Observable.Timer(System.TimeSpan.FromSeconds(define.DisplayTextSec)).Subscribe(_ => {
			MsgObj.SetActive(false);
		});
	}


	/// <summary>
	/// changePrefabs lists polygon suffixes. For example "03,04" with "3" calls
	/// ChangeSceneTextureImmediate(3) on Sphere/polygon_03 and Sphere/polygon_04, and a suffix with
	/// no matching child is skipped. A scene number that is not an integer logs and moves on to the
	/// next row.
	/// </summary>
	private void Change360ViewImmediate(string changePrefabs ,string strSceneNo ,bool isNext = true){
		int no = 0;
		if(!int.TryParse(strSceneNo ,out no)){
			Debug.LogError("360度viewチェンジのシーン設定おかしい:" + strSceneNo + " EVENT:" + eventKey + " NO:" + eventNo);
			AdvanceEvent();
			return;
		}
		string[] prefabs = changePrefabs.Split(new char[] {','});
		List<string> list = new List<string>();
		list.AddRange(prefabs);
		foreach(string prefab in list){
			if(null != PanoramaView.transform.FindChild("Sphere/polygon_" + prefab)){
				PanoramaView.transform.FindChild("Sphere/polygon_" + prefab).GetComponent<SphareTextureView>().ChangeSceneTextureImmediate(no);
			}
		}
		if(isNext){
			AdvanceEvent();
		}
	}

	/// <summary>
	/// アイテムの強制ゲット
	/// </summary>
	/// <param name="itemName">アイテムのキー</param>
	/// <param name="text">ゲットした時のメッセージ</param>
	private void GetItem(string itemName ,string text){
		ItemObj.SetActive(true);
		// An item_ name sets the item flag and tries ItemAtlas1, then ItemAtlas2 if the sprite is
		// not found there. A file_ name records an archive entry. Any other prefix only shows the
		// message.
		if(itemName.StartsWith("item_")){
			GameData.Instance.SetItemFlg( itemName );
			SoundManager.Instance.PlaySE(define.SoundGetItem ,1.0f);
			GameObject ico = ItemObj.transform.FindChild("Image").gameObject;
			if(!SetAtlasSprite.SetSprite( ico ,"UI/ItemAtlas1" ,itemName ,true)){
				SetAtlasSprite.SetSprite( ico ,"UI/ItemAtlas2" ,itemName ,true);
			}
		}else if(itemName.StartsWith("file_")){
			GameData.Instance.SetArchiveGet(itemName);
			GameObject ico = ItemObj.transform.FindChild("Image").gameObject;
			if(!SetAtlasSprite.SetSprite( ico ,"UI/FileAtlas1" ,itemName ,true)){
				SetAtlasSprite.SetSprite( ico ,"UI/FileAtlas1" ,itemName ,true);
			}
			SoundManager.Instance.PlaySE(define.SoundGetFile, 1.0f);
		}
		// The message is shown with isNext false, so its timer only hides it. The separate timer
		// below, of the same length, hides the icon and moves the chain on.
		DisplayMsg(text ,false ,true);
		Observable.Timer(System.TimeSpan.FromSeconds(define.DisplayTextSec)).Subscribe(_ => {
			if(null != ItemObj){
				ItemObj.SetActive(false);
				AdvanceEvent();
			}
		});
	}

	public void OnCloseItemGet(){
		// The 0.3 s delay runs before hiding and advancing, so the close action is followed by the
		// next row a moment later.
		Observable.Timer(System.TimeSpan.FromSeconds(0.3f)).Subscribe(_ => {
			MsgObj.SetActive(false);
			ItemObj.SetActive(false);
			AdvanceEvent();
		});
	}

	/// <summary>
	/// イベントフラグを建てます
	/// すでにフラグが建ってた場合でパラメータOFFと指定あり
	/// </summary>
	/// <param name="flgName">Flg name.</param>
	/// <param name="prm">Prm.</param>
	private void ActiveEventFlg(string flgName ,string prm){
		// Acts as a toggle. An unset flag is set; a flag that is already set is cleared only if
		// prm contains "OFF", and is otherwise left alone. Either change broadcasts
		// ChangeTouchInFlg so touch areas can refresh, and the chain always moves on.
		if(!GameData.Instance.GetEventFlg(flgName)){
			GameData.Instance.SetEventFlg(flgName);
			// 黒い〇が動く
			PanoramaView.BroadcastMessage("ChangeTouchInFlg" ,SendMessageOptions.RequireReceiver);
			Debug.Log("フラグON：" + flgName);
		}else if(prm.Contains("OFF")){
			GameData.Instance.SetNonActiveEventFlg(flgName);
			// 黒い〇が動く
			PanoramaView.BroadcastMessage("ChangeTouchInFlg" ,SendMessageOptions.RequireReceiver);
		}

		AdvanceEvent();
	}

	private void NonActiveEventFlg(string flgName){
		GameData.Instance.SetNonActiveEventFlg(flgName);
		// 黒い〇が動く
		PanoramaView.BroadcastMessage("ChangeTouchInFlg" ,SendMessageOptions.RequireReceiver);
		AdvanceEvent();
	}

	private void ChangeSceneValue(string scene){
		// Changes the scene key without loading anything. Every later scene-dictionary lookup,
		// such as EndEvent's fov check, then uses the new key.
		GameData.Instance.SceneString = scene;
		// 黒い〇が動く
		PanoramaView.BroadcastMessage("ChangeTouchInScene" ,SendMessageOptions.RequireReceiver);
		AdvanceEvent();
	}

	private void SetEventBackgroundImg(string spriteName ,string atlasName){
		// content is the sprite name and other is the atlas under Event/.
		EventCanvas.transform.FindChild("Image").GetComponent<Image>().enabled = true;
		SetAtlasSprite.SetSprite( EventCanvas.transform.FindChild("Image").gameObject ,"Event/" + atlasName
			,spriteName ,false);
		AdvanceEvent();
	}

	private void JumpEventNOWhenHasEventFlg(string flgName,string jumpEventNo){
		if(GameData.Instance.GetEventFlg(flgName)){
			int ev;
			// For example "5" stores 4, and AdvanceEvent then runs row 5. When the flag is unset,
			// the next row runs. A target that is not a number logs and stops the chain.
			if(int.TryParse(jumpEventNo ,out ev)){
				eventNo = ev - 1;
			}else {
				Debug.LogError("JumpEventWhenHasEventFlg のジャンプする値が変: EVENT:" + eventKey + " NO:" + eventNo);
				return;
			}
		}
		AdvanceEvent();
	}

	private void JumpEventNOWhenUseItem(string itemName ,string jumpEventNo){
		// Compares against the item the player currently has selected, GameData.SetItem. A match
		// jumps the same way as the flag jump above.
		if(GameData.Instance.SetItem.Equals( itemName ) ){
			int ev;
			if(int.TryParse(jumpEventNo ,out ev)){
				eventNo = ev - 1;
			}else {
				Debug.LogError("JumpEventWhenUseItem のジャンプする値が変: EVENT:" + eventKey + " NO:" + eventNo );
				return;
			}
		}
		AdvanceEvent();
	}

	/// <summary>
	/// Looks for the prefab in the current place's folder first, then in Common, and keeps the
	/// prefab's own position and rotation. It is renamed so DestroyPrefab can find it by name.
	/// parentInfo: empty puts it under the event canvas, "first" leaves it at the scene root, and
	/// anything else is a GameObject.Find path. After success the chain waits for outside code; a
	/// missing prefab logs and moves on.
	/// </summary>
	private void CreatePrefab(string prefabName ,string parentInfo){
		string key = GameData.Instance.GetNowPlaceKey();
		GameObject add;
		if(null != Resources.Load<GameObject>("Prefabs/" + key + "/" + prefabName)){
			GameObject pref = Resources.Load<GameObject>("Prefabs/" + key + "/" + prefabName);
			add = Instantiate(pref
				,pref.transform.position ,pref.transform.rotation) as GameObject;
		}else if(null != Resources.Load<GameObject>("Prefabs/Common/" + prefabName)){
			GameObject pref = Resources.Load<GameObject>("Prefabs/Common/" + prefabName);
			add = Instantiate(pref
				,pref.transform.position ,pref.transform.rotation) as GameObject;
		}else {
			Debug.LogError("作成するプレハブがありません:Prefabs/" + key + "/" + prefabName
				+ " EVENT:" + eventKey + " NO:" + eventNo);
			AdvanceEvent();
			return;
		}
		add.name = prefabName;
		if(string.Empty == parentInfo){
			add.transform.SetParent(EventCanvas.transform ,false);
		}else if(!parentInfo.Equals("first")){
			add.transform.SetParent(GameObject.Find(parentInfo).transform ,false);
		}
	}



	/// <summary>
	/// Rがイベントに移動した時イベントが終わっていないか確認しに来る
	/// 決められたイベントへ移動
	/// </summary>
	public void OnReturnBtnFromEventCanvas(){
		// Ignored while touch is closed. A stored back event starts and is then cleared. Without
		// one, the current event ends after 0.2 s with the default EndEvent options.
		if(!GameData.Instance.CanTouchFlg){
			return;
		}
		if(string.Empty != backBtnEvent ){
			SetEvent(backBtnEvent);
			StartEvent();
			backBtnEvent = string.Empty;
		}else {
			Observable.Timer(System.TimeSpan.FromSeconds(0.2f)).Subscribe(_ => {
				// アクティブなイベントを終了
				EndEvent(string.Empty);
			});
		}
	}

	/// <summary>
	/// メッセージ枠を閉じる
	/// </summary>
	public void OnMsgBox(){
		// Works only while touch is allowed. Disposing the timer drops that message's pending
		// auto-advance.
		if(GameData.Instance.CanTouchFlg){
			if(null != disposer){
				disposer.Dispose();
			}
			MsgObj.SetActive(false);
		}
	}

	/// <summary>
	/// path mirrors CreatePrefab's parentInfo. Empty searches the event canvas, "first" searches by
	/// name anywhere, and ("X", "UICanvas") destroys "UICanvas/X". A missing object is skipped, and
	/// the chain moves on.
	/// </summary>
	private void DestroyPrefab(string prefabName ,string path){
		if(string.Empty == path){
			if(null != EventCanvas.transform.FindChild(prefabName)){
				Destroy(EventCanvas.transform.FindChild(prefabName).gameObject);
			}
		}else if(path.Equals("first")){
			if(null != GameObject.Find(prefabName)){
				Destroy(GameObject.Find(prefabName).gameObject);
			}
		}else {
			if(null != GameObject.Find(path + "/" + prefabName)){
				Destroy(GameObject.Find(path + "/" + prefabName));
			}
		}
		AdvanceEvent();
	}


	private void PlaySE(string seName ,string strVol){
		float vol = 0.0f;
		// "0.5" plays at 0.5. Zero or text that won't parse plays at full volume, so an empty
		// volume column means 1.0.
		if(float.TryParse(strVol ,out vol)){
			if(0.0f == vol){
				vol = 1.0f;
			}
			SoundManager.Instance.PlaySE(seName ,vol);
		}else {
			SoundManager.Instance.PlaySE(seName ,1.0f);
		}
		AdvanceEvent();
	}

	private void PutDelay(string strDelaySec){
		float delaySec;
		// The chain pauses for the parsed number of seconds, and nothing else is blocked
		// meanwhile.
		if(float.TryParse(strDelaySec ,out delaySec)){
			// ディレイの処理
			Observable.Timer(System.TimeSpan.FromSeconds( delaySec )).Subscribe(_ => {
				AdvanceEvent();
			});
		}else {
			Debug.LogError("ディレイの時間がfloatにできません:" + delaySec + " EVENT:" + eventKey + " NO:" + eventNo);
			AdvanceEvent();
		}
	}

	/// <summary>
	/// Switches to another event and starts at the given row. No minus one is needed here because
	/// StartEvent is called directly. For example ("EVENT_A", "3") loads EVENT_A's rows and runs
	/// row 3. A bad number logs and stops the chain.
	/// </summary>
	private void JumpEvent(string eventName ,string strEventNo){
		int no = 0;
		if(int.TryParse(strEventNo ,out no)){
			SetEvent(eventName);
			eventNo = no;
			StartEvent();
		}else{
			Debug.LogError("JumpEvent の値が変: EVENT:" + eventKey + " NO:" + eventNo );
		}
	}

	/// <summary>
	/// アイテムの削除
	/// 直前に使用したアイテムはクリア
	/// </summary>
	/// <param name="itemName">Item name.</param>
	public void DeleteItem(string itemName ,bool isNext = true){
		GameData.Instance.DeleteItemFlg( itemName );
		// Also clears the selected item and refreshes the header icon, so the deleted item cannot
		// stay selected.
		GameData.Instance.SetItem = string.Empty;
		// ヘッダーのアイテム・ファイルのボタンで
		GameObject.Find("UICanvas").GetComponent<UIManager>().SetUseItemIcon();
		if(isNext){
			AdvanceEvent();
		}
	}

	/// <summary>
	/// シーンを読み込む
	/// </summary>
	/// <param name="sceneName">Scene name.</param>
	public void LoadScene(string sceneName ,string color){
		// FLG_DOGROOM_WAKE_DOG is cleared whenever a scene loads through here.
		if(GameData.Instance.GetEventFlg( "FLG_DOGROOM_WAKE_DOG" )){
			GameData.Instance.SetNonActiveEventFlg( "FLG_DOGROOM_WAKE_DOG" );
		}
		GameObject fade = null;
		// An empty color gives a black fade with footsteps, or stops the BGM instead when the
		// target is special. Leaving SCENE_OP_WAREHOUSE shows no fade or sound here. "white" gives
		// the white fade and no sound, and any other color gives no fade.
		if(string.Empty == color){
			// オプション最初のシーンだけ
			if(!GameData.Instance.SceneString.StartsWith("SCENE_OP_WAREHOUSE")){
				fade = Instantiate(Resources.Load<GameObject>("Prefabs/Common/PREFAB_FADE_OUT")
					,Vector3.zero ,Quaternion.identity) as GameObject;
				if(!IsSpecialEvent(sceneName)){
					SoundManager.Instance.PlaySE(define.SoundFootsteps ,0.5f);
				}else {
					SoundManager.Instance.StopBGM();
				}
			}
		}else if(color.Equals("white")){
			fade = Instantiate(Resources.Load<GameObject>("Prefabs/Common/PREFAB_FADE_OUT_WAHITE")
				,Vector3.zero ,Quaternion.identity) as GameObject;
		}
		if(null != fade){
			fade.name = "FADE_OUT";
			fade.transform.SetParent(GameObject.Find("UICanvas").transform ,false);
		}

		// Both are read before SceneString is overwritten. The timer lambda uses them 1.5 s later,
		// after the fade, to reload the game scene with the right parameter.
		string beforePlace = GameData.Instance.GetNowPlaceKey();
		string beforeScene = GameData.Instance.SceneString;
		GameData.Instance.SceneString = sceneName;
		Observable.Timer(System.TimeSpan.FromSeconds(1.5f)).Subscribe(_ => {
			if(beforeScene.StartsWith("SCENE_OP_WAREHOUSE")){
				// オプション最初のシーン
				GlobalObject.LoadLevelWithString(define.SceneNameGame, define.SceneOptOP);
			}else {
				GlobalObject.LoadLevelWithString(define.SceneNameGame, beforePlace);
			}
			Destroy(GameObject.Find("MainThreadDispatcher"));
		});

	}

	/// <summary>
	/// アニメーションを再生する
	/// </summary>
	/// <param name="prefabName">file name</param>
	private void PlayAnimation(string anmFileName ,string prefabName){
		Animator anm = GameObject.Find(prefabName).GetComponent<Animator>();
		anm.runtimeAnimatorController = Instantiate( Resources.Load("Anim/" + anmFileName) ) as RuntimeAnimatorController;
		Observable.Timer(System.TimeSpan.FromSeconds(anm.GetCurrentAnimatorStateInfo(0).length)).Subscribe(_ => {
			AdvanceEvent();
		});
	}

	/// <summary>
	/// The chain moves on at once, and the rotation starts only after strTime seconds. Values that
	/// won't parse log, and the chain still moves on.
	/// </summary>
	private void RotateCameraY(string angle ,string strTime){
		float rotate = 0.0f;
		float time = 0.0f;
		if(float.TryParse(angle ,out rotate) && float.TryParse(strTime ,out time)){
			GameObject cam = GameObject.Find("CameraObject");
			if(cam.transform.eulerAngles.y <  rotate){
				isPlusRotate = true;
			}else {
				isPlusRotate = false;
			}
			var starTime = Time.time;
			Observable.Timer(System.TimeSpan.FromSeconds(time)).Subscribe(_ => {
				PlayRotateAnimY(rotate ,starTime ,time);
			});
		}else {
			Debug.LogError("RotateCameraYの値がおかしい");
		}
		AdvanceEvent();
	}

	private void InvisibleEventBackgroundSprite(){
		EventCanvas.transform.FindChild("Image").GetComponent<Image>().enabled = false;
		AdvanceEvent();
	}

	/// <summary>
	/// カメラを回転するアニメです
	/// 再帰呼び出し
	/// </summary>
	/// <param name="rotate">Rotate.</param>
	/// <param name="time">Time.</param>
	private void PlayRotateAnimY(float rotate ,float starTime ,float time){
		GameObject cam = GameObject.Find("CameraObject");
		if(GameData.Instance.CanTouchFlg){
			cam.transform.eulerAngles = new Vector3(cam.transform.eulerAngles.x, rotate, cam.transform.eulerAngles.z);
		}else {
			var toRotation = Quaternion.Euler(cam.transform.eulerAngles.x, rotate, cam.transform.eulerAngles.z);
            cam.transform.rotation = Quaternion.Slerp(cam.transform.rotation, toRotation, time);

			Observable.Timer(System.TimeSpan.FromSeconds( 0.001f )).Subscribe(_ => {
				PlayRotateAnimY(rotate ,starTime ,time);
			});
		}
	}

	/// <summary>
	/// 環境音、部屋音を止める
	/// </summary>
	private void StopRoomSound(){
		SoundManager.Instance.StopRoomBGM();
		AdvanceEvent();
	}

	private void PlayBGM(string bgmName ,string strVol){
		// Same volume rule as PlaySE: zero or text that won't parse means 1.0.
		Debug.Log("不穏BGM:" + bgmName);
		float vol = 0.0f;
		if(float.TryParse(strVol ,out vol)){
			if(0.0f == vol){
				vol = 1.0f;
			}
			SoundManager.Instance.PlayBGM(bgmName ,vol);
		}else {
			SoundManager.Instance.PlayBGM(bgmName ,1.0f);
		}
		AdvanceEvent();
	}

	private void StopBGM(){
		SoundManager.Instance.StopBGM();
		AdvanceEvent();
	}

	private void MovePlace(string placeName ,string color){
		// Tries the place's scene numbers from highest to lowest and loads the first scene whose
		// decision flag is set. With keys 1, 2 and 3 where 2 and 3 are flagged, it picks 3.
		// "white" loads at once; otherwise the scene name goes to the ad manager's interstitial
		// call. With no flagged scene, nothing happens and the chain stops.
		Dictionary<int ,string> array = GameData.Instance.GetPlaceSceneArray(placeName);
		List<int> list = new List<int>(array.Keys);
		list.Sort();
		list.Reverse();
		foreach(int key in list ){
			if( GameData.Instance.IsSceneDecisionFlg(array[key] ) ){
				if(color.Equals("white")){
					LoadScene(array[key] ,color);
				}else {
					GameObject.Find("AdfurikunUtility").GetComponent<AdfurikunManager>().ShowAdfurikunIntersAd(1, array[key]);
				}
				return;
			}
		}
	}

	private void SetBackBtnEvent(string eventName){
		// Only stores the key; OnReturnBtnFromEventCanvas runs it when the back button is pressed.
		backBtnEvent = eventName;
		AdvanceEvent();
	}

	private void FadeOut(string color){
		GameObject fade;
		// Any value other than "white", empty included, gives the black fade. The chain moves on
		// without waiting for the fade to finish.
		if(color.Equals("white")){
			fade = Instantiate(Resources.Load<GameObject>("Prefabs/Common/PREFAB_FADE_OUT_WAHITE")
				,Vector3.zero ,Quaternion.identity) as GameObject;
		}else {
			fade = Instantiate(Resources.Load<GameObject>("Prefabs/Common/PREFAB_FADE_OUT")
				,Vector3.zero ,Quaternion.identity) as GameObject;
		}
		fade.name = "FADE_OUT";
		fade.transform.SetParent(GameObject.Find("UICanvas").transform ,false);
		AdvanceEvent();
	}

	private void FadeIn(string color){
		GameObject fade;
		if(color.Equals("white")){
			fade = Instantiate(Resources.Load<GameObject>("Prefabs/Common/PREFAB_FADE_IN_WHITE")
				,Vector3.zero ,Quaternion.identity) as GameObject;
		}else {
			fade = Instantiate(Resources.Load<GameObject>("Prefabs/Common/PREFAB_FADE_IN")
				,Vector3.zero ,Quaternion.identity) as GameObject;
		}
		fade.name = "FADE_IN";
		fade.transform.SetParent(GameObject.Find("UICanvas").transform ,false);
		AdvanceEvent();
	}

	/// <summary>
	/// はーどてきのイベント中フラグ。うっかり戻るボタンを押してスゲー事になってくれます
	/// </summary>
	private void SetLocalFlg(){
		isLocalFlg = true;
		AdvanceEvent();
	}

	/// <summary>
	/// マガタマをゲット
	/// </summary>
	public void GetMagatama(){
		// Adds one free magatama and plays its sound. It does not touch the event chain.
		SoundManager.Instance.PlaySE(define.SoundGetMagatama ,0.5f);
		GameData.Instance.AddFreeMagatama( 1 );
	}

	private void Change360ViewFade(string allPrefab ,string strSceneNo){
		int no = 0;
		//シーンに設定ないと・・・
		if(!int.TryParse(strSceneNo ,out no)){
			Debug.LogError("360度view Fadeチェンジのシーン設定おかしい:" + strSceneNo + " EVENT:" + eventKey + " NO:" + eventNo);
			AdvanceEvent();
			return;
		}
		string[] prefabs = allPrefab.Split(new char[] {','});
		List<string> list = new List<string>();
		list.AddRange(prefabs);
		foreach(string prefab in list){
			if(null != PanoramaView.transform.FindChild("Sphere/polygon_" + prefab)){
				// If any polygon's fade fails, the event is ended with the default EndEvent
				// options and its text version is shown instead: "EVENT_X" becomes "TEXT_X".
				// Polygons handled before the failure keep their change.
				if(!PanoramaView.transform.FindChild("Sphere/polygon_" + prefab).GetComponent<SphareTextureView>().ChangeSceneTextureFade(no)){
					// エラーだったらテキスト表示に変更する
					string msgEv = eventKey.Replace("EVENT" ,"TEXT");
					EndEvent(string.Empty);
					SetEvent (msgEv);
					return;
				}
			}
		}
		AdvanceEvent();
	}

	private void StartRoomBGM(){
		Dictionary<string ,SceneData.Param> sceneDic = GameData.Instance.GetSceneDic();
		// Same choice as PlayRoomSound, run as an event row so a room loop stopped earlier can
		// start again.
		if(string.Empty != sceneDic[ GameData.Instance.SceneString ].bgmName){
			SoundManager.Instance.PlayRoomBGM( sceneDic[ GameData.Instance.SceneString ].bgmName ,sceneDic[ GameData.Instance.SceneString ].bgmVol);
		}else {
			SoundManager.Instance.StopRoomBGM();
		}
		AdvanceEvent();
	}


	/// <summary>
	/// カメラを振動する
	/// </summary>
	/// <param name="strSec">str seconds</param>
	public void ShakeCamera(string strSec){
		float sec = 0.0f;
		// The parsed value only gates the call; the Shake message carries no duration.
		if(float.TryParse(strSec ,out sec)){
			EventCanvas.BroadcastMessage("Shake" ,SendMessageOptions.RequireReceiver);
		}
	}

	private void StartVibrate(string strSec){
		// With vibration turned off the chain moves on without vibrating. Otherwise the chain
		// moves on before the vibrate calls. A duration that is not an integer logs and stops the
		// chain.
		if(!GameData.Instance.IsVIBRATE){
			AdvanceEvent();
			return;
		}
		int sec = 0;
		if(int.TryParse(strSec ,out sec)){
			AdvanceEvent();
			Handheld.Vibrate();
			VibrateScript.vibrate(sec);
		}else {
			Debug.LogError("StartVibrate の値が変: EVENT:" + eventKey + " NO:" + eventNo );
		}

	}

	public void UnLockAchievement(string no ,string prm = ""){
		GameObject.Find("GameData").GetComponent<AchievementManager>().UnLockAchievement(no);
		// 2016/01/21下層変更で、実績解除だけ先に投げる
		if(prm.Contains("next")){
			AdvanceEvent();
		}
	}

	/// <summary>
	/// カメラを振動します
	/// </summary>
	private void ShakeCamera(){
		// Calls the string overload on the "Manager" object's EventManager with a fixed "2", then
		// moves the chain on.
		GameObject.Find("Manager").GetComponent<EventManager>().ShakeCamera( "2" );
		AdvanceEvent();
	}


	/// <summary>
	/// ドラマCD以外のテキストを表示
	/// </summary>
	/// <param name="msg">メッセージ</param>
	/// <param name="prm">falseなら勝手に消えない
	/// 次へボタンでイベント</param>
	private void DisplayTouchText(string msg ,string prm){
		TouchMsgObj.SetActive(true);
		// "Not" hides the Next button and moves the chain on at once. Otherwise the chain waits
		// for OnTouchTextNextBtn. The Next button is not shown again here.
		if(prm.Equals( "Not" )){
			TouchMsgObj.transform.FindChild("Next").gameObject.SetActive(false);
			// 表示を押したら次に勝手にいくよ
			AdvanceEvent();
		}
		TouchMsgObj.transform.FindChild("Text").GetComponent<Text>().text = msg;
	}

	/// <summary>
	/// タッチテキストの次へボタン
	/// </summary>
	public void OnTouchTextNextBtn(){
		// 次が違う種類ならウィンドウを閉じる
		if(define.EVE_DISPLAY_TOUCH_TEXT .Equals( eventDic[eventNo + 1].kind )){
			
		}else {
			TouchMsgObj.SetActive(false);
		}
		AdvanceEvent();
	}

	/// <summary>
	/// テキスト全画面フェードインのメッセージ表示
	/// </summary>
	/// <param name="msg">Message.</param>
	private void DisplayFullText(string msg){
		// Does not move the chain on; whatever follows depends on the full-text prefab.
		GameObject text;
		text = Instantiate(Resources.Load<GameObject>("Prefabs/Common/PREFAB_FULL_TEXT")
			,Vector3.zero ,Quaternion.identity) as GameObject;
		text.transform.SetParent(EventCanvas.transform ,false);
		text.name = "PREFAB_FULL_TEXT";
		text.transform.FindChild("Text").GetComponent<Text>().text = msg;
	}

	private void BGMFadeOut(){
		SoundManager.Instance.BGMFadeOut();
		AdvanceEvent();
	}

	/// <summary>
	/// プレイルーム入口の360views変える
	/// 2015/11/06 動き仕様に変更
	/// 2016/06/09 毎回絵が変わるのをやめた
	/// </summary>
	private void SetPlayroomBackground(){
		// Each entry raises the count and applies texture sets in order, so later calls overwrite
		// earlier ones. On the third entry with the paint flag, polygons 03 to 16 get 3, then 02
		// and 14 get 5, then 11 gets 4, and 11 ends on 4. From the fifth entry on, without the
		// paint flag the count is set back to 4 and the fourth-entry set is applied.
		GameData.Instance.PlayroomEnterCount ++;
		Debug.Log("GameData.Instance.PlayroomEnterCount:" + GameData.Instance.PlayroomEnterCount);
		if(GameData.Instance.PlayroomEnterCount == 1){
			if(GameData.Instance.GetEventFlg("FLG_PLAYROOM_TAKE_PAINT")){
				Change360ViewImmediate("11" ,"4" ,false);
			}
		}else if(GameData.Instance.PlayroomEnterCount == 2){
			GameData.Instance.SetEventFlg("FLG_PLAYROOM_FALL_BLOOD");
			Change360ViewImmediate("03,04,07,08,11,12,15,16" ,"3" ,false);
			if(GameData.Instance.GetEventFlg("FLG_PLAYROOM_TAKE_PAINT")){
				Change360ViewImmediate("11" ,"4" ,false);
			}
		}else if(GameData.Instance.PlayroomEnterCount == 3){
			Change360ViewImmediate("03,04,07,08,11,12,15,16" ,"3" ,false);
			Change360ViewImmediate("02,14" ,"5" ,false);
			if(GameData.Instance.GetEventFlg("FLG_PLAYROOM_TAKE_PAINT")){
				Change360ViewImmediate("11" ,"4" ,false);
			}
		}else if(GameData.Instance.PlayroomEnterCount == 4){
			Change360ViewImmediate("03,04,07,08,11,12,15,16" ,"3" ,false);
			Change360ViewImmediate("02,14" ,"6" ,false);
			if(GameData.Instance.GetEventFlg("FLG_PLAYROOM_TAKE_PAINT")){
				Change360ViewImmediate("11" ,"4" ,false);
			}
		}else if(5 <= GameData.Instance.PlayroomEnterCount){
			if(GameData.Instance.GetEventFlg("FLG_PLAYROOM_TAKE_PAINT")){
				Change360ViewImmediate("03,04,07,08,11,12,15,16" ,"3" ,false);
				Change360ViewImmediate("01,02,03,04,05,06,07,08,09,10,11,12,13,14,15" ,"7" ,false);
			}else {
				// 嘔吐を見たカウントに戻す
				GameData.Instance.PlayroomEnterCount = 4;
				Change360ViewImmediate("03,04,07,08,11,12,15,16" ,"3" ,false);
				Change360ViewImmediate("02,14" ,"6" ,false);
				if(GameData.Instance.GetEventFlg("FLG_PLAYROOM_TAKE_PAINT")){
					Change360ViewImmediate("11" ,"4" ,false);
				}
			}
		}

		// 2016/01/20の打ち合わせ後のフラグ管理
		if(GameData.Instance.GetEventFlg("FLG_ESCAPE_PLAYROOM")){
			Change360ViewImmediate("01,02,03,04,05,06,07,08,09,10,11,12,13,14,15,16" ,"8" ,false);

			SoundManager.Instance.PlayRoomBGM(define.SoundPlayroomfFlowBlood ,1.0f);
			SoundManager.Instance.StopBGM();
				
			// 実績解除
			UnLockAchievement("2",string.Empty);
		}else if(GameData.Instance.GetEventFlg("FLG_RETURN_WAREHOUSE_PICTURE")){
			Change360ViewImmediate("15" ,"9" ,false);
		}

		// ちょっとしたタッチの演出を設定してあるとないをチェック
		PanoramaView.BroadcastMessage("SetPlayRoomTouch" ,SendMessageOptions.RequireReceiver);

		AdvanceEvent();
	}


	/// <summary>
	/// PSがクローゼットを触った時
	/// </summary>
	private void PlayroomTouchingWarehousePictureController(){
		EventCanvas.transform.FindChild("Image").GetComponent<Image>().enabled = true;
		SetAtlasSprite.SetSprite( EventCanvas.transform.FindChild("Image").gameObject
			,"Event/PlayroomAtlas1" ,"playroom_warehouse_01" ,false);
		// The indexer throws if any of the three picture keys is missing from the item dictionary.
		// The returned-picture flag wins over the items, and each branch starts a new event in
		// place of the current one.
		Dictionary<string ,bool> hasItemDic = GameData.Instance.GetHasItemDic();
		// 2016/01/20ドキュメント資料 打ち合わせ後
		if(GameData.Instance.GetEventFlg("FLG_RETURN_WAREHOUSE_PICTURE")){
			SetEvent("EVENT_PLAYROOM_ESCAPE_TOUCH");
			StartEvent();
		}else if(hasItemDic["item_warehouse_picture_1"] && hasItemDic["item_warehouse_picture_2"] && hasItemDic["item_warehouse_picture_3"]){
			SetEvent("EVENT_ESCAPE_PICTURE");
			StartEvent();
		}else {
			SetEvent("EVENT_WAREHOUSE_PICTURE_THOUCH");
			StartEvent();
		}
	}

	/// <summary>
	/// PSが消える
	/// </summary>
	private void PlayroomDisappearWarehouseController(){
		PanoramaView.transform.FindChild("InSphere").GetComponent<InSphareManager>().SetDisappearWarehouseTexture();
		AdvanceEvent();
	}

	/// <summary>
	/// PSただいま
	/// 環境音で時間差フェードイン用
	/// </summary>
	private void PlayroomDisappearWarehouseEndController(){
		// 何かが光っているのまでを削除
		PanoramaView.transform.FindChild("InSphere").GetComponent<InSphareManager>().SetTexture();
		AdvanceEvent();
		// The chain moves on at once. The fade-out comes DisplayTextSec later, after the message
		// shown by the next row would normally have cleared.
		Observable.Timer(System.TimeSpan.FromSeconds(define.DisplayTextSec)).Subscribe(_ => {
			PanoramaView.transform.FindChild("InSphere").GetComponent<InSphareManager>().StartFadeOut();
		});
	}

	/// <summary>
	/// PSファンクラブランダムイベント
	/// </summary>
	private void PlayroomRandumEventController(){
		PanoramaView.transform.FindChild("InSphere").GetComponent<InSphareManager>().StartFadeOut();
		SoundManager.Instance.PlaySE(define.SoundChild ,1.0f);
		PanoramaView.BroadcastMessage("SetPlayRoomRandomEventTouchOff" ,SendMessageOptions.RequireReceiver);
		AdvanceEvent();
	}

	/// <summary>
	/// DR起き上がりからのランダムイベント
	/// </summary>
	private void DogroomRandumStartEventController(){
		// Range(0,2) gives 0 or 1, an even chance between the two texture states, each with
		// matching touch areas.
		int time = UnityEngine.Random.Range(0,2);
		if(0 == time){
			Change360ViewImmediate("13" ,"6" ,false);
			PanoramaView.BroadcastMessage("SetDogroomRandomEventTouch" ,SendMessageOptions.RequireReceiver);
		}else {
			Change360ViewImmediate("13" ,"5" ,false);
			PanoramaView.BroadcastMessage("SetDogroomRandomEventTouchOff" ,SendMessageOptions.RequireReceiver);
		}
		AdvanceEvent();
	}

	/// <summary>
	/// DR物が落ちる
	/// </summary>
	private void DogroomRandumEventController(){
		Change360ViewImmediate("13" ,"5" ,false);
		SoundManager.Instance.PlaySE(define.SoundPut ,1.0f);
		PanoramaView.BroadcastMessage("SetDogroomRandomEventTouchOff" ,SendMessageOptions.RequireReceiver);
		AdvanceEvent();
	}

	private void CrucifixionThunderController(){
		PanoramaView.transform.FindChild("InSphere").GetComponent<InSphareManager>().AnimCrucifixionThunder();
		PanoramaView.BroadcastMessage("SetCrucifixThunderEventTouchChange" ,SendMessageOptions.RequireReceiver);
		AdvanceEvent();
	}

	/// <summary>
	/// ローブ調を見るか戻るか聞く
	/// </summary>
	private void CrucifixionRobePersonController(){
		// With the local flag set, this registers the back-button event and clears the flag, but
		// does not move the chain on; the back button carries on. Without the flag the next row
		// runs.
		if(isLocalFlg){
			SetBackBtnEvent("EVENT_ROBE_GHOST");
			isLocalFlg = false;
		}else {
			AdvanceEvent();
		}
	}

	/// <summary>
	/// PR鏡から女の子
	/// </summary>
	private void PortraitMirrorLadyController(){
		PanoramaView.BroadcastMessage("PortraitMirrorLadyEventTouchChange" ,SendMessageOptions.RequireReceiver);
		AdvanceEvent();
	}

	/// <summary>
	/// PR鏡から女の子消える
	/// </summary>
	private void PortraitMirrorLadyEndController(){
		PanoramaView.BroadcastMessage("PortraitMirrorLadyEndEventTouchChange" ,SendMessageOptions.RequireReceiver);
		AdvanceEvent();
	}

	/// <summary>
	/// サムネ押した時遷移先が変わります
	/// </summary>
	private void PortraitMovieAdEventController(){
		// A purchase runs the next row; otherwise the chain jumps straight to row 3.
		if(GameData.Instance.IsPurchaseAds){
			eventNo ++;
			StartEvent();
		}else {
			eventNo = 3;
			StartEvent();
		}
	}

	/// <summary>
	/// ER子供の笑顔
	/// </summary>
	private void WarehouseRandumEventController(){
		PanoramaView.BroadcastMessage("WarehouseRandumEventTouchChange" ,SendMessageOptions.RequireReceiver);
		AdvanceEvent();
	}

	/// <summary>
	/// EI絵を戻さないとだめだよ
	/// </summary>
	private void ExhinitionIIBackEventController(){
		Dictionary<string ,string> dic = GameData.Instance.GetPictureDic();
		// One non-empty picture slot is enough to show the popup and return; the popup moves
		// things on from there. With every slot empty, the event ends after 0.2 s.
		foreach(string key in dic.Keys){
			if(string.Empty != dic[key]){
				// 絵が一個でも変わっていたらポップを表示して終わり
				GameObject pop;
				pop = Instantiate(Resources.Load<GameObject>("Prefabs/ExhibitionII/PREFAB_SELECT_COMPLETE_POP")
					,Vector3.zero ,Quaternion.identity) as GameObject;
				pop.name = "PREFAB_SELECT_COMPLETE_POP";
				pop.transform.SetParent(GameObject.Find("UICanvas").transform ,false);
				// 次のイベント呼出はポップの中から
				return;
			}
		}
		// ポップ出してないなら戻る
		Observable.Timer(System.TimeSpan.FromSeconds(0.2f)).Subscribe(_ => {
			// アクティブなイベントを終了
			EndEvent(string.Empty);
		});
	}

	/// <summary>
	/// EDプレイルームの写真を持っていたら脱出確定
	/// </summary>
	private void EscapeEdEventEventController(){
		// Without the picture, eventNo is raised here and again in AdvanceEvent, so one row is
		// skipped. At row 4 the chain goes to 5 with the item and to 6 without it.
		if(GameData.Instance.GetHasItem( "item_picture_playroom" )){
			// 写真を持っていた
		}else {
			// 脱出できなかった
			eventNo ++;
		}
		AdvanceEvent();
	}

	private void DecisionEDEventEventController(){
		// Without the big frame the miss ending loads at once. Otherwise slots "1" to "4" must
		// each hold their matching picture; any other key or wrong picture gives the miss scene. A
		// dictionary with no keys passes the loop and gives the clear scene.
		if(!GameData.Instance.GetEventFlg("FLG_EXHIBITION_II_SET_BIG_FRAME")){
			// フレームに入れていない
			LoadScene("SCENE_ED_FRAME_MISS" ,string.Empty);
			return;
		}
		// 通常のエンディング
		Dictionary<string ,string> dic = GameData.Instance.GetPictureDic();
		foreach(string key in dic.Keys){
			bool isNotClear = false;
			switch(key)
			{
			case "1":
				if(!dic[key].Equals("item_picture_portrait")){
					isNotClear = true;
				}
				break;
			case "2":
				if(!dic[key].Equals("item_picture_dogroom")){
					isNotClear = true;
				}
				break;
			case "3":
				if(!dic[key].Equals("item_picture_crucifixion")){
					isNotClear = true;
				}
				break;
			case "4":
				if(!dic[key].Equals("item_picture_playroom")){
					isNotClear = true;
				}
				break;
			default:
				isNotClear = true;
				break;
			}
			if(isNotClear){
				LoadScene("SCENE_ED_FRAME_MISS" ,string.Empty);
				return;
			}
		}
		// ノーマルエンディング
		LoadScene("SCENE_ED_FRAME_CLEAR" ,string.Empty);
	}

	/// <summary>
	/// フレーム作成エンドロールのみ
	/// フレーム表示
	/// </summary>
	private void FrameSetEDEventEventController(){
		// The frame is named PREFAB_FRAME because the picture coroutine finds it at
		// UICanvas/PREFAB_FRAME.
		GameObject frame = null;
		if(GameData.Instance.GetEventFlg("FLG_EXHIBITION_II_SET_BIG_FRAME")){
			frame = Instantiate(Resources.Load<GameObject>("Prefabs/ED/PREFAB_ED_BIG_FRAME")
				,Vector3.zero ,Quaternion.identity) as GameObject;
		}else {
			frame = Instantiate(Resources.Load<GameObject>("Prefabs/ED/PREFAB_ED_ONE_FRAME")
				,Vector3.zero ,Quaternion.identity) as GameObject;
		}
		frame.name = "PREFAB_FRAME";
		frame.transform.SetParent(GameObject.Find("UICanvas").transform ,false);
		AdvanceEvent();
	}

	/// <summary>
	/// EDフレームの絵を入れるの
	/// </summary>
	private IEnumerator FrameSetPictureEDEventController()
	{
		// With the big frame, each non-empty slot waits 0.5 s, then plays a sound and fills that
		// slot. Without it, only slot "1" is filled, at once. The chain moves on after the last
		// one.
		Dictionary<string ,string> dic = GameData.Instance.GetPictureDic();
		if(GameData.Instance.GetEventFlg("FLG_EXHIBITION_II_SET_BIG_FRAME")){
			foreach(string key in dic.Keys){
				if(string.Empty == dic[key]){
					continue;
				}else {
					yield return new WaitForSeconds(0.5f);
					SoundManager.Instance.PlaySE(define.SoundPuzzleClear ,1.0f);
					GameObject.Find("UICanvas/PREFAB_FRAME").GetComponent<PictureFrameScript>().SetPictureSprite(key);
				}
			}
		}else {
			SoundManager.Instance.PlaySE(define.SoundPuzzleClear ,1.0f);
			GameObject.Find("UICanvas/PREFAB_FRAME").GetComponent<PictureFrameScript>().SetPictureSprite("1");
		}
		
		AdvanceEvent();
	}

	/// <summary>
	/// エンドロール
	/// </summary>
	private void Ending(){
		// Clears touch text and event prefabs, then adds the ending prefab. The chain does not
		// move on.
		TouchMsgObj.SetActive(false);
		EventCanvas.gameObject.BroadcastMessage("DestoryPrefab" ,SendMessageOptions.RequireReceiver);
		GameObject ending;
		ending = Instantiate(Resources.Load<GameObject>("Prefabs/ED/PREFAB_ENDING")
			,Vector3.zero ,Quaternion.identity) as GameObject;
		ending.name = "PREFAB_ENDING";
		ending.transform.SetParent(GameObject.Find("UICanvas").transform ,false);
	}

	/// <summary>
	/// 診断の事前処理
	/// </summary>
	/// <param name="name">Name.</param>
	private void SetDiagnosis(string name){
		// Only these two prefixes are counted; other TEXT_ keys change nothing.
		if(name.StartsWith("TEXT_SCULPTURE_")){
			GameData.Instance.SculptureTouchCount ++;
		}else if(name.StartsWith("TEXT_PICTURE_")){
			GameData.Instance.PictureTouchCount ++;
		}
	}

	/// <summary>
	/// 一定時間操作ないとどごん
	/// プレイルーム限定
	/// </summary>
	private void UpdateStopSecEvent(){
		// Runs only in the Playroom after the tutorial flag. It ticks every second and counts only
		// while touch and UI are both open. Each tick that does not fire schedules the next one,
		// so the loop ends when the doll falls; stopSec is not reset here.
		if(!GameData.Instance.GetNowPlaceKey().Equals("Playroom")){
			return;
		}
		// チュートリアル中
		if(!GameData.Instance.GetEventFlg("FLG_MOVE_WAY_MSG_END")){
			return;
		}
		Observable.Timer(System.TimeSpan.FromSeconds(1.0f)).Subscribe(_ => {
			if(GameData.Instance.CanTouchFlg && GameData.Instance.CanPushUIFlg){
				stopSec ++;
				if(10 < stopSec){
					FallDoll();
				}else {
					UpdateStopSecEvent();
				}
			}else {
				UpdateStopSecEvent();
			}
		});
	}

	/// <summary>
	/// 人形が落ちてくる
	/// </summary>
	private void FallDoll(){
		// Sets a flag, closes the message and adds the falling-doll prefab under UICanvas.
		GameData.Instance.SetEventFlg("FLG_COMMON_FALL_DOLL");
		MsgObj.SetActive(false);
		GameObject doll;
		doll = Instantiate(Resources.Load<GameObject>("Prefabs/Common/PREFAB_FALL_DOLL")
			,Vector3.zero ,Quaternion.identity) as GameObject;
		doll.transform.SetParent(GameObject.Find("UICanvas").transform ,false);
		doll.name = "PREFAB_FALL_DOLL";
	}

	/// <summary>
	/// ランダムイベント用のアップデートイベント
	/// </summary>
	private void UpdateRandomEvent(){
		// The count goes down every second whatever the input state. When it drops below 1, the
		// event fires only if input is open, and the loop ends either way. A start of 60 fires on
		// the 60th tick.
		if(!IsRandomEventRoom()){
			return;
		}
		Observable.Timer(System.TimeSpan.FromSeconds(1.0f)).Subscribe(_ => {
			randomSec --;
			if(randomSec < 1){
				if(GameData.Instance.CanTouchFlg && GameData.Instance.CanPushUIFlg){
					StartRandomEvent();
				}
			}else {
				UpdateRandomEvent();
			}
		});
	}

	/// <summary>
	/// Rooms with a timed random event. The Warehouse needs FLG_ESCAPE_PLAYROOM first.
	/// </summary>
	private bool IsRandomEventRoom(){
		if(GameData.Instance.GetNowPlaceKey().Equals("Crucifixion")){
			return true;
		}else if(GameData.Instance.GetNowPlaceKey().Equals("Warehouse") && GameData.Instance.GetEventFlg("FLG_ESCAPE_PLAYROOM")){
			return true;
		}else if(GameData.Instance.GetNowPlaceKey().Equals("Dogroom")){
			return true;
		}else if(GameData.Instance.GetNowPlaceKey().Equals("ExhibitionII")){
			return true;
		}
		return false;
	}

	private void StartRandomEvent(){
		// The Crucifixion and Warehouse get the child face, the Dogroom and ExhibitionII get the
		// tell. The message box is hidden first so it does not overlap.
		if(GameData.Instance.GetNowPlaceKey().Equals("Crucifixion") || GameData.Instance.GetNowPlaceKey().Equals("Warehouse") ){
			// テキスト枠を消す
			MsgObj.SetActive(false);
			StartChildFaceEvent();
		}else if(GameData.Instance.GetNowPlaceKey().Equals("Dogroom") || GameData.Instance.GetNowPlaceKey().Equals("ExhibitionII") ){
			MsgObj.SetActive(false);
			StartTellEvent();
		}
	}

	private void StartChildFaceEvent(){
		// 重複回避用の後始末
		GameData.Instance.SetEventFlg( "FLG_COMMON_CHILD" );
		GameObject child;
		child = Instantiate(Resources.Load<GameObject>("Prefabs/Common/PREFAB_CHILD")
			,Vector3.zero ,Quaternion.identity) as GameObject;
		child.transform.SetParent(GameObject.Find("UICanvas").transform ,false);
		child.name = "PREFAB_CHILD";
	}

	private void StartTellEvent(){
		GameData.Instance.SetEventFlg( "FLG_COMMON_TELL" );
		GameObject tell;
		tell = Instantiate(Resources.Load<GameObject>("Prefabs/Common/PREFAB_TELL")
			,Vector3.zero ,Quaternion.identity) as GameObject;
		tell.transform.SetParent(GameObject.Find("UICanvas").transform ,false);
		tell.name = "PREFAB_TELL";
		// Unlike the child face, this one also closes touch and UI input.
		GameData.Instance.CanTouchFlg = false;
		GameData.Instance.CanPushUIFlg = false;
	}

}
