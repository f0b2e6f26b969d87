using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using SA.IOSNative.StoreKit;
using SA.Common.Pattern;
using SA.Common.Models;
using UniRx;

public class HintScript : MonoBehaviour
{
	// プロパティ

	// Magatama 5プロダクトID
	private const string Magatama5 = "playroom_magatama_5";
	// Magatama 11プロダクトID
	private const string Magatama11 = "playroom_magatama_11";
	// Magatama 18プロダクトID
	private const string Magatama18 = "playroom_magatama_18";
	// Magatama 28プロダクトID
	private const string Magatama28 = "playroom_magatama_28";
	// Magatama 40プロダクトID
	private const string Magatama40 = "playroom_magatama_40";
	// 広告非表示プロダクトID
	private const string NotAd = "playroom_not_ad";
	
	// ヒントリスト
	[SerializeField]
	private GameObject HintListObj;
	// ヒントコンテンツ
	[SerializeField]
	private GameObject HintContentsObj;
	// ショップ
	[SerializeField]
	private GameObject ShopObj;
	// ポップアップ
	[SerializeField]
	private GameObject MagatamaPop;
	// ポップアップテキスト
	[SerializeField]
	private GameObject MagatamaPopText;
	// 選択ボタン
	[SerializeField]
	private GameObject MagatamaPopSelectBtn;
	// ポップアップ魔玉ショップボタン
	[SerializeField]
	private GameObject MagatamaPopShopBtn;
	// 広告ボタン
	[SerializeField]
	private GameObject Ads;

	private string selectNo;

	private bool isPurchase = false;
	
	//==============================================================
	// MonoBehaviour
	//==============================================================	

	/// <summary>
	/// コンポーネントを初期化
	/// </summary>
	void Start()
	{
		DisplayHint();

		// Billing準備
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;

		string key = AndroidNativeSettings.Instance.base64EncodedPublicKey;
		AndroidInAppPurchaseManager.Instance.LoadStore (key);

		if( GameData.Instance.IsDisplayAds ){
			Ads.GetComponent<Button>().interactable = true;
		}else{
			Ads.GetComponent<Button>().interactable = false;
		}
	}
	//==============================================================
	// public
	//==============================================================

	/// <summary>
	///  機種情報メールを立ち上げる
	/// </summary>
	public void OnMail()
	{
		string UA = "Other";
		#if UNITY_ANDROID && !UNITY_EDITOR
		UA = "Android";
		#endif
		
		#if UNITY_IPHONE && !UNITY_EDITOR
		UA = "iOS";
		#endif
		
		string body = "\n\n\n\n\n\n\n\n\n\n\n\n"+
			"※下記はユーザー様の情報を確認する為に利用しております。\n" +"絶対に変更しないで下さい。\n" + 
				"----\nID:"+PlayerPrefs.GetString("user_id")+"\nUA:"+UA+"\n----";
		
		String url = string.Format (
		             "mailto:{0}?subject={1}&body={2}",
		             WWW.EscapeURL ("support@contact.example"),
		             WWW.EscapeURL ("プレイルームお問い合わせ"),
			WWW.EscapeURL (body));
		// メールアプリが起動する。
		Application.OpenURL(url);
	}

	/// <summary>
	/// 動画広告再生
	/// </summary>
	public void OnMovie(){	
		GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendAdsPlay("Hint");
		GameObject.Find("UnityAds").GetComponent<UnityAdsScript>().ShowRewardVideo();
	}

	/// <summary>
	/// ヒント一覧を表示する
	/// </summary>
	private void DisplayHint()
	{
		Dictionary<string, HintData.Param> hintdic = GameData.Instance.GetHintDic();
		int count = 0;

		foreach( string no in hintdic.Keys){
			if( GameData.Instance.GetNowPlaceKey().Equals(hintdic[no].place) || hintdic[no].place.Equals(string.Empty) ){
				if(hintdic[no].sceneArray.Length != 0){
					List<string> sceneList = new List<string>();
					sceneList.AddRange(hintdic[no].sceneArray);
					if( ! sceneList.Contains(GameData.Instance.SceneString) ){
						continue; 
					}
				}

				// ひとつでも進行フラグがたっていれば表示しない
				if( string.Empty != hintdic[no].conditionFlgInNothing && GameData.Instance.GetEventFlg(hintdic[no].conditionFlgInNothing)){
					continue;
				}

				// 特定の進行フラグがたっていなければ表示しない
				if( string.Empty != hintdic[no].conditionFlg && ! GameData.Instance.GetEventFlg(hintdic[no].conditionFlg)){

					// 進行フラグがたっていなければ表示しない
					continue;
				}

				// 初めて表示するものは、上ボーダーを表示
				if( count == 0 ){
					HintListObj.transform.FindChild("HintList/Content/Top").GetComponent<Image>().enabled = true;
				}

				GameObject hint = Instantiate(Resources.Load<GameObject>("Prefabs/UI/HintTitle"), Vector3.zero, Quaternion.identity) as GameObject;
				hint.transform.SetParent(transform.FindChild("List/HintList/Content"), false);
				hint.name = no;
				hint.GetComponent<HintTitleScript>().No = no;
				count++;
			}
		}

		// ひとつでも表示できたら下ボーダーを表示
		if( 0 != count){
			HintListObj.transform.FindChild("HintList/Bottom").GetComponent<Image>().enabled = true;
			HintListObj.transform.FindChild("HintList/Bottom").SetParent(HintListObj.transform.FindChild("HintList/Content/"), false);
		}
	}

	/// <summary>
	/// ヒントの内容を表示する
	/// </summary>
	public void DisplayHintContents( string no )
	{
		selectNo = no;
		HintListObj.SetActive(false);
		HintContentsObj.SetActive(true);
		HintContentsObj.transform.FindChild("Text").GetComponent<Text>().text = GameData.Instance.GetHintContent(no);
	}

	/// <summary>
	/// ヒントを開く通知ポップアップを表示する
	/// </summary>
	public void DisplayMagatamaConfirmationPop( string no )
	{
		selectNo = no;

		MagatamaPop.SetActive(true);
		HintListObj.SetActive(false);
		MagatamaPop.transform.FindChild("PopText/Count").GetComponent<Text>().text = "×" + GameData.Instance.GetHintMagatama(no);

		int count = 0;
		if( Int32.TryParse (GameData.Instance.GetHintMagatama(no), out count) ){
			if( GameData.Instance.GetAllMagatama() < count){
				MagatamaPopText.SetActive(false);
				MagatamaPopSelectBtn.SetActive(false);
				MagatamaPopShopBtn.SetActive(true);
			}else{
				MagatamaPopText.SetActive(true);
				MagatamaPopSelectBtn.SetActive(true);
				MagatamaPopShopBtn.SetActive(false);
			}
		}
	}

	/// <summary>
	/// ポップアップを閉じる
	/// </summary>
	public void OnReduceMagatamaBack()
	{	
		SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1.0f);
		MagatamaPopText.SetActive(true);
		MagatamaPopSelectBtn.SetActive(true);
		MagatamaPopShopBtn.SetActive(false);
		MagatamaPop.SetActive(false);
		HintListObj.SetActive(true);
	}

	/// <summary>
	/// ヒントを開く通知ポップアップの開くボタン
	/// </summary>
	public void OnMagatamaReleaseSelectBtn(bool isOK)
	{
		MagatamaPop.SetActive(false);
		if( isOK ){
			SoundManager.Instance.PlaySE(define.SoundOpenMenu, 1.0f);
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendMagatamaEvent(selectNo);
			int count = 0;
			if( Int32.TryParse (GameData.Instance.GetHintMagatama(selectNo), out count) ){
				GameData.Instance.ReduceMagatama(count);
				GameData.Instance.SetHintRelease(selectNo);

				DisplayHintContents(selectNo);
			}
		}else{
			SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1.0f);
			HintListObj.SetActive(true);
		}
	}

	/// <summary>
	///ヒントコンテンツ　×ボタンを押した時
	/// </summary>
	public void OnCloseHintContents()
	{
		SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1.0f);
		
		HintListObj.SetActive(true);
		HintListObj.gameObject.BroadcastMessage("SetHintInfo", SendMessageOptions.DontRequireReceiver);
		HintContentsObj.SetActive(false);
	}
	/// <summary>
	///ヒント閲覧で表示するショップを表示する
	/// </summary>
	public void OnShop()
	{
		SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1.0f);
		
		HintListObj.SetActive(false);
		ShopObj.SetActive(true);
		MagatamaPopShopBtn.SetActive(false);
		if(GameData.Instance.IsPurchaseAds){
			Debug.Log("DELETE");
			Destroy(ShopObj.transform.FindChild("Scroll/Viewport/Content/Ad").gameObject);
		}
	}

	/// <summary>
	///ショップ　×ボタンを押した時
	/// </summary>
	public void OnCloseShop()
	{
		SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1.0f);

		string identity = GlobalObject.getInstance().StringParam;
		if( null != GameObject.Find("UICanvas/TitlePrefab") ){
			// タイトルだったら
			Destroy(gameObject);
		}else{
			// ナゾトキだったら
			HintListObj.SetActive(true);
			ShopObj.SetActive(false);
		}
	}

	/// <summary>
	/// 閉じる処理（オーバーライド用）
	/// </summary>
	public void OnClose()
	{
		if( null != GameObject.Find("UICanvas/TitlePrefab") ){
			// タイトルだったら
			Destroy(gameObject);
		}else{
			// ナゾトキだったら
			GameObject.Find("UICanvas").GetComponent<UIManager>().ClosePopup(true);
		}
	}

	/// <summary>
	/// 購入情報取得成功
	/// </summary>
	/// <param name="response"></param>
	private void CreatePurchaseDataSuccess( IDictionary response ){
		if( (string)response["status"] == "OK" ){
			
			string item_type = (string)response["item_type"];

			if( Magatama5 == item_type ){
				GameData.Instance.AddPayMagatama(5);
			}else if( Magatama11 == item_type ){
				GameData.Instance.AddPayMagatama(11);
			}else if( Magatama18 == item_type ){
				GameData.Instance.AddPayMagatama(18);
			}else if( Magatama28 == item_type ){
				GameData.Instance.AddPayMagatama(28);
			}else if( Magatama40 == item_type ){
				GameData.Instance.AddPayMagatama(40);
			}else if( NotAd == item_type ){
				SetPurchaseAd();
			}

			isPurchase = false;

			// 課金魔玉が違う場合はDBの値に合わせる
			if( GameData.Instance.GetPayMagatama() != int.Parse((string)response["magatama"]) ){
				GameData.Instance.SetPayMagatama(int.Parse((string)response["magatama"]));
			}

			OnClose();
		}else{
			Debug.Log("NGNGNGNGN!!!");
		}
	}

	/// <summary>
	/// 広告の非表示を購入するポップを作成する
	/// </summary>
	private void CreateNotAdPop()
	{
		GameObject popObj = Instantiate(Resources.Load<GameObject>("Prefabs/UI/NotAdPurchasePop"), Vector3.zero, Quaternion.identity) as GameObject;
		popObj.name = "NotAdPurchasePop";
		popObj.transform.SetParent(transform.transform, false);
	}

	/// <summary>
	/// 魔玉購入
	/// </summary>
	/// <param name="no"></param>
	public void OnPurchase( int no ){
		string key = string.Empty;

		if( 1 == no ){
			key = Magatama5;
		}else if( 2 == no ){
			key = Magatama11;
		}else if( 3 == no ){
			key = Magatama18;
		}else if( 4 == no ){
			key = Magatama28;
		}else if( 5 == no ){
			key = Magatama40;
		}else if( 6 == no ){ 
			key = NotAd;
			// 広告の非表示を購入するポップを作成する
			CreateNotAdPop();
			return;
		}

		if( ! PlayerPrefs.HasKey("user_id") ){
			// ユーザーID（数値）が登録されていなかったら
			Client.GetInstance().CreateAccount( new Client.Receiver(Client.GetInstance().CreateAccountSuccess) );
		}else{
			StartPurchase(key);
		}
	}
	
	public void StartPurchase( string productId ){
		#if UNITY_ANDROID && !UNITY_EDITOR
		Debug.Log("product_id:"+productId);
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;	
		AndroidInAppPurchaseManager.Instance.Purchase(productId);
		#endif

		#if UNITY_IPHONE && !UNITY_EDITOR
		// 購入ロック
		PaymentManager.OnTransactionComplete += OnTransactionComplete;
		PaymentManager.OnRestoreComplete 	 += OnRestoreComplete;

		//now we can purchase products
		if(PaymentManager.IsInited) {
			StoreKitBinding.purchaseProduct(productId, 1);
		} else {
			ISN_Logger.Log("Product is not inited yet");
		}
		#endif
	}

	/// <summary>
	/// 非表示として登録する
	/// </summary>
	public void SetClientStatusNotAd()
	{
		SetPurchaseAd();

		Client.GetInstance().SetClientStatusNotAd( new Client.Receiver(SetClientStatusNotAdSuccess) );
		StopAd();
	}

	/// <summary>
	/// 成功
	/// </summary>
	/// <param name="response"></param>
	private void SetClientStatusNotAdSuccess( IDictionary response ){
		if( (string)response["status"] == "OK" ){
			GameObject popObj = Instantiate(Resources.Load<GameObject>("Prefabs/UI/RestoreSuccessPop"), Vector3.zero, Quaternion.identity) as GameObject;
			popObj.transform.SetParent( GameObject.Find("UICanvas").transform, false);
			OnClose();
		}else {
			GameObject popObj = Instantiate(Resources.Load<GameObject>("Prefabs/UI/RestoreErrorPop"), Vector3.zero, Quaternion.identity) as GameObject;
			popObj.transform.SetParent( GameObject.Find("UICanvas").transform, false);
			OnClose();
		}
	}
	private void StopAd(){
	}

	//==============================================================
	// Android専用処理
	//==============================================================
	//Listen for purchase event - call back
	private void OnProductPurchased(BillingResult result) {
		AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;

		if(result.isSuccess && !isPurchase) {
			GooglePurchaseTemplate google = result.purchase;
			Debug.Log("orderId:"+google.OrderId);
			Client.GetInstance().CreateGooglePurchaseData(google.SKU, google.OrderId , google.Signature , google.OriginalJson, new Client.Receiver(CreatePurchaseDataSuccess));
			if( !google.SKU.Contains(NotAd) ){
				OnProcessingPurchasedProduct(result.Purchase);
			}
		} else {
			Debug.Log ("OnProductPurchased ERROR *******:" + result.message);
		}


	}
	
	//Consume the purchased product
	static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase) {
		AndroidInAppPurchaseManager.Client.Consume(purchase.SKU);
	}
	
	//Listen for consume event - call back
	static void OnProductConsumed(BillingResult result) {
		if (result.isSuccess) {
			Debug.Log ("OnProductConsumed");
			
		} else {
			Debug.Log ("OnProductConsumed:");
		}
		
	}

	//Listen for connection finish event
	static void OnBillingConnected(BillingResult result) {
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
	
		if (result.isSuccess) {
			//Store connection is Successful. Next we loading product and customer purchasing details
			AndroidInAppPurchaseManager.Instance.RetrieveProducDetails();
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
		} else{
			Debug.Log("store!! no!!");
		}
	}

	static void OnRetrieveProductsFinised(BillingResult result) {
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;
		//Lets check if retrivel from the server successful
		
		if(result.isSuccess){
			
			foreach(GoogleProductTemplate p in AndroidInAppPurchaseManager.Client.Inventory.Products) {
				SetItemPriceAndroid(p.SKU, p.Price);

				// 広告の非表示は消費しない
				if(p.SKU.Contains(NotAd)){
					continue;
				}

				//Loop check if we have this product Purchased but not Consumed yet
				if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(p.SKU)) {
					AndroidInAppPurchaseManager.Client.Consume(p.SKU);
				}
			}
		}
		Debug.Log ("Connection Responce: " + result.response.ToString()  + " " +  result.message); 
	}

	private static void SetItemPriceAndroid(string tpl, float price){
		// タイトルでショップを開いた時とか
		if( null == GameObject.Find("UICanvas/HintPop") ){
			return;
		}
		if( Magatama5 == tpl ){
			GameObject.Find("UICanvas/HintPop/Shop/Scroll/Viewport/Content/1/Price").GetComponent<Text>().text = "¥ " + price.ToString();
		}else if( Magatama11 == tpl ){
			GameObject.Find("UICanvas/HintPop/Shop/Scroll/Viewport/Content/2/Price").GetComponent<Text>().text = "¥ " + price.ToString();
		}else if( Magatama18 == tpl ){
			GameObject.Find("UICanvas/HintPop/Shop/Scroll/Viewport/Content/3/Price").GetComponent<Text>().text = "¥ " + price.ToString();
		}else if( Magatama28 == tpl ){
			GameObject.Find("UICanvas/HintPop/Shop/Scroll/Viewport/Content/4/Price").GetComponent<Text>().text = "¥ " + price.ToString();
		}else if( Magatama40 == tpl ){
			GameObject.Find("UICanvas/HintPop/Shop/Scroll/Viewport/Content/5/Price").GetComponent<Text>().text = "¥ " + price.ToString();
		}
		else if( NotAd == tpl ) {
			if( null != GameObject.Find("UICanvas/HintPop/Shop/Scroll/Viewport/Content/Ad/Price") ){
				GameObject.Find("UICanvas/HintPop/Shop/Scroll/Viewport/Content/Ad/Price").GetComponent<Text>().text = "¥ " + price.ToString();
			}
		}
	}

	//==============================================================
	// iPhone専用処理
	//==============================================================
	private void OnStoreKitInitComplete(SA.Common.Models.Result result) {
		// 解除
		PaymentManager.OnStoreKitInitComplete -= OnStoreKitInitComplete;
		
		if(result.IsSucceeded) {
			//Store kit initialization was successful
			int availableProductsCount = 0;
			foreach(SA.IOSNative.StoreKit.Product template in PaymentManager.Instance.Products) {
				SetItemPriceIOS( template );		
			}		
			
			Debug.Log ("Init Succeeded Available products count: " + availableProductsCount); 
		} else {
			Debug.Log ("Init Failed:" + result.Error.Code + " / " + result.Error.Message); 
		}
	}

	private static void SetItemPriceIOS(SA.IOSNative.StoreKit.Product tpl){
		if( Magatama5 == tpl.Id ) {
			GameObject.Find("UICanvas/HintPop/Shop/Scroll/Viewport/Content/1/Price").GetComponent<Text>().text = tpl.LocalizedPrice;
		} else if( Magatama11 == tpl.Id ){
			GameObject.Find("UICanvas/HintPop/Shop/Scroll/Viewport/Content/2/Price").GetComponent<Text>().text = tpl.LocalizedPrice;
		} else if( Magatama18 == tpl.Id ){
			GameObject.Find("UICanvas/HintPop/Shop/Scroll/Viewport/Content/3/Price").GetComponent<Text>().text = tpl.LocalizedPrice;
		} else if( Magatama28 == tpl.Id ){
			GameObject.Find("UICanvas/HintPop/Shop/Scroll/Viewport/Content/4/Price").GetComponent<Text>().text = tpl.LocalizedPrice;
		} else if( Magatama40 == tpl.Id ){
			GameObject.Find("UICanvas/HintPop/Shop/Scroll/Viewport/Content/5/Price").GetComponent<Text>().text = tpl.LocalizedPrice;
		} else if( NotAd == tpl.Id ){
			if(null != GameObject.Find("UICanvas/HintPop/Shop/Scroll/Viewport/Content/Ad/Price")){
				GameObject.Find("UICanvas/HintPop/Shop/Scroll/Viewport/Content/Ad/Price").GetComponent<Text>().text = tpl.LocalizedPrice;
			}
		}
	}
	
	
	private void OnTransactionComplete(SA.IOSNative.StoreKit.PurchaseResult result) {
		PaymentManager.OnTransactionComplete -= OnTransactionComplete;
		Debug.Log("OnTransactionComplete: " + result.ProductIdentifier);
		Debug.Log("OnTransactionComplete: state: " + result.State);
		switch(result.State) {
		case PurchaseState.Purchased:
			// すでになっている時はなにもしない
			if( isPurchase ){
				return;
			}
			
			Client.GetInstance().CreateAppPurchaseData(result.ProductIdentifier, result.Receipt , new Client.Receiver(CreatePurchaseDataSuccess) );
			isPurchase = true;
			break;
		case PurchaseState.Restored:
			UnlockProducts(result.ProductIdentifier);
			break;
		case PurchaseState.Deferred:
			//do nothing
			break;
		case PurchaseState.Failed:
			//do nothing
			break;
			
		}
	}

	private void UnlockProducts(string productIdentifier) {
		PaymentManager.Instance.FinishTransaction(productIdentifier);
		
		//我々はそれを使用し、それを消費することが許可された後にのみプロダクトを終了します
		//Finish transactions.We only finish the ocne when protudct has been used and we allowed to consume it
		
		//You should finish transactions only when the product delivered and player App state saved
		//Doint it in other case might lead to loss of the payment cause if app crashed you wont be able reinitialize previous transaction in the future
		
		SetClientStatusNotAd();
	}

	private void OnRestoreComplete(SA.IOSNative.StoreKit.RestoreResult res) {
		PaymentManager.OnRestoreComplete -= OnRestoreComplete;
		if( ! res.IsSucceeded ) {
			Debug.Log ("OnRestoreComplete error: " );
			transform.FindChild("NotAdPurchasePop").GetComponent<NotAdPurchaseScript>().NotRestoreData();
		}
	}

	/// <summary>
	///非表示として登録成功処理
	/// </summary>
	private void SetPurchaseAd( ){
		GameData.Instance.IsPurchaseAds = true;
		
		if( null != GameObject.Find("UICanvas") ){
			GameObject.Find("UICanvas").GetComponent<UIManager>().SetSaveBtn();
		}
		
		if( null != GameObject.Find("AdfurikunUtility") ){
			GameObject.Find("AdfurikunUtility").GetComponent<AdfurikunManager>().HideAdfurikunBannerAd(0);
		}
		
		Observable.Timer( TimeSpan.FromSeconds(1) ).Subscribe( _ => {
			GameObject popObj = Instantiate(Resources.Load<GameObject>("Prefabs/Common/PREFAB_TUTORIAL_4"), Vector3.zero, Quaternion.identity) as GameObject;
			popObj.name = "PREFAB_TUTORIAL_4";
			popObj.transform.SetParent( GameObject.Find("UICanvas").transform, false);
		});
	}
}
