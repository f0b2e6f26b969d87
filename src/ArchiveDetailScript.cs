/*
 * Shows one archive entry as a picture plus text, splitting the text into pages when it contains a
 * comma. SetDetail is called once after the detail prefab is created. OnPrev and OnNext then move
 * the page index, refresh the "n/max" label and the body text, and call SetPageBtn to show or hide
 * the arrows. OnCloseBtn hands control back to the parent ArchiveScript, requests an interstitial
 * ad and destroys this object.
 */
using UnityEngine;
using UnityEngine.UI;//UIを使うのに必要！

public class ArchiveDetailScript : MonoBehaviour {

	[SerializeField]
	private GameObject		PageBtnObj;					// ページ数オブジェクト

	[SerializeField]
	private GameObject		PrevBtnObj;					// 前ページへオブジェクト

	[SerializeField]
	private GameObject		NextBtnObj;					// 次ページへオブジェクト

	private string[]		textArray;					// アーカイブテキスト配列（ページ送り設定）
	private int				page = 0;					// 閲覧ページ
	private int				maxPage;					// 最大ページ
	
	public void SetDetail(string text, string fileName){
		GameObject picture = transform.FindChild ("Image").gameObject;
		// Looks for the sprite in FileAtlas1 first, and uses FileAtlas2 only when the first
		// SetSprite returns false.
		if(false == SetAtlasSprite.SetSprite(picture, "UI/FileAtlas1", fileName, true)){
			SetAtlasSprite.SetSprite(picture, "UI/FileAtlas2", fileName, true);
		}

		// The test is for a bare comma, but the split is on ",\n". A text with commas and no ",\n"
		// therefore becomes one page (maxPage 1), and both arrows stay hidden.
		if(true == text.Contains(",")){

			PageBtnObj.SetActive(true);
			// For example, "a,\nb,\nc" gives three pages, and the label starts at "1/3" because
			// page is 0.
			textArray = text.Split(new string[] { ",\n" }, System.StringSplitOptions.None);
			maxPage = textArray.Length;
			PageBtnObj.GetComponentInChildren<Text>().text = (page + 1).ToString() + "/" + maxPage.ToString();
						
			GetComponentInChildren<Text>().text = textArray[page];

			SetPageBtn();

		}else{
			GetComponentInChildren<Text>().text = text;
		}
	}
	
	//ページ送りボタンを設定する
	private void SetPageBtn(){
		
		// On the first page Prev is hidden, and Next is shown only when there is more than one
		// page. Once page + 1 equals maxPage, Next is hidden.
		if(page == 0){
			PrevBtnObj.SetActive(false);
			NextBtnObj.SetActive(1 < maxPage);
		}else if(maxPage == (page + 1)){
			PrevBtnObj.SetActive(true);
			NextBtnObj.SetActive(false);
		}else{
			PrevBtnObj.SetActive(true);
			NextBtnObj.SetActive(true);
		}
	}
	
	//前ページに戻る
	public void OnPrev() {
		SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1f);
		page--;
		PageBtnObj.GetComponentInChildren<Text>().text = (page + 1).ToString() + "/" + maxPage.ToString();
		GetComponentInChildren<Text>().text = textArray[page];
		SetPageBtn();
	}
	
	//次ページに進む
	public void OnNext(){
		SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1f);
		page++;
		PageBtnObj.GetComponentInChildren<Text>().text = (page + 1).ToString() + "/" + maxPage.ToString();
		GetComponentInChildren<Text>().text = textArray[page];
		SetPageBtn();
	}
	
	public void OnCloseBtn(){
		transform.parent.GetComponent<ArchiveScript> ().CloseArchiveDetail();
		GameObject.Find("AdfurikunUtility").GetComponent<AdfurikunManager>().ShowAdfurikunIntersAd(0, string.Empty);
		Destroy (this.gameObject);
	}
}
