using UnityEngine;

/// <summary>
/// 端末を指定の時間だけ振動させる
/// </summary>
public class VibrateScript {

	public static void vibrate(int time){
		#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject vibrator = activity.Call<AndroidJavaObject>("getSystemService", "vibrator");
		vibrator.Call("vibrate", (long)time);
		#endif
	}
}
