/*
 * Popup for the ad-removal product. Yes and Restore check the Android inventory and, if the
 * product is owned, update HintScript and hide both panels. Otherwise Yes starts the purchase and
 * Restore shows NoPurchasePop.
 */
using UnityEngine;

public class NotAdPurchaseScript : MonoBehaviour {
	
	[SerializeField]
	private GameObject MainPop;

	[SerializeField]
	private GameObject NoPurchasePop;
	
	public void OnYes() {
		
		// Destroy takes effect at the end of the frame, so the rest of this method still runs.
		Destroy(gameObject);
		if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased("playroom_not_ad")) {
			GameObject.Find("UICanvas/HintPop").GetComponent<HintScript>().SetClientStatusNotAd();

			MainPop.SetActive(false);
			NoPurchasePop.SetActive(false);
		} else {
			MainPop.SetActive(false);
			NoPurchasePop.SetActive(false);

			GameObject.Find("UICanvas/HintPop").GetComponent<HintScript>().StartPurchase("playroom_not_ad");
		}
	}
	
	public void OnNo() {
		
		Destroy(gameObject);		
	}

	public void Close() {
		GameObject.Find("UICanvas/HintPop").GetComponent<HintScript>().OnClose();

		Destroy(gameObject);		
	}

	public void OnRestore() {
		if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased("playroom_not_ad")) {
			GameObject.Find("UICanvas/HintPop").GetComponent<HintScript>().SetClientStatusNotAd();

			MainPop.SetActive(false);
			NoPurchasePop.SetActive(false);
		} else {
			NotRestoreData();
		}
	}

	public void NotRestoreData() {
		MainPop.SetActive(false);
		NoPurchasePop.SetActive(true);
	}
}
