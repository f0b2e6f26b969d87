/*
 * Shows one hint's row in the hint list. Setting No stores the hint number and at once fills in
 * the title and the opened or locked state from GameData. SetHintInfo is public, so HintScript can
 * broadcast to it and refresh the rows after a hint is opened. Tapping the row calls the
 * HintScript on UICanvas/HintPop: it shows the hint's content if the hint is opened, or the
 * magatama confirmation popup if not.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class HintTitleScript : MonoBehaviour
{	
	// タイトルテキスト
	[SerializeField]
	private GameObject TitleObj;
	// 魔玉数テキスト
	[SerializeField]
	private GameObject MagatamaCountObj;
	// 背景
	[SerializeField]
	private GameObject BackObj;

	// ヒントの番号
	private string no;

	// no プロパティ
	public string No{
		get{return no;}
		// The setter redraws the row at once, so No should be set only after the serialized text
		// and background objects are assigned.
		set{ 
			no = value;
			// ヒント表示情報表示
			DisplayInfo();
		}
	}
	
	//==============================================================
	// public
	//==============================================================
	/// <summary>
	///ヒント表示情報表示
	/// </summary>
	public void DisplayInfo()
	{
		// タイトルセット
		TitleObj.GetComponent<Text>().text = GameData.Instance.GetHintTitle(no);
		// 開放条件を表示する
		SetHintInfo();
	}

	/// <summary>
	///ヒントの開放状態を調べ、開放条件か開封済みテキストを表示する
	/// </summary>
	public void SetHintInfo()
	{
		// 開封済みか？
		if(GameData.Instance.IsHintRelease(no)){
			MagatamaCountObj.GetComponent<Text>().text = "済";
			SetAtlasSprite.SetSprite(BackObj, "UI/UIAtlas", "hint_cleared", false);
		}else{
			MagatamaCountObj.GetComponent<Text>().text = GameData.Instance.GetHintMagatama(no).ToUpper();
			SetAtlasSprite.SetSprite(BackObj, "UI/UIAtlas", "hint_thinking", false);
		}
	}

	/// <summary>
	///ヒント一覧画面　ヒント内容ボタンを押した時
	/// </summary>
	public void OnBtn()
	{
		SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1.0f);
		// ヒントを開けているか調べる
		if(GameData.Instance.IsHintRelease(no)){
			// 内容を表示
			GameObject.Find("UICanvas/HintPop").GetComponent<HintScript>().DisplayHintContents(no);
		}else{
			// 魔玉ポップを表示
			GameObject.Find("UICanvas/HintPop").GetComponent<HintScript>().DisplayMagatamaConfirmationPop(no);
		}
	}
	
}
