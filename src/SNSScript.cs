/*
 * Share panel. Callers set the completion percentage with SetPoint, and the diagnosis image and
 * label with SetDignosisType, before a share button fires. Each button reports the share to
 * analytics and builds a message for type "TOP", "ED" or "DIGNOSIS". Twitter posts with an image
 * first write a JPEG copy of a Resources texture into persistentDataPath. msgTxt is kept in a
 * field so the Twitter result callback can fall back to the web intent with the same text. OnTitle
 * fades out, and after 2 seconds it resets game data and loads the black scene.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;

public class SNSScript : MonoBehaviour {

	/// <summary>
	/// Last message built; OnResultTwitter reads it.
	/// </summary>
	private string msgTxt;

	/// <summary>
	/// Resource name under Twitter/ for the diagnosis image; it is also used as the JPEG file name.
	/// </summary>
	private string imgName = string.Empty;
	private int point;

	private string dignosisType;

	public void SetPoint( int point ) {
		this.point = point;
	}

	public void SetDignosisType( string imgName, string dignosisType ) {
		Debug.Log( "Name:" + imgName );
		this.imgName = imgName;
		this.dignosisType = dignosisType;
	}

	public void OnTwitter( string type ) {
		SoundManager.Instance.PlaySE( define.SoundMenuCommon, 1.0f );

		//GA
		GameObject.Find( "GAv3" ).GetComponent<AnalyticsManager>().SendShare( "Twitter" );


		if( type.Equals( "TOP" ) ) {
			msgTxt = "【360度探索ホラゲ】奇妙な噂がささやかれる美術館からの脱出！\n"
				+ "ホラー脱出アプリ「プレイルーム」配信中！絵画にまつわる悲しい過去を明らかにせよ\n"
				+ "https://playroom-app.example/museum/hp/store.php\n#ホラゲプレイルーム";	
			SWorker.SocialWorker.PostTwitter(msgTxt, null, null, OnResultTwitter);
		} else if( type.Equals( "ED" ) ) {
			// e.g. a point of 85 produces "達成率85% で脱出" on the first line.
			msgTxt = "【360度探索ホラゲ】達成率" + this.point +"% で脱出\n"
				+ "ホラー脱出アプリ「恐怖！美術館からの脱出：プレイルーム」\n"
					+ "皆様のご来館をお待ち致しております\n"
					+ "https://playroom-app.example/museum/hp/store.php\n"
					+ "#ホラゲプレイルーム";				

			// EncodeToJPG needs the texture to be imported with read/write enabled.
			Texture2D tex = Resources.Load( "Twitter/image" ) as Texture2D;
			byte[] pngData = tex.EncodeToJPG();
			// Each ED share overwrites the same image.jpg.
			File.WriteAllBytes( Application.persistentDataPath + "/image.jpg", pngData );
			string path = Application.persistentDataPath + "/image.jpg";
			
			SWorker.SocialWorker.PostTwitter(msgTxt, null, path, OnResultTwitter);

		} else if( type.Equals( "DIGNOSIS" ) ) {
			//診断に関しては画像を変えるためここにこんにゃく
			msgTxt = "【360度探索ホラゲ】ホラー脱出アプリ「恐怖！美術館からの脱出：プレイルーム」\n"
					+ "皆様のご来館をお待ち致しております\n"
					+ "【芸術家診断】あなたは" + dignosisType + "！\n"
					+ "https://playroom-app.example/museum/hp/store.php\n"
					+ "#ホラゲプレイルーム";

			Texture2D tex = Resources.Load( "Twitter/" + imgName ) as Texture2D;
			byte[] pngData = tex.EncodeToJPG();
			// Each diagnosis image gets its own file, named after imgName.
			File.WriteAllBytes( Application.persistentDataPath + "/" + imgName + ".jpg", pngData );
			string path = Application.persistentDataPath + "/" + imgName + ".jpg";
			
			SWorker.SocialWorker.PostTwitter(msgTxt, null, path, OnResultTwitter);
		}

	}
	
	public void OnLine( string type ) {
		
		//GA
		GameObject.Find( "GAv3" ).GetComponent<AnalyticsManager>().SendShare( "Line" );
		
		SoundManager.Instance.PlaySE( define.SoundMenuCommon, 1.0f );
		// The LINE texts match the Twitter ones without the hashtag and image; any other type
		// posts whatever msgTxt last held.
		if( type.Equals( "TOP" ) ) {
			msgTxt = "【360度探索ホラゲ】奇妙な噂がささやかれる美術館からの脱出！\n"
				+ "ホラー脱出アプリ「プレイルーム」配信中！絵画にまつわる悲しい過去を明らかにせよ\n"
				+ "https://playroom-app.example/museum/hp/store.php";
		} else if( type.Equals( "ED" ) ) {
			msgTxt = "【360度探索ホラゲ】達成率" + this.point + "% で脱出\n"
				+ "ホラー脱出アプリ「恐怖！美術館からの脱出：プレイルーム」\n"
					+ "皆様のご来館をお待ち致しております\n"
					+ "https://playroom-app.example/museum/hp/store.php";

		} else if( type.Equals( "DIGNOSIS" ) ) {
			msgTxt = "【360度探索ホラゲ】ホラー脱出アプリ「恐怖！美術館からの脱出：プレイルーム」\n"
					+ "皆様のご来館をお待ち致しております\n"
					+ "【芸術家診断】あなたは" + dignosisType + "！\n"
					+ "https://playroom-app.example/museum/hp/store.php";

		}
		// No result callback is passed, so LINE has no fallback like the Twitter one.
		SWorker.SocialWorker.PostLine(msgTxt, null, null);
		
	}
	
	public void OnClose() {
		SoundManager.Instance.PlaySE( define.SoundMenuCommon, 1.0f );
		Object.Destroy( this.gameObject );
	}

	public void OnResultTwitter( SWorker.SocialWorkerResult res )
	{
		// Only NotAvailable acts: it opens the web tweet intent with the escaped message. Success
		// and Error are ignored.
		switch(res)
		{
		case SWorker.SocialWorkerResult.Success: break;
		case SWorker.SocialWorkerResult.NotAvailable:
			Application.OpenURL( "http://twitter.com/intent/tweet?text=" + WWW.EscapeURL( msgTxt ) );
			break;
		case SWorker.SocialWorkerResult.Error: break;
		}
	}

	//---------------------------------------------------------
	/// <summary>Topに戻る時にブラックでシーン切り替え</summary>
	public void OnTitle() {
		SoundManager.Instance.PlaySE( define.SoundMenuCommon, 1.0f );

		GameObject obj = Instantiate( Resources.Load<GameObject>( "Prefabs/Common/PREFAB_FADE_OUT" ), Vector3.zero, Quaternion.identity ) as GameObject;
		obj.name = "FADE_OUT";
		obj.transform.SetParent( GameObject.Find( "UICanvas" ).transform, false );

		SoundManager.Instance.BGMFadeOut();


		// The 2-second delay gives the fade-out prefab and the BGM fade time to play before data
		// is reset and the scene changes.
		Observable.Timer( System.TimeSpan.FromSeconds( 2f ) )
		.Subscribe( _ => {
			GameData.Instance.InitAllData();
			GameData.Instance.InitFreeMagatamaData();
			GlobalObject.LoadLevelWithString( define.SceneNameBlack, string.Empty );
		} );
	}

}
