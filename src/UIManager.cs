/*
 * Drives the header UI. It opens the item, archive, config, hint and save popups, and keeps the
 * magatama count and ad button in sync through UniRx subscriptions. OpenPopup tracks at most one
 * popup. Each On* handler checks CanPushUIFlg and then CheckCreateHeaderPopup, which blocks touch,
 * plays a sound, and either reports that the same popup is already open (the caller then closes
 * it, so the button toggles) or destroys a different popup. A new popup is loaded from Resources,
 * named after its button constant and placed at Header's sibling index. ClosePopup destroys the
 * popup and turns touch back on after 0.1 seconds.
 */
using UnityEngine;
using UnityEngine.UI;//UIを使うのに必要！
using UnityEngine.Advertisements;
using System;
using UniRx;

public class UIManager : MonoBehaviour {

	[SerializeField]
	private GameObject		SetItemIcon;// ホームボタンの使用アイテムオブジェクト

	[SerializeField]
	private GameObject		MagatamaCountObj;// 所持数勾玉オブジェクト

	[SerializeField]
	private GameObject		HeaderObj;// ヘッダＵＩオブジェクト

	[SerializeField]
	private GameObject		SaveBtn;// 保存ボタン

	[SerializeField]
	private GameObject		Ads;// 勾玉獲得広告ボタン

	/// <summary>
	/// These names become the popup objects' names, and CheckCreateHeaderPopup compares against
	/// them to detect that the same popup is already open.
	/// </summary>
	private string BtnItem		= "ItemPop";		// 使用アイテムポップアップ
	private string BtnArchive	= "ArchivePop";		// アーカイブポップアップ
	private string BtnConfig	= "ConfigPop";		// コンフィグポップアップ
	private string BtnHint		= "HintPop";		// ヒントポップアップ
	private string BtnSave		= "SavePop";		// セーブポップアップ

	private GameObject OpenPopup;					// 開いているポップアップ
	private string	usedItem = string.Empty;		// 使用アイテム
	/// <summary>
	/// Header's sibling index, read once in Start. Inserting a popup at this index moves Header one
	/// place later, so Header draws above the popup.
	/// </summary>
	private int displayIndex;						// 子の中のＵＩポップアップが表示されるインデックス番号
	private bool isTouch = true;					// タッチ可能フラグ

	//***********************
	//
	// スタート
	//
	//***********************
	void Start() {

		displayIndex = this.transform.FindChild("Header").GetSiblingIndex();

		//---------------------------
		// 保存ポップアップボタン設定
		SetSaveBtn();

		//---------------------------
		// 所持数勾玉更新処理
		GameData.Instance
			.ObserveEveryValueChanged(x => x.GetAllMagatama())
			.Subscribe(_ => {
				// Runs once when subscribed and again whenever the polled GetAllMagatama value
				// changes. It rereads the value instead of using the emitted one.
				MagatamaCountObj.GetComponent<Text>().text = GameData.Instance.GetAllMagatama().ToString();
			})
			.AddTo(this); // GameObjectが削除された際に、Subscribeも一緒に破棄される

		//---------------------------
		// ゲームデータの広告表示フラグを監視して広告ボタンを切り替える(初期で行う)
		GameData.Instance
			.ObserveEveryValueChanged(x => x.IsDisplayAds)
			.Subscribe(_ => {
				// Like the magatama subscription, this also runs at subscription, so the ad button
				// starts in the right state.
				if (GameData.Instance.IsDisplayAds) {
					Ads.SetActive(true);
				} else {
					Ads.SetActive(false);
				}
			})
			.AddTo(this); // GameObjectが削除された際に、Subscribeも一緒に破棄される
	}

	//post process load時のヘッダ表示
	public void  DisplayHeader(){
		HeaderObj.SetActive(true);
	}

	//***********************
	//
	// ポップアップボタンイベント
	//
	//***********************
	private bool CheckCreateHeaderPopup(string btnName){

		// Touch is blocked even when this returns false. The caller's ClosePopup then turns it
		// back on after the delay.
		GameData.Instance.CanTouchFlg = false;
		SoundManager.Instance.PlaySE(define.SoundOpenMenu, 1f);

		//---------------------------
		//同じポップアップが開いている場合
		if(BtnItem == btnName){
			// Returning false means this popup is already open, and every caller then calls
			// ClosePopup, so a second press on the same button closes it.
			if(null != OpenPopup && OpenPopup.name.Equals(BtnItem)){
				return false;
			}
		}else if(BtnArchive == btnName){
			if(null != OpenPopup && OpenPopup.name.Equals(BtnArchive)){
				return false;
			}
		}else if(BtnHint == btnName){
			if(null != OpenPopup && OpenPopup.name.Equals(BtnHint)){
				return false;
			}
		}else if(BtnConfig == btnName){
			if(null != OpenPopup && OpenPopup.name.Equals(BtnConfig)){
				return false;
			}
		}else if(BtnSave == btnName){
			if(null != OpenPopup && OpenPopup.name.Equals(BtnSave)){
				return false;
			}
		}
		//---------------------------
		//同じボタンじゃない
		if (null != OpenPopup) {
			// A different popup is destroyed before the caller creates the new one, so only one
			// header popup exists at a time.
			UnityEngine.Object.Destroy(OpenPopup);
		}
		OpenPopup = null;
		return true;
			
	}	

	//***********************
	//
	// アイテムポップアップ
	//
	//***********************
	public void OnMenuItem(){
		// When CanPushUIFlg is false, nothing happens: no sound plays and touch stays as it is.
		if(false == GameData.Instance.CanPushUIFlg){
			return;
		}

		if (false == CheckCreateHeaderPopup (BtnItem)) {
			// IsUsedItemEvent returns false and both branches call ClosePopup, so a second press
			// simply closes the item popup.
			if(false == IsUsedItemEvent()){
				ClosePopup();				
			}else{
				ClosePopup();	
			}
			return;
		}
		// Records which item was held when the item popup opened.
		usedItem = GameData.Instance.SetItem;

		GameObject popupObj = Instantiate(Resources.Load<GameObject>("Prefabs/UI/ItemPop"), Vector3.zero, Quaternion.identity) as GameObject;
		popupObj.transform.SetParent(this.transform,false);
		// The name must equal BtnItem, because CheckCreateHeaderPopup uses it to recognise a
		// repeat press.
		popupObj.name = BtnItem;
		popupObj.transform.SetSiblingIndex (displayIndex);
		OpenPopup = popupObj;
	}

	//***********************
	//
	// アーカイブポップアップ
	//
	//***********************
	public void OnArchive(){
		if(false == GameData.Instance.CanPushUIFlg){
			return;
		}

		if(false == CheckCreateHeaderPopup(BtnArchive)){
			ClosePopup();		
			return;
		}

		GameObject popupObj = Instantiate(Resources.Load<GameObject>("Prefabs/UI/ArchivePop"), Vector3.zero, Quaternion.identity) as GameObject;
		popupObj.transform.SetParent(this.transform,false);
		popupObj.name = BtnArchive;
		popupObj.transform.SetSiblingIndex (displayIndex);
		OpenPopup = popupObj;
	}

	//***********************
	//
	// コンフィグポップアップ
	//
	//***********************
	public void OnConfig(){
		if(false == GameData.Instance.CanPushUIFlg){
			return;
		}

		if(false == CheckCreateHeaderPopup(BtnConfig)){
			ClosePopup();			
			return;
		}

		GameObject popupObj = Instantiate(Resources.Load<GameObject>("Prefabs/UI/ConfigPop"), Vector3.zero, Quaternion.identity) as GameObject;
		popupObj.transform.SetParent(this.transform,false);
		popupObj.name = BtnConfig;
		popupObj.transform.SetSiblingIndex (displayIndex);
		OpenPopup = popupObj;
	}

	//***********************
	//
	// ヒントポップアップ
	//
	//***********************
	public void OnHint(){
		if(false == GameData.Instance.CanPushUIFlg){
			return;
		}

		if(false == CheckCreateHeaderPopup(BtnHint)){
			ClosePopup();			
			return;
		}

		GameObject popupObj = Instantiate(Resources.Load<GameObject>("Prefabs/UI/HintPop"), Vector3.zero, Quaternion.identity) as GameObject;
		popupObj.transform.SetParent(this.transform,false);
		popupObj.name = BtnHint;
		popupObj.transform.SetSiblingIndex (displayIndex);
		OpenPopup = popupObj;
	}

	//***********************
	//
	// マニュアルからショップ呼び出し
	//
	//***********************
	public void  DisplayShop(){

		// Opens the hint popup directly, without the CanPushUIFlg check or CheckCreateHeaderPopup,
		// and then calls HintScript.OnShop on it.
		GameObject popupObj = Instantiate(Resources.Load<GameObject>("Prefabs/UI/HintPop"), Vector3.zero, Quaternion.identity) as GameObject;
		popupObj.transform.SetParent(this.transform,false);
		popupObj.name = BtnHint;
		popupObj.transform.SetSiblingIndex (displayIndex);
		OpenPopup = popupObj;
		popupObj.GetComponent<HintScript>().OnShop ();
	}

	//***********************
	//
	// 保存ポップアップ
	//
	//***********************
	public void OnSave(){
		if(false == GameData.Instance.CanPushUIFlg){
			return;
		}

		if(false == CheckCreateHeaderPopup(BtnSave)){
			ClosePopup();		
			return;
		}

		GameObject popupObj = Instantiate(Resources.Load<GameObject>("Prefabs/UI/SavePop"), Vector3.zero, Quaternion.identity) as GameObject;
		popupObj.transform.SetParent(this.transform,false);
		popupObj.name = BtnSave;
		popupObj.transform.SetSiblingIndex (displayIndex);
		OpenPopup = popupObj;
	}

	//***********************
	//
	// 広告視聴
	//
	//***********************
	public void  OnMovie(){
		// Reports the ad play to analytics with the source "Header", then starts the reward video.
		// Both objects are looked up by name on each call.
		GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendAdsPlay("Header");
		GameObject.Find("UnityAds").GetComponent<UnityAdsScript>().ShowRewardVideo ();
	}

	//************************
	//
	// 使用アイテム画像設定
	//
	//************************	
	public void SetUseItemIcon(){

		// An empty SetItem hides the icon. Otherwise the sprite "icon_" + item is looked up in
		// ItemAtlas1, then in ItemAtlas2 if that fails.
		if(string.Empty == GameData.Instance.SetItem){
			SetItemIcon.SetActive (false);
		}else{
			GameObject obj = SetItemIcon.transform.FindChild ("Image").gameObject;
			if(false == SetAtlasSprite.SetSprite(obj, "UI/ItemAtlas1", "icon_" + GameData.Instance.SetItem, false)){
				SetAtlasSprite.SetSprite(obj, "UI/ItemAtlas2", "icon_" + GameData.Instance.SetItem, false);
			}
			SetItemIcon.SetActive (true);
		}
	}

	//************************
	//
	// 使用アイテム画像無し表示
	//
	//************************	
	public void UnDisplayItemIcon(){
		SetItemIcon.SetActive (false);
	}

	//************************
	//
	// 使用アイテムイベントチェック
	//
	//************************	
	public bool IsUsedItemEvent(){
		return false;
	}

	//************************
	//
	// ポップアップ削除
	//
	//************************	
	public void ClosePopup(bool isTouch=true){
		if(null != OpenPopup){
			UnityEngine.Object.Destroy(OpenPopup);
		}
		OpenPopup = null;
		// The isTouch parameter hides the field of the same name. Passing false closes the popup
		// with no sound and leaves CanTouchFlg unchanged.
		if (isTouch) {
			SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1f);
			// CanTouchFlg becomes true only after 0.1 seconds rather than at once.
			Observable.Timer (TimeSpan.FromSeconds (0.1F))
				.Subscribe (_ => {
				GameData.Instance.CanTouchFlg = true;				// タッチ可能にする
			});			
		}
	}

	//************************
	//
	// 保存ボタン表示設定
	//
	//************************	
	public void SetSaveBtn(){
		// This can only show the save button; it is never hidden here, so it stays visible once
		// ads have been purchased.
		if (GameData.Instance.IsPurchaseAds) {
			SaveBtn.SetActive (true);
		}
	}
		
}
