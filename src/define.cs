/*
 * Shared constants held as public static fields: event names, sound identifiers, scene names and
 * scene option strings, plus one integer setting. The fields are neither const nor readonly, so
 * any code can reassign them at runtime, and every reader then sees the new value. The class
 * derives from MonoBehaviour but holds no instance state.
 */
using UnityEngine;

/// <summary>
/// Members are read as define.Name; no instance is needed.
/// </summary>
public class define : MonoBehaviour {

	/*********************
	 * イベント関連
	 *********************/
	//	360度の視点を即座に変更
	public static string EVE_CHANGE_360VIEW_IMMEDIATE					= "CHANGE_360VIEW_IMMEDIATE";
	//	アイテムの取得
	public static string EVE_GET_ITEM									= "GET_ITEM";
	//	フラグをたてる
	public static string EVE_ACTIVE_EVENT_FLG							= "ACTIVE_EVENT_FLG";
	//	フラグをおろす
	public static string EVE_NONACTIVE_EVENT_FLG						= "NONACTIVE_EVENT_FLG";
	//	スプライトを変更する
	public static string EVE_CHANGE_SCENE_VALUE							= "CHANGE_SCENE_VALUE";
	//	イベントの終了
	public static string EVE_END_EVENT									= "END_EVENT";
	//	イベントのスプライトを背景に貼り付ける
	public static string EVE_SET_EVENT_BACKGROUND_SPRITE				= "SET_EVENT_BACKGROUND_SPRITE";
	//　	フラグが立っているかチェック
	public static string EVE_JUMP_EVENT_NO_WHEN_HAS_EVENT_FLG 			= "JUMP_EVENT_NO_WHEN_HAS_EVENT_FLG";
	//	指定限定のアイテムを使用しているかチェック
	public static string EVE_JUMP_EVENT_NO_WHEN_USE_ITEM				= "JUMP_EVENT_NO_WHEN_USE_ITEM";
	//	固定表示の場所で使われるテキスト
	public static string EVE_DISPLAY_TEXT								= "DISPLAY_TEXT";
	//	どの場所でも共通のイベント用のテキスト
	public static string EVE_DISPLAY_EVENT_TEXT							= "DISPLAY_EVENT_TEXT";
	//	プレハブを生成
	public static string EVE_CREATE_PREFAB								= "CREATE_PREFAB";
	//	プレハブを消すとき
	public static string EVE_DESTROY_PREFAB								= "DESTROY_PREFAB";
	//	効果音
	public static string EVE_PLAY_SE									= "PLAY_SE";
	//	指定した秒数イベントを止める
	public static string EVE_DELAY										= "DELAY";
	//	特殊イベントを発動
	public static string EVE_SPECIAL_EVENT								= "SPECIAL_EVENT";
	//	指定のイベントナンバーにジャンプする
	public static string EVE_JUMP_EVENT									= "JUMP_EVENT";
	//	アイテムの削除
	public static string EVE_DELETE_ITEM								= "DELETE_ITEM";
	//	シーンをロード
	public static string EVE_LOAD_SCENE									= "LOAD_SCENE";
	//	アニメーション
	public static string EVE_PLAY_ANIMATION								= "PLAY_ANIMATION";
	//	特殊テキストの表示
	public static string EVE_DISPLAY_SPECIAL_TEXT						= "DISPLAY_SPECIAL_TEXT";
	//	カメラをY軸回転
	public static string EVE_ROTATE_CAMERA_Y							= "ROTATE_CAMERA_Y";
	//	イベント背景を非アクティブに
	public static string EVE_INVISIBLE_EVENT_BACKGROUND_SPRITE			= "INVISIBLE_EVENT_BACKGROUND_SPRITE";
	//	部屋のBGMを止める
	public static string EVE_STOP_ROOM_BGM								= "STOP_ROOM_BGM";
	//		BGMを鳴らす
	public static string EVE_PLAY_BGM							= "PLAY_BGM";
	//		BGMを止める
	public static string EVE_STOP_BGM							= "STOP_BGM";
	//	シーンの移動
	public static string EVE_MOVE_PLACE											= "MOVE_PLACE";
	//	戻るボタンのイベントを決める
	public static string EVE_SET_BACK_BTN_EVENT									= "SET_BACK_BTN_EVENT";
	//	シーンのフェードアウト
	public static string EVE_FADE_OUT									= "FADE_OUT";
	//	ローカルで管理するフラグ:マージドアア絵の組み立てをやめたときとか
	public static string EVE_SET_LOCAL_FLG								= "SET_LOCAL_FLG";
	//	シーンのフェードイン
	public static string EVE_FADE_IN									= "FADE_IN";
	//	360度の視点をなめらかに変更
	public static string EVE_CHANGE_360VIEW_FADE						= "CHANGE_360VIEW_FADE";
	//	部屋のBGMを鳴らす
	public static string EVE_START_ROOM_BGM								= "START_ROOM_BGM";
	//	バイブレーション
	public static string EVE_VIBRATE 									= "VIBRATE";

	//	実績解除
	public static string EVE_UNLOCK_ACHIEVEMENT							= "UNLOCK_ACHIEVEMENT";

	//	カメラを震わせる
	public static string EVE_SHAKE_CAMERA								= "SHAKE_CAMERA";

	//	タイマーなしのテキスト
	public static string EVE_DISPLAY_TOUCH_TEXT							= "DISPLAY_TOUCH_TEXT";
	
	//	テキストを全部読み終わるまで止める
	public static string EVE_DISPLAY_FULL_TEXT							= "DISPLAY_FULL_TEXT";

	//	BGMフェードアウト
	public static string EVE_BGM_FADE_OUT								= "BGM_FADE_OUT";


	/*********************
	 * 効果音関連
	 *********************/
	public static string SoundFootsteps 			=	"28";
	/// <summary>
	/// Sound identifiers are strings of digits, not ints, so they only equal an int id after
	/// conversion.
	/// </summary>
	public static string SoundPuzzleClear			=	"32";
	public static string SoundChangeColor			=	"53";
	public static string SoundPuzzle				=	"85";
	public static string SoundMenuCommon			=	"140";
	
	/// <summary>
	/// SoundOpenMenu and SoundGetItem hold the same identifier, but they are separate fields, so
	/// changing one leaves the other as it is.
	/// </summary>
	public static string SoundOpenMenu				=	"113";
	
	public static string SoundGetItem				=	"113";
	
	public static string SoundGetFile				=	"25";
	
	public static string SoundGetMagatama			=	"150";
	
	public static string 	SoundChild 				=	"303";
	public static string 	SoundTopBGM				=	"311";
	public static string 	SoundPlayroomfFlowBlood =	"313";
	
	public static string	SoundPlayroomfFallBlood =	"314";
	
	public static string 	SoundPut 				=	"319";
	
	public static string 	SoundSqueaking			=	"345";

	/// <summary>
	/// EVE_ENDING sits among the sound fields but holds a word value in the style of the event
	/// names above.
	/// </summary>
	public static string 	EVE_ENDING				=	"ENDING";


	/// <summary>
	/// The only int in this class; every other field is a string.
	/// </summary>
	public static int DisplayTextSec = 3;


	/*********************
	 * リソースファイル系
	 *********************/
	//	シーンネーム
	public static string SceneNameGame = "Game"; 
	/// <summary>
	/// For Game and Top, the scene names differ from the option strings below only in letter case.
	/// String equality in C# is case-sensitive by default, so the two sets are not interchangeable.
	/// </summary>
	public static string SceneNameBlack = "Black"; 
	public static string SceneNameTop = "Top"; 
	//	シーンで取得するオプション文字列
	public static string SceneOptGame = "game"; 
	/// <summary>
	/// SceneOptOP and SceneOptNewGame have no matching entry among the scene names above.
	/// </summary>
	public static string SceneOptTop = "top"; 
	public static string SceneOptOP = "op"; 
	//	新規ゲーム
	public static string SceneOptNewGame = "newgame"; 
}
