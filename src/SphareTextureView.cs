/*
 * Background texture for a sphere renderer, loaded from Resources at
 * "Background/<place>/<n>/<prefabNo>_<n>". SetSceneTexture searches downward from the current
 * scene number, and ChangeSceneTextureImmediate swaps the texture directly. ChangeSceneTextureFade
 * puts the new texture on a fresh material in slot 0 and moves the old one to slot 1; Update then
 * fades slot 1's alpha to zero. StartInSphareFadeOut fades slot 0 instead, and InitAlpha makes
 * slot 0 opaque white again.
 */
using UnityEngine;

public class SphareTextureView : MonoBehaviour {


	/// <summary>
	/// Prefix of every texture file name this view loads.
	/// </summary>
	[SerializeField]
	private string prefabNo;
	
	/// <summary>
	/// Shader for the new top material created by ChangeSceneTextureFade.
	/// </summary>
	[SerializeField]
	private Shader materialShader;
	
	private bool isAlpha = false;
	private bool isInSphareAlpha = false;
	private float fadeSpeed = 10f;


	void Update() {
		// isAlpha is checked first, so a pending inner-sphere fade waits until the crossfade ends.
		if( isAlpha ) {
			Material[] mats = GetComponent<Renderer>().materials;
			Color color = mats[1].color;
			// Alpha rounded to two decimals counts as zero once it drops below 0.005.
			if( FloatFormat( color.a, 2 ) == 0 ) {
				Debug.Log("END");
				isAlpha = false;
				return;
			}
			color.a = 0;
			// Lerp with 10 × deltaTime moves about a sixth of the remaining way per frame at 60
			// fps, so alpha falls from 1 to below 0.005 in about 30 frames.
			mats[1].color = Color.Lerp(mats[1].color, color, fadeSpeed * Time.deltaTime);

		} else if( isInSphareAlpha ) {
			Material[] mats = GetComponent<Renderer>().materials;
			Color color = mats[0].color;
			if( FloatFormat( color.a, 2 ) == 0 ) {
				isInSphareAlpha = false;
				return;
			}
			color.a = 0;
			mats[0].color = Color.Lerp(mats[0].color, color, fadeSpeed * Time.deltaTime);
		}
	}
	
	/// <summary>
	/// 現在のシーン番号以下で最初に見つかった背景テクスチャをセットする
	/// </summary>
	public void SetSceneTexture() {
		int sceneNo = 0;
		// The scene sprite number must parse as an int; otherwise an error is logged and the
		// texture stays as it is.
		if( !int.TryParse( GameData.Instance.GetSceneSpriteNo(), out sceneNo ) ) {
			Debug.LogError( "背景テクスチャのシーンナンバーがおかしい" );
			return;
		}
		// e.g. sceneNo 3 tries 3, then 2, then 1, and uses the first one found. A sceneNo of 0 or
		// less loads nothing.
		for( int i = sceneNo; 0 < i; i-- ) {
			string texturePath = "Background/" + GameData.Instance.GetNowPlaceKey() + "/" + i.ToString() + "/" + prefabNo + "_" + i.ToString();
			if( null != Resources.Load( texturePath ) ) {
				GetComponent<Renderer>().material.mainTexture = Resources.Load( texturePath ) as Texture;
				return;
			}
		}
	}
	
	//---------------------------------------------------------
	/// <summary>シーンテクスチャを変更する(指定番号で)</summary>
	public void ChangeSceneTextureImmediate( int sceneNo) {
		string texturePath = "Background/" + GameData.Instance.GetNowPlaceKey() + "/" + sceneNo.ToString() + "/" + prefabNo + "_" + sceneNo.ToString();
		// If no texture exists for that number, the current one stays with no message.
		if( null != Resources.Load( texturePath ) ) {
			GetComponent<Renderer>().material.mainTexture = Resources.Load( texturePath ) as Texture;
			return;
		}
	}
	
	//---------------------------------------------------------
	/// <summary>シーンテクスチャを変更する(指定番号で)</summary>
	public bool ChangeSceneTextureFade( int sceneNo ) {
		Debug.Log( "ChangeSceneTextureFade" );
		string texturePath = "Background/" + GameData.Instance.GetNowPlaceKey() + "/" + sceneNo.ToString() + "/" + prefabNo + "_" + sceneNo.ToString();
		if( null != Resources.Load( texturePath ) ) {
			Material[] materials = GetComponent<Renderer>().materials;

			//同じ画像名の場合は見つかっていないということ
			if( materials[ 0 ].mainTexture.name.Equals( prefabNo + "_" + sceneNo.ToString() ) ) {
				return false;
			}

			// The renderer ends up with exactly two materials, and Update indexes mats[1] on that
			// basis.
			Material[] tmpMaterials = new Material[2];
			
			//下の層はもにょっていく
			Material tmp = materials[0];
			tmpMaterials[ 1 ] = tmp;
				
			//上の層はPNGになる
			tmpMaterials[ 0 ] = new Material(materialShader);
			// The new top material copies the old color, alpha included.
			tmpMaterials[ 0 ].color = tmp.color;
			tmpMaterials[ 0 ].mainTexture = Resources.Load( texturePath ) as Texture;
			GetComponent<Renderer>().materials = tmpMaterials;
				
			isAlpha = true;
			return true;
		}

		return false;
	}


	//小数第n位で四捨五入する
	private float FloatFormat( float number, int n ) {
		// e.g. with n = 2, 0.004 rounds to 0 and 0.006 rounds to 0.01.
		double pow = System.Math.Pow( 10.0, n );
		return (float)( System.Math.Round( number * pow ) / pow );
	}

	public void StartInSphareFadeOut() {
		isInSphareAlpha = true;
	}

	public void InitAlpha() {
		Material[] mats = GetComponent<Renderer>().materials;
		mats[0].color = new Color( 1, 1, 1, 1 );
	}





}
