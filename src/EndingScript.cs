/*
 * Runs once when the ending screen starts: it unlocks the achievement for the reached ending,
 * shows that ending's title, scores completion as a percentage, reports it to analytics, counts
 * the clear, and then shows either a random hint for an unearned entry or a congratulation.
 * CalculateAchievement fills hintDic, so it has to run before SetAchievement reads it. The
 * percentage is kept in achievementPoint so that OnTitle can pass it to the share screen after the
 * delayed fade.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// エンディング画面を管理するスクリプト
/// </summary>
public class EndingScript : MonoBehaviour {

	/// <summary>
	/// Hints for entries whose flag is not yet set, keyed by the entry key; only
	/// CalculateAchievement fills it.
	/// </summary>
	Dictionary<string, string> hintDic = new Dictionary<string, string>();
	int achievementPoint = 0;

	void Start () {
		UnLockAchievement();
		// 達成率計算
		SetEDKindName();
		achievementPoint = CalculateAchievement();
		GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendAchievementRate(achievementPoint.ToString());
		// 達成率100％なら100％達成の実績を解除
		if (achievementPoint == 100) {
			// Only an exact total of 100 unlocks achievement 19, for example the base 30 plus
			// entries worth 30 and 40.
			GameObject.Find("GameData").GetComponent<AchievementManager>().UnLockAchievement("19");
		}

		// クリア回数インクリメント
		GameData.Instance.ClearCount++;

		GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendGameClear();

		//	エンディング後のアクセス時間解除
		System.DateTime dt = System.DateTime.Now;
		// Uses the device's local time. The range runs from 9:00 up to but not including 17:00, so
		// 16:59 qualifies and 17:00 does not.
		int nHour = dt.Hour;

		if(9 <= nHour && nHour < 17){
            GameObject.Find("GameData").GetComponent<AchievementManager>().UnLockAchievement("20");  
		}

		SetAchievement(achievementPoint);
	}

	/// <summary>
	/// エンディングごとのEDKind名をセットする
	/// </summary>
	private void SetEDKindName(){
		string strKind = string.Empty;
		// An unrecognised scene leaves the label empty and sends no event flag.
		switch (GameData.Instance.SceneString)
		{
			case "SCENE_ED_CUTTER":
			strKind = "ED1 行方不明の少女";
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(19);
			break;

			case "SCENE_ED_ESCAPE":
			strKind = "ED2 消したい記憶";
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(20);
			break;

			case "SCENE_ED_FRAME_MISS":
			strKind = "ED3 叶わなかった願い";
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(21);
			break;

			case "SCENE_ED_FRAME_CLEAR":
			strKind = "ED4 組作品「プレイルーム」";
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(22);
			break;

			default: break;
		}
		transform.FindChild("EDName").GetComponent<Text>().text = strKind;
	}

	/// <summary>
	/// 達成率の計算
	/// </summary>
	/// <returns>The achievement.</returns>
	private int CalculateAchievement(){
		// Every result starts from a base of 30 before earned points are added.
		int nPoint = 30;
		Dictionary<string, AchievementData.Param> achDic = GameData.Instance.GetAchievementDic();
		foreach (string key in achDic.Keys) {
			// An entry whose flag is set reports its key and adds its point value; a point string
			// that int.Parse rejects is swallowed by the empty catch and adds nothing.
			if (GameData.Instance.GetEventFlg(achDic[key].flgName))
			{
				GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendAchievement(key);
					try{
						int nP = int.Parse(achDic[key].point);
						nPoint += nP;
					}catch {}
			}else if (string.Empty != key && string.Empty != achDic[key].flgName)
			{
				// An entry that fails the flag check becomes a hint candidate only if both its key
				// and its flag name are non-empty.
				hintDic.Add(key, achDic[key].hint);
			}
		}
		return nPoint;
	}

	/// <summary>
	/// 達成率の結果に合った文面にする
	/// </summary>
	private void SetAchievement(int point){
		transform.FindChild("Achievement").GetComponent<Text>().text = point.ToString() + "%";
		if (point < 100)
		{
			// The keys are copied to an array so one can be picked by index. Random.Range with int
			// arguments excludes the upper bound, so any index from 0 to Length - 1 can come up.
			string[] keyArray = new string[hintDic.Keys.Count];
			hintDic.Keys.CopyTo(keyArray, 0);
			int nRandom = UnityEngine.Random.Range(0, keyArray.Length);
			transform.FindChild("HintTitle").GetComponent<Text>().text = "達成への道 その" + keyArray[nRandom];
			transform.FindChild("Hint").GetComponent<Text>().text = hintDic[keyArray[nRandom]];
		}else{
			transform.FindChild("HintTitle").GetComponent<Text>().text = string.Empty;
			transform.FindChild("Hint").GetComponent<Text>().text = "プレイルームマスター\nおめでとうございます！";
		}
	}

	/// <summary>
	/// タイトルボタンが押された時の処理
	/// </summary>
	public void OnTitle(){
		SoundManager.Instance.PlaySE(define.SoundOpenMenu, 1f);
		// The fade overlay goes under UICanvas, and the share screen replaces this one only after
		// the two-second timer.
		var prefabItem = Instantiate(Resources.Load<GameObject>("Prefabs/Common/PREFAB_FADE_OUT"), Vector3.zero, Quaternion.identity) as GameObject;
		prefabItem.name = "FADE_OUT";
		prefabItem.transform.SetParent(GameObject.Find("UICanvas").transform, false);

		Observable.Timer(TimeSpan.FromSeconds(2)).Subscribe(_ => 
		{
			var prefabShareItem = Instantiate(Resources.Load<GameObject>("Prefabs/ED/PREFAB_END_SHERE"), Vector3.zero, Quaternion.identity) as GameObject;
			prefabShareItem.name = "PREFAB_END_SHARE";
			prefabShareItem.transform.SetParent(GameObject.Find("UICanvas").transform, false);
			prefabShareItem.GetComponent<SNSScript>().SetPoint(achievementPoint);
			Destroy(gameObject);
		});
	}

	/// <summary>
	/// 診断ボタンが押された時の処理
	/// </summary>
	public void OnDiagnosis(){
		SoundManager.Instance.PlaySE(define.SoundOpenMenu, 1f);
		var prefabItem = Instantiate(Resources.Load<GameObject>("Prefabs/ED/PREFAB_DIAGNOSIS_POP"), Vector3.zero, Quaternion.identity) as GameObject;
		prefabItem.name = "PREFAB_DIAGNOSIS_POP";
		prefabItem.transform.SetParent(GameObject.Find("UICanvas").transform, false);
	}

	/// <summary>
	/// 実績解除
	/// </summary>
	private void UnLockAchievement(){
		// Each known ending scene unlocks its own achievement; other scenes unlock nothing.
		switch (GameData.Instance.SceneString)
		{
			case "SCENE_ED_CUTTER":
			GameObject.Find("GameData").GetComponent<AchievementManager>().UnLockAchievement("13");
			break;

			case "SCENE_ED_ESCAPE":
			GameObject.Find("GameData").GetComponent<AchievementManager>().UnLockAchievement("14");
			break;

			case "SCENE_ED_FRAME_MISS":
			GameObject.Find("GameData").GetComponent<AchievementManager>().UnLockAchievement("15");
			break;

			case "SCENE_ED_FRAME_CLEAR":
			GameObject.Find("GameData").GetComponent<AchievementManager>().UnLockAchievement("16");
			break;

			default: break;
		}
	}
}
