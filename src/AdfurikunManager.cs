/*
 * Shows or hides banner ads and shows interstitial ads through the AdfurikunUtility component on
 * the same GameObject, depending on GameData.Instance.IsPurchaseAds. Start hides banner 0 and,
 * when ads are not purchased, shows it again five seconds later. ShowAdfurikunIntersAd stores the
 * target scene and places a "DUMMY" overlay under UICanvas to block touches. It then hands this
 * GameObject to the utility with the ad request. The close and not-displayed handlers remove the
 * overlay, and for index 1 they load the stored scene through EventManager on "Manager".
 */
using UnityEngine;
using System;

using UniRx;

/// <summary>
/// 広告表示管理
/// </summary>
public class AdfurikunManager : MonoBehaviour
{
	/// <summary>
	/// The scene.
	/// </summary>
	private string scene = string.Empty;

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		// 広告削除未購入であるかを判定
		if (!GameData.Instance.IsPurchaseAds) 
		{
			HideAdfurikunBannerAd(0);
			// The UniRx timer fires once after five seconds and does not check IsPurchaseAds
			// again.
			Observable.Timer (TimeSpan.FromSeconds (5)).Subscribe (_ => 
			{
				// 広告削除購入がされていない場合は、広告を再度呼び出す
				ShowAdfurikunBannerAd(0);
			});
		}
		else
		{
			HideAdfurikunBannerAd(0);
		}
	}

	/// <summary>
	/// Displaies the banner.
	/// </summary>
	public void DisplayBanner()
	{
		// 広告削除未購入であるかを判定
		if (GameData.Instance.IsPurchaseAds) 
		{
			HideAdfurikunBannerAd(0);
		}
		else
		{
			ShowAdfurikunBannerAd(0);
		}
	}

	/// <summary>
	/// 広告バナー
	/// </summary>
	/// <param name="index">Index.</param>
	private void ShowAdfurikunBannerAd(int index)
	{
		AdfurikunUtility adfUtil = GetComponent<AdfurikunUtility>();
		adfUtil.showBannerAd(index);
	}

	/// <summary>
	/// 広告バナーを非表示
	/// </summary>
	/// <param name="index">Index.</param>
	public void HideAdfurikunBannerAd(int index)
	{
		AdfurikunUtility adfUtil = GetComponent<AdfurikunUtility>();
		adfUtil.hideBannerAd(index);
	}

	/// <summary>
	/// 広告フルスクリーン
	/// </summary>
	/// <param name="index">Index.</param>
	public void ShowAdfurikunIntersAd(int index, string scene)
	{
		// ストーリーのエンディングの場合は無視
		if (index == 1 && string.Empty == scene) 
		{
			// Index 1 with an empty scene returns before any overlay, ad or scene load happens.
			return;
		}

		// シーン情報を保持
		this.scene = scene;

		// 広告削除未購入であるかを判定
		if (GameData.Instance.IsPurchaseAds)
		{
			// With ads purchased, no ad is shown, but the close handler still runs, so index 1
			// still moves to the stored scene.
			AdfurikunIntersAdClose (index);
			return;
		}

		// ダミー画面を表示し、タッチ判定を防止する
		GameObject prefab = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Common/DUMMY"), Vector3.zero, Quaternion.identity) as GameObject;
		// This name lets the close handlers find the overlay by the path "UICanvas/DUMMY".
		prefab.name = "DUMMY";
		prefab.transform.SetParent (GameObject.Find("UICanvas").transform, false);

		AdfurikunUtility adfUtil = GetComponent<AdfurikunUtility>();
		// Passing this GameObject gives the utility a target object for the ad request.
		adfUtil.showIntersAd (this.gameObject, index);
	}

	/// <summary>
	/// フルスクリーン広告終了
	/// </summary>
	private void AdfurikunIntersAdClose(int index)
	{
		// Only index 1 carries a scene transition, using the scene stored by
		// ShowAdfurikunIntersAd.
		if (index == 1)
		{
			// ダミー画面を表示し、タッチ判定を防止する画面を削除
			if (null != GameObject.Find ("UICanvas/DUMMY")) 
			{
				GameObject.Destroy (GameObject.Find ("UICanvas/DUMMY"));
			}
			Debug.Log("scene:" + scene);
			// シーン遷移
			GameObject.Find("Manager").GetComponent<EventManager>().LoadScene(scene, string.Empty);
		}
		else
		{
			// ダミー画面を表示し、タッチ判定を防止する画面を削除
			if (null != GameObject.Find ("UICanvas/DUMMY")) 
			{
				// Other indexes only remove the overlay and stay in the current scene.
				GameObject.Destroy (GameObject.Find ("UICanvas/DUMMY"));
			}
		}
	}

	/// <summary>
	/// フルスクリーン広告未表示
	/// </summary>
	/// <param name="index">Index.</param>
	private void AdfurikunIntersAdNotDisplayed(int index)
	{
		// Same handling as a closed ad, so the flow continues even when no ad appears.
		if (index == 1)
		{
			// ダミー画面を表示し、タッチ判定を防止する画面を削除
			if (null != GameObject.Find ("UICanvas/DUMMY")) 
			{
				GameObject.Destroy (GameObject.Find ("UICanvas/DUMMY"));
			}
			// シーン遷移
			GameObject.Find("Manager").GetComponent<EventManager>().LoadScene(scene, string.Empty);
		}
		else
		{
			// ダミー画面を表示し、タッチ判定を防止する画面を削除
			if (null != GameObject.Find ("UICanvas/DUMMY")) 
			{
				GameObject.Destroy (GameObject.Find ("UICanvas/DUMMY"));
			}
		}
	}
}
