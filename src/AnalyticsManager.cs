/*
 * Sends Google Analytics events and screen views through a GoogleAnalyticsV4 component that Start
 * fetches from the same GameObject. Each public method returns silently when that component is
 * missing or Start has not yet run. Otherwise it logs one hit. Events use a fixed category and
 * action, a varying label and a value of 1. SendScene logs a screen view instead. Other components
 * call these methods. For example, AchievementManager finds "GAv3" and calls
 * SendGameCenterAchievement.
 */
using UnityEngine;

/// <summary>
/// GoogleAnalytics送信用
/// </summary>
public class AnalyticsManager : MonoBehaviour 
{
	/// <summary>
	/// The analytics.
	/// </summary>
	private GoogleAnalyticsV4 analytics;

	/// <summary>
	/// 各種初期設定
	/// </summary>
	private void Start() 
	{
		// Stays null if the GameObject has no GoogleAnalyticsV4, which turns every send into a
		// no-op.
		analytics = GetComponent<GoogleAnalyticsV4> ();
	}

	/// <summary>
	/// 広告配信送信
	/// </summary>
	/// <param name="kind">name</param>
	public void SendAdsPlay(string kind)
	{
		if (null == analytics) 
		{
			return;
		}

		string splitCate = string.Empty;

		// Only "Hint" and "Header" get a label. Any other kind is still logged, with an empty
		// label.
		if (kind.Equals ("Hint")) 
		{
			splitCate = "Hint Ads";
		}
		else if(kind.Equals ("Header")) 
		{
			splitCate = "Header Ads";
		}

		// 動画広告配信
		analytics.LogEvent(new EventHitBuilder()
			.SetEventCategory("MovieAds")
			.SetEventAction("PlayAds")
			.SetEventLabel(splitCate)
			.SetEventValue(1));
	}

	/// <summary>
	/// ヒント送信
	/// </summary>
	public void SendMagatamaEvent(string select_no)
	{
		if (null == analytics) 
		{
			return;
		}

		// ヒント解放
		analytics.LogEvent(new EventHitBuilder()
			.SetEventCategory("Hint")
			.SetEventAction("Release")
			.SetEventLabel("No:" + select_no)
			.SetEventValue(1));
	}

	/// <summary>
	/// イベントフラグ達成率送信
	/// </summary>
	public void SendEventFlg(int no)
	{
		if (null == analytics) 
		{
			return;
		}

		string eventFlg = string.Empty;

		// 設定したイベントフラグ情報を送信する
		if (no == 0) {
			// Numbers 0 to 22 map to fixed labels, for example 5 gives "5_EVENT_TRANSFER_PAPER".
			eventFlg = "0_EVENT_CLEAR_TUTORIAL";
		} else if (no == 1) {
			eventFlg = "1_EVENT_GET_DUSTER";
		} else if (no == 2) {
			eventFlg = "2_EVENT_DISAPPEAR_WAREHOUSE_PICTURE";
		} else if (no == 3) {
			eventFlg = "3_EVENT_GET_CLOTH";
		} else if (no == 4) {
			eventFlg = "4_EVENT_GET_OIL";
		} else if (no == 5) {
			eventFlg = "5_EVENT_TRANSFER_PAPER";
		} else if (no == 6) {
			eventFlg = "6_EVENT_INVISIBLE_INK";
		} else if (no == 7) {
			eventFlg = "7_GET_WAREHOUS_PICTURE_IN_DOGROOM";
		} else if (no == 8) {
			eventFlg = "8_EVENT_TAKE_PAINT";
		} else if (no == 9) {
			eventFlg = "9_EVENT_SET_PUZZLE_PAPER";
		} else if (no == 10) {
			eventFlg = "10_EVENT_GET_WAREHOUSE_PICTURE_IN_PORTRAIT";
		} else if (no == 11) {
			eventFlg = "11_EVENT_EAT_SWEETS";
		} else if (no == 12) {
			eventFlg = "12_EVENT_DRINK";
		} else if (no == 13) {
			eventFlg = "13_EVENT_NOTHING";
		} else if (no == 14) {
			eventFlg = "14_EVENT_GET_WAREHOUSE_PICTURE_IN_CRUCIFIXION";
		} else if (no == 15) {
			eventFlg = "15_ESCAPE_PLAYROOM";
		} else if (no == 16) {
			eventFlg = "16_EVENT_OPEN_GLASS_CASE";
		} else if (no == 17) {
			eventFlg = "17_EVENT_DRAW_PICTURE";
		} else if (no == 18) {
			eventFlg = "18_EVENT_SET_BIG_FRAME";
		} else if (no == 19) {
			eventFlg = "19_EVENT_ED1";
		} else if (no == 20) {
			eventFlg = "20_EVENT_ED2";
		} else if (no == 21) {
			eventFlg = "21_EVENT_ED3";
		} else if (no == 22) {
			eventFlg = "22_EVENT_ED4";
		}

		// A number outside 0 to 22 leaves the label empty, and the event is still sent.
		analytics.LogEvent(new EventHitBuilder()
			.SetEventCategory("Event")
			.SetEventAction("Clear")
			.SetEventLabel(eventFlg)
			.SetEventValue(1));
	}

	/// <summary>
	/// 実績アンロック送信
	/// </summary>
	public void SendGameCenterAchievement(string no)
	{
		// Mirrors the number given to AchievementManager.UnLockAchievement, before its dictionary
		// check.
		if (null == analytics) 
		{
			return;
		}

		// タイトル実績
		analytics.LogEvent(new EventHitBuilder()
			.SetEventCategory("GameCenterAchievement")
			.SetEventAction("Unlocked")
			.SetEventLabel("No:" + no)
			.SetEventValue(1));
	}

	/// <summary>
	/// 達成率送信
	/// </summary>
	/// <param name="point">Point.</param>
	public void SendAchievementRate(string point)
	{
		// The label is the point with "%" appended, so "75" becomes "75%".
		if (null == analytics) 
		{
			return;
		}

		// タイトル実績
		analytics.LogEvent(new EventHitBuilder()
			.SetEventCategory("AchievementRate")
			.SetEventAction("Rate")
			.SetEventLabel(point + "%")
			.SetEventValue(1));
	}

	/// <summary>
	/// 実績送信
	/// </summary>
	/// <param name="no">No.</param>
	public void SendAchievement(string no)
	{
		if (null == analytics) 
		{
			return;
		}

		// タイトル実績
		analytics.LogEvent(new EventHitBuilder()
			.SetEventCategory("Achievement")
			.SetEventAction("Clear")
			.SetEventLabel("No:" + no)
			.SetEventValue(1));
	}

	/// <summary>
	/// クリア割合送信
	/// </summary>
	public void SendGameClear()
	{
		// The label is the current GameData clear count as text, so a count of 3 logs "3".
		if (null == analytics) 
		{
			return;
		}

		// タイトル実績
		analytics.LogEvent(new EventHitBuilder()
			.SetEventCategory("GameClear")
			.SetEventAction("ClearCount")
			.SetEventLabel(GameData.Instance.ClearCount.ToString())
			.SetEventValue(1));
	}

	/// <summary>
	/// シェア送信
	/// </summary>
	public void SendShare(string sns)
	{
		if (null == analytics) 
		{
			return;
		}

		// タイトル実績
		analytics.LogEvent(new EventHitBuilder()
			.SetEventCategory("SNS")
			.SetEventAction("Share")
			.SetEventLabel(sns)
			.SetEventValue(1));
	}

	/// <summary>
	/// 画面遷移送信
	/// </summary>
	/// <param name="scene">Scene.</param>
	public void SendScene(string scene)
	{
		// Only this method logs a screen view instead of an event, named by the scene string.
		if (null == analytics) 
		{
			return;
		}

		// 画面遷移情報を送信
		analytics.LogScreen (new AppViewHitBuilder ().SetScreenName (scene));
	}

	/// <summary>
	/// レビュー送信
	/// </summary>
	/// <param name="review">Review.</param>
	public void SendReview(string review)
	{
		if (null == analytics) 
		{
			return;
		}

		// The review text is used unchanged as the event label.
		analytics.LogEvent(new EventHitBuilder()
			.SetEventCategory("Review")
			.SetEventAction("Valuation")
			.SetEventLabel(review)
			.SetEventValue(1));
	}
}
