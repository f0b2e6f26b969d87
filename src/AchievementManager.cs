/*
 * Maps achievement numbers, held as strings, to Google Play achievement identifiers, then connects
 * to Google Play and shows or unlocks achievements. Init registers a connection-result handler and
 * starts connecting. CheckSignIn guards ShowAchievements and puts an error popup under "UICanvas"
 * whenever the state is not connected. UnLockAchievement first reports the number to
 * AnalyticsManager on the "GAv3" object. It then unlocks only numbers present in the dictionary,
 * which Start fills.
 */
using UnityEngine;

/// <summary>
/// Achievement manager.
/// </summary>
public class AchievementManager : MonoBehaviour 
{
	/// <summary>
	/// The achievement dic.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, string> achievementDic = new System.Collections.Generic.Dictionary<string, string>();

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		// GooglePlayConnect
		this.achievementDic.Add("1", "ACHIEVEMENT_ID_01");
		this.achievementDic.Add("2", "ACHIEVEMENT_ID_02");
		this.achievementDic.Add("3", "ACHIEVEMENT_ID_03");
		this.achievementDic.Add("4", "ACHIEVEMENT_ID_04");
		this.achievementDic.Add("5", "ACHIEVEMENT_ID_05");
		this.achievementDic.Add("6", "ACHIEVEMENT_ID_06");
		this.achievementDic.Add("7", "ACHIEVEMENT_ID_07");
		this.achievementDic.Add("8", "ACHIEVEMENT_ID_08");
		this.achievementDic.Add("9", "ACHIEVEMENT_ID_09");
		this.achievementDic.Add("10", "ACHIEVEMENT_ID_10");
		this.achievementDic.Add("11", "ACHIEVEMENT_ID_11");
		this.achievementDic.Add("12", "ACHIEVEMENT_ID_12");
		this.achievementDic.Add("13", "ACHIEVEMENT_ID_13");
		this.achievementDic.Add("14", "ACHIEVEMENT_ID_14");
		this.achievementDic.Add("15", "ACHIEVEMENT_ID_15");
		this.achievementDic.Add("16", "ACHIEVEMENT_ID_16");
		this.achievementDic.Add("17", "ACHIEVEMENT_ID_17");
		this.achievementDic.Add("18", "ACHIEVEMENT_ID_18");
		this.achievementDic.Add("19", "ACHIEVEMENT_ID_19");
		// Keys run only from "1" to "20", so a call such as UnLockAchievement("21") or
		// UnLockAchievement("01") is still reported to analytics but unlocks nothing.
		this.achievementDic.Add("20", "ACHIEVEMENT_ID_20");
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	public void Init()
	{
		// アクションの登録
		GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
		
		// 接続
		GooglePlayConnection.Instance.Connect();
	}

	/// <summary>
	/// 接続状態をチェック
	/// </summary>
	/// <returns><c>true</c>, if in was signed, <c>false</c> otherwise.</returns>
	public bool CheckSignIn()
	{
		// Stays empty only on the connected path, which returns before the message is used.
		string message = string.Empty;

		// GooglePlayServiceと接続状態をチェック
		if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{
			// A connected state returns at once, without building any popup.
			return true;
		}
		
		// メッセージ設定
		if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTING)
		{
			// Connecting is reported separately, so the player knows to wait rather than sign in.
			message = "現在Google Play サービスに接続中です。";
		}
		else
		{
			// Every other state falls here and asks the player to log in.
			message = "Google Play サービスにログインしてください。";
		}

		// ポップアップを生成
		GameObject prefab = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Title/GameCenterErrorPop"), Vector3.zero, Quaternion.identity) as GameObject;
		// Renaming drops the "(Clone)" suffix that Instantiate adds.
		prefab.name = "GameCenterErrorPop";
		// Passing false keeps the prefab's own layout relative to the canvas instead of its world
		// position.
		prefab.transform.SetParent (GameObject.Find("UICanvas").transform, false);
		// The popup's child named "Text" carries the message chosen above.
		prefab.transform.FindChild ("Text").GetComponent<UnityEngine.UI.Text> ().text = message;

		// Each failing call instantiates another popup.
		return false;
	}

	/// <summary>
	/// 実績一覧オープン
	/// </summary>
	public void ShowAchievements()
	{
		// The achievements UI is requested only while connected. Otherwise CheckSignIn has already
		// shown the popup.
		if (!CheckSignIn ()) 
		{
			return;
		}

		GooglePlayManager.Instance.ShowAchievementsUI();
	}

	/// <summary>
	/// 実績アンロック
	/// </summary>
	/// <param name="no">No.</param>
	public void UnLockAchievement(string no)
	{
		// GA送信
		GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendGameCenterAchievement(no);

		// Analytics is sent before this check, so unknown numbers are still counted there.
		if (!this.achievementDic.ContainsKey(no))
		{
			return;
		}

		UnityEngine.Debug.Log ("UnLOCK:" + no + " " + this.achievementDic[no]);

		// The dictionary value, not the number, is the identifier passed to Google Play.
		GooglePlayManager.Instance.UnlockAchievementById(this.achievementDic[no]);
	}

	/// <summary>
	/// GooglePlayConnect ActionConnectionResultReceived
	/// </summary>
	/// <param name="result">Result.</param>
	void ActionConnectionResultReceived (GooglePlayConnectionResult result) 
	{
		// The handler only logs the result and does not reconnect after a failure.
		if(result.IsSuccess) 
		{
			UnityEngine.Debug.Log("Connected!");
		} 
		else 
		{
			UnityEngine.Debug.Log("Cnnection failed with code: " + result.code.ToString());
		}
	}
}
