/*
 * A single static instance lasts the whole run; LoadLevelWithString sets its StringParam just
 * before loading, and the value stays until set again.
 */
using UnityEngine.SceneManagement;

/// <summary>
/// シーンをまたいで文字列パラメータを渡す
/// </summary>
public class GlobalObject {

	private static GlobalObject instance = new GlobalObject();

	//	読み込んだシーンに渡す文字列
	public string StringParam = string.Empty;

	public static GlobalObject getInstance(){
		return instance;
	}

	//	パラメータを残してシーンを読み込む
	public static void LoadLevelWithString(string sceneName, string param){
		instance.StringParam = param;
		SceneManager.LoadScene(sceneName);
	}
}
