using UnityEngine;

public class ReviewMailScript : MonoBehaviour {

	//メールを打ち込めるようにする
	public void OnYes() {
		SoundManager.Instance.PlaySE( define.SoundOpenMenu, 1.0f );

		string userAgent = "Other";
		#if UNITY_ANDROID && !UNITY_EDITOR
		userAgent = "Android";
		#endif
		
		string body = "\n\n\n\n\n\n\n\n\n\n\n\n※下記はユーザー様の情報を確認する為に利用しております。\n絶対に変更しないで下さい。\n----\nID:" + PlayerPrefs.GetString( "user_id" ) + "\nUA:" + userAgent + "\n----";
		
		string strURL = string.Format("mailto:{0}?subject={1}&body={2}",
		                              WWW.EscapeURL("support@playroom-app.example"),
		                              WWW.EscapeURL("プレイルームお問い合わせ"),
		                              WWW.EscapeURL(body));
		
		//メーラー起動
		Application.OpenURL(strURL);
		Object.Destroy( this.gameObject );

	}

	//いいえを押した時
	public void OnNo() {
		SoundManager.Instance.PlaySE( define.SoundMenuCommon, 1.0f );
		Object.Destroy( this.gameObject );
	}
}
