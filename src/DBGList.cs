/*
 * Button handler that resets the game data, applies the DBGData flags stored for its key, and then
 * loads the game scene.
 */
using UnityEngine;

public class DBGList : MonoBehaviour 
{
	public string key;

	public void OnButton()
	{
		// Reset comes first, so only flags from rows matching key end up set.
		GameData.Instance.InitAllData ();
		GameData.Instance.SceneString = key;
		DBGData data = Resources.Load<DBGData> ("Xml/Data/DBGData");
		foreach (DBGData.Param param in data.list) {
			if( key.Equals( param.event_key )){
				for (int i = 0; i < param.flg_array.Length; i++) {
					GameData.Instance.SetEventFlg (param.flg_array[i]);
				}
				for (int i = 0; i < param.item_flg_array.Length; i++) {
					// Entries starting with "file" become archives; other non-empty entries become
					// item flags; empty entries are skipped.
					if( param.item_flg_array[i].StartsWith("file") ){
						GameData.Instance.SetArchiveGet( param.item_flg_array[i] );
					}
					else if( string.Empty != param.item_flg_array[i] ){
						GameData.Instance.SetItemFlg( param.item_flg_array[i] );
					}
				}
			}
		}
		// Both BGM channels stop before the scene load.
		SoundManager.Instance.StopBGM ();
		SoundManager.Instance.StopRoomBGM ();
		GlobalObject.LoadLevelWithString(define.SceneNameGame, string.Empty);
	}
}
