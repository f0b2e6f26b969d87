/*
 * Drives the item list popup, which has two modes sharing one selection field. In use mode,
 * tapping an icon shows its details, and the action button stores that item as
 * GameData.Instance.SetItem. Match mode is entered through OnMatch: the item picked first is held
 * in matchItem, and a second pick is tested as its partner. A successful match grants the result
 * item, rebuilds the icon grid and returns to use mode with the result selected. Icons are laid
 * out ten to a page, with any beyond the tenth on a second page.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ItemScript : MonoBehaviour {
	
	[SerializeField]
	private GameObject ItemListWindowObj;

	[SerializeField]
	private GameObject ItemDetailObj;

	[SerializeField]
	private GameObject ItemActionBtn;

	[SerializeField]
	private GameObject UseBtn;

	[SerializeField]
	private GameObject MatchBackBtn;

	[SerializeField]
	private GameObject MatchDetailObj;

	[SerializeField]
	private GameObject AdsObj;

	[SerializeField]
	private GameObject PageFeedObj;
	
	[SerializeField]
	private GameObject PagePrevObj;
	
	[SerializeField]
	private GameObject PageNextObj;

	/// <summary>
	/// Key of the highlighted icon, empty when none. Icons are named after their item key, so this
	/// also serves as the child name passed to FindChild.
	/// </summary>
	string selectItem = string.Empty;
	/// <summary>
	/// Item chosen before entering match mode; it is empty again once use mode is restored.
	/// </summary>
	string matchItem = string.Empty;
	
	/// <summary>
	/// True in use mode, false while picking a partner for matchItem; SelectItem, OnItemActionBtn
	/// and OnMatch all branch on it.
	/// </summary>
	bool isUseMode = true;

	// Use this for initialization
	void Start () {
		CreateItemIcon();
		// Pre-selects the currently equipped item, but only if its icon is among those just built
		// for the first page.
		if (string.Empty != GameData.Instance.SetItem && null != ItemListWindowObj.transform.FindChild(GameData.Instance.SetItem)) {
			ItemListWindowObj.transform.FindChild(GameData.Instance.SetItem).GetComponent<ItemIconScript>().OnItemIcon();
		}
		
		if (GameData.Instance.IsPurchaseAds) {
			AdsObj.SetActive(false);
		} else {
			AdsObj.SetActive(true);
		}
		
	}

	/// <summary>
	/// Builds icons for owned items (entries whose value is true) in dictionary order. Page 0 takes
	/// the first ten, and page 1 skips ten and lays out the rest. ct counts owned items seen so
	/// far, while the first loop counts them all into allCt for the paging control.
	/// </summary>
	void CreateItemIcon(int page = 0) {
		int ct = 0;
		Dictionary<string, bool> hasItemDic = GameData.Instance.GetHasItemDic();

		int allCt = 0;
		foreach (string itemKey in hasItemDic.Keys) {
			if (hasItemDic[itemKey]) {
				allCt++;
			}
		}

		foreach (string itemKey in hasItemDic.Keys) {
			if (hasItemDic[itemKey]) {

				// On page 0, reaching the eleventh owned item ends the build and shows the
				// next-page arrow.
				if (page == 0 && 9 < ct) {
					PageFeedObj.SetActive(true);
					PagePrevObj.SetActive(false);
					PageNextObj.SetActive(true);
					break;
				} else if (page == 1 && ct < 10) {
					ct++;
					continue;
				}

				GameObject icon = Instantiate(Resources.Load<GameObject>("Prefabs/UI/ItemIcon"), Vector3.zero, Quaternion.identity) as GameObject;
				icon.transform.SetParent (ItemListWindowObj.transform, false);	

				// Icon sprites are named "icon_" plus the key and may sit in either atlas, so the
				// second atlas is tried when the first lookup fails.
				if (!SetAtlasSprite.SetSprite (icon, "UI/ItemAtlas1", "icon_" + itemKey)) {
					SetAtlasSprite.SetSprite (icon, "UI/ItemAtlas2", "icon_" + itemKey);
				}
				
				// Naming the icon after its key lets FindChild locate it by selectItem, by
				// matchItem or by the result of a match.
				icon.name = itemKey;

				// Slot index on this page, five per row, 131 apart across and 130 down per row.
				// For example, ct 7 sits at x = -264 + 131*2 = -2, y = 67 - 1*130 = -63, and ct 12
				// on page 1 becomes slot 2 at x = -2, y = 67.
				int num = ct;
				if (9 < num) {
					num -= 10;
				}
				icon.GetComponent<RectTransform>().SetLocalPosition( -264 + 131*(num % 5), 67 - (num / 5 * 130));

				ct++;
			}
		}

		// The paging control appears only with eleven or more owned items.
		if (allCt < 11) {
			PageFeedObj.SetActive(false);
		} else {
			PageFeedObj.SetActive(true);
		}

		// Rebuilding loses the gray tint, so the selected icon is grayed again if it is on this
		// page.
		if (string.Empty != selectItem && null != ItemListWindowObj.transform.FindChild(selectItem)) {
			ItemListWindowObj.transform.FindChild(selectItem).GetComponent<Image>().color = new Color(0.5f,0.5f,0.5f,1);
		}
	}

	/// <summary>
	/// Handles an icon tap. Tapping the selected item again deselects it; otherwise the tap becomes
	/// the selection and fills the detail panel in use mode, or the After slot in match mode.
	/// isBack=true keeps the current tint and skips the toggle check, so the same item is shown
	/// rather than cleared.
	/// </summary>
	public void SelectItem(string itemName, bool isBack = false) {

		// Un-grays the previous icon; the new icon is grayed outside this method, as
		// OnItemActionBtn and OnMatch do before calling it.
		if (string.Empty != selectItem && !isBack) {
			if (null != ItemListWindowObj.transform.FindChild(selectItem)) {
				ItemListWindowObj.transform.FindChild(selectItem).GetComponent<Image>().color = new Color(1,1,1,1);
			}
		}
		
		if (itemName.Equals(selectItem) && !isBack) {
			if (isUseMode) {
				selectItem = string.Empty;
				
				// Deselecting in use mode also unequips the item.
				GameData.Instance.SetItem = string.Empty;
				ItemDetailObj.SetActive(false);
				ItemActionBtn.SetActive(false);
			} else {
				selectItem = string.Empty;
				
				// In match mode, deselecting blanks the After slot and the message text, and
				// disables Match until another partner is picked.
				MatchDetailObj.transform.FindChild("After/Image").GetComponent<Image>().enabled = false;
				MatchDetailObj.transform.FindChild("After/Text").GetComponent<Text>().enabled = false;
				MatchDetailObj.transform.FindChild("Text").GetComponent<Text>().enabled = false;
				
				ItemActionBtn.transform.FindChild("Match").GetComponent<Button>().interactable = false;
			}
		} else {

			selectItem = itemName;
			
			if (isUseMode) {
				ItemDetailObj.SetActive(true);
				ItemActionBtn.SetActive(true);
				
				ItemDetailObj.transform.FindChild("Contents").GetComponent<Text>().text = GameData.Instance.GetItemDetailContents(itemName);
				ItemDetailObj.transform.FindChild("Name").GetComponent<Text>().text = GameData.Instance.GetItemDetailName(itemName);

				GameObject obj = ItemDetailObj.transform.FindChild("Image").gameObject;
				if (!SetAtlasSprite.SetSprite (obj, "UI/ItemAtlas1", itemName, true)) {
					SetAtlasSprite.SetSprite (obj, "UI/ItemAtlas2", itemName, true);
				}
				
			} else {
				// The item being matched cannot be its own partner, so picking it is treated as
				// deselection.
				if (matchItem.Equals(selectItem)) {
					selectItem = string.Empty;
					MatchDetailObj.transform.FindChild("After/Image").GetComponent<Image>().enabled = false;
					MatchDetailObj.transform.FindChild("After/Text").GetComponent<Text>().enabled = false;
					MatchDetailObj.transform.FindChild("Text").GetComponent<Text>().enabled = false;
					ItemActionBtn.transform.FindChild("Match").GetComponent<Button>().interactable = false;
					
					return;
				}
				
				ItemActionBtn.transform.FindChild("Match").GetComponent<Button>().interactable = true;

				GameObject obj = MatchDetailObj.transform.FindChild("After/Image").GetComponent<Image>().gameObject;
				if (!SetAtlasSprite.SetSprite (obj, "UI/ItemAtlas1", selectItem, true)) {
					SetAtlasSprite.SetSprite (obj, "UI/ItemAtlas2", selectItem, true);
				}
				MatchDetailObj.transform.FindChild("After/Image").GetComponent<Image>().enabled = true;
				MatchDetailObj.transform.FindChild("After/Text").GetComponent<Text>().text = GameData.Instance.GetItemDetailName(selectItem);
				MatchDetailObj.transform.FindChild("After/Text").GetComponent<Text>().enabled = true;
			}
		}
	}

	/// <summary>
	/// In use mode this equips the selection and closes the popup. In match mode it backs out: the
	/// selection is restored to matchItem and its details are redisplayed through SelectItem with
	/// isBack, so the toggle check does not clear it.
	/// </summary>
	public void OnItemActionBtn() {
		if (isUseMode) {

			GameData.Instance.SetItem = selectItem;

			OnClose();
		} else {
			SoundManager.Instance.PlaySE(define.SoundMenuCommon,1.0f);

			MatchDetailObj.SetActive(false);
			UseBtn.SetActive(true);
			MatchBackBtn.SetActive(false);
			ItemActionBtn.transform.FindChild("Match").GetComponent<Button>().interactable = true;
			
			if (string.Empty != selectItem && null != ItemListWindowObj.transform.FindChild(selectItem)) {
				ItemListWindowObj.transform.FindChild(selectItem).GetComponent<Image>().color = new Color(1,1,1,1);
			}

			// isUseMode must be true before SelectItem runs, so that SelectItem fills the use-mode
			// detail panel.
			isUseMode = true;
			selectItem = matchItem;
			
			if (string.Empty != selectItem && null != ItemListWindowObj.transform.FindChild(selectItem)) {
				ItemListWindowObj.transform.FindChild(selectItem).GetComponent<Image>().color = new Color(0.5f,0.5f,0.5f,1);
			}
			matchItem = string.Empty;
			SelectItem (selectItem, true);
		}
	}

	/// <summary>
	/// The first press switches to match mode with the current selection as matchItem; the next
	/// press tests selectItem against matchItem's partners.
	/// </summary>
	public void OnMatch() {
		if (isUseMode) {
			MoveMatchDisplay();
		} else {
			// Partners of matchItem come as one comma-separated string of item keys, e.g. "a,b"
			// gives [a, b]; selectItem must equal one of them exactly.
			string keyStr = GameData.Instance.GetMatchItemKey(matchItem);
			string[] keyArray = keyStr.Split (',');
			
			List<string> keyList = new List<string>();
			keyList.AddRange(keyArray);
			
			if (0 != keyList.Count) {
				if (keyList.Contains(selectItem)) {

					SoundManager.Instance.PlaySE(define.SoundOpenMenu,1.0f);

					// The result is looked up by selectItem alone and granted before the inputs
					// are removed; each input is removed only if GameData marks it for deletion.
					string matchedItem = GameData.Instance.GetMatchedItemKey(selectItem);
					Debug.Log("matchedItem:"+matchedItem);
					GameData.Instance.SetItemFlg(matchedItem);
					
					if (GameData.Instance.IsDeleteMatchedItem(selectItem)) {
						GameData.Instance.DeleteItemFlg(selectItem);
					}
					
					if (GameData.Instance.IsDeleteMatchedItem(matchItem)) {
						GameData.Instance.DeleteItemFlg(matchItem);
					}
					
					// If either input was the equipped item, the equipped item is cleared and the
					// HUD item icon refreshed.
					if (GameData.Instance.SetItem.Equals(selectItem) || GameData.Instance.SetItem.Equals(matchItem)) {
						GameData.Instance.SetItem = string.Empty;
						
						GameObject.Find("UICanvas").GetComponent<UIManager>().SetUseItemIcon();
					}
					
					// A result may carry an event id; null or empty means no event.
					string eventId = GameData.Instance.GetMatchItemEvent(matchedItem);
					
					if (null != eventId && string.Empty != eventId) {
						if (GameObject.Find("Manager").GetComponent<EventManager>().SetEvent(eventId)) {
							GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
						}
					}

					// Icons are rebuilt from page 0, so the grid reflects the changed holdings.
					ItemListWindowObj.BroadcastMessage("DestroyIcon", SendMessageOptions.DontRequireReceiver);
					CreateItemIcon();
					
					MatchDetailObj.SetActive(false);
					
					// Switches back to use mode before SelectItem, so the result's details show in
					// the use-mode panel.
					isUseMode = true;
					if (null != ItemListWindowObj.transform.FindChild(matchedItem)) {
						ItemListWindowObj.transform.FindChild(matchedItem).GetComponent<Image>().color = new Color(0.5f,0.5f,0.5f,1);
					}
					SelectItem(matchedItem);
					UseBtn.SetActive(true);
					MatchBackBtn.SetActive(false);
				} else {
					// Not a partner: shows the MatchDetailObj message and stays in match mode.
					MatchDetailObj.transform.FindChild("Text").GetComponent<Text>().enabled = true;
				}
			} else {
				MatchDetailObj.transform.FindChild("Text").GetComponent<Text>().enabled = true;
			}
		}
	}
			
	/// <summary>
	/// Enters match mode. It moves the selection into matchItem, shows it in the Before slot,
	/// clears the After slot and the message, and keeps Match disabled until SelectItem picks a
	/// partner.
	/// </summary>
	void MoveMatchDisplay() {
		SoundManager.Instance.PlaySE(define.SoundMenuCommon,1.0f);
		
		isUseMode = false;
		matchItem = selectItem;
		selectItem = string.Empty;
		ItemActionBtn.transform.FindChild("Match").GetComponent<Button>().interactable = false;
		
		ItemDetailObj.SetActive(false);
		MatchDetailObj.SetActive(true);

		GameObject obj = MatchDetailObj.transform.FindChild("Before/Image").GetComponent<Image>().gameObject;
		if (!SetAtlasSprite.SetSprite (obj, "UI/ItemAtlas1", matchItem, true)) {
			SetAtlasSprite.SetSprite (obj, "UI/ItemAtlas2", matchItem, true);
		}
		MatchDetailObj.transform.FindChild("Before/Text").GetComponent<Text>().text = GameData.Instance.GetItemDetailName(matchItem);

		MatchDetailObj.transform.FindChild("After/Image").GetComponent<Image>().enabled = false;
		MatchDetailObj.transform.FindChild("After/Text").GetComponent<Text>().enabled = false;
		MatchDetailObj.transform.FindChild("Text").GetComponent<Text>().enabled = false;
		
		UseBtn.SetActive(false);
		MatchBackBtn.SetActive(true);
	}

	/// <summary>
	/// Clears every icon, then rebuilds the requested page and swaps which arrow is shown.
	/// </summary>
	public void OnPageFeed(bool isNext) {

		foreach(Transform n in ItemListWindowObj.transform)
		{
			Destroy(n.gameObject);
		}
		if (isNext) {
			CreateItemIcon(1);
			PageNextObj.SetActive(false);
			PagePrevObj.SetActive(true);
		} else {
			CreateItemIcon();
			PageNextObj.SetActive(true);
			PagePrevObj.SetActive(false);
		}

	}

	/// <summary>
	/// Refreshes the HUD item icon for the possibly changed equipped item, then closes the popup,
	/// passing false when UIManager reports an item-use event.
	/// </summary>
	public void OnClose() {
		GameObject.Find("UICanvas").GetComponent<UIManager>().SetUseItemIcon();
		if (!GameObject.Find("UICanvas").GetComponent<UIManager>().IsUsedItemEvent()) {
			GameObject.Find("UICanvas").GetComponent<UIManager>().ClosePopup();
		} else {
			GameObject.Find("UICanvas").GetComponent<UIManager>().ClosePopup(false);
		}
	}
}
