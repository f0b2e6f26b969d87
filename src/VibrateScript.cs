using UnityEngine;

/// <summary>
/// 端末を指定の時間だけ振動させる
/// </summary>
public class VibrateScript {

	public static void vibrate(int time){
		Debug.Log("vibrate:" + time);
	}
}
