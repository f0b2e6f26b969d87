/*
 * Sound helpers: PlaySE plays a sound effect at full volume, and then both methods stop the room
 * BGM and the regular BGM.
 */
using UnityEngine;

public class PlaySoundScript : MonoBehaviour {

	//　SEを鳴らして、BGMを止める
	void PlaySE( string seName ) {
		SoundManager.Instance.PlaySE( seName, 1.0f );
		Debug.Log( "Stop BGM" );
		SoundManager.Instance.StopRoomBGM();
		SoundManager.Instance.StopBGM();
	}

	void StopRoomBGM() {
		Debug.Log( "Stop BGM" );
		SoundManager.Instance.StopRoomBGM();
		SoundManager.Instance.StopBGM();
	}
}
