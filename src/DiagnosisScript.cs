/*
 * Shows a diagnosis result from how often the player looked at pictures versus sculptures. Start
 * computes a type from 1 to 8 with GameData's touch counts, passes its number and title to the
 * SNSScript on the same object, and writes the title and description into the Title and Contents
 * texts. Types 1 to 4 are the picture side and 5 to 8 the sculpture side.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class DiagnosisScript : MonoBehaviour 
{


	// Use this for initialization
	void Start () 
	{
		int type = CalculateType();
		GetComponent<SNSScript> ().SetDignosisType (type.ToString (),GetTypeTitle(type));

		transform.FindChild("Title").GetComponent<Text>().text=GetTypeTitle(type);
		transform.FindChild("Contents").GetComponent<Text>().text=GetTypeContents(type);
	}

	/// <summary>
	/// The larger count picks the side, and ties go to sculptures. Within a side, more than 34
	/// touches gives the top type, more than 19 the next, more than 9 the next, and anything else
	/// the lowest. For example, 12 pictures and 5 sculptures gives 2, and 0 and 0 gives 5.
	/// </summary>
	private int 	CalculateType()
	{
		if(GameData.Instance.SculptureTouchCount < GameData.Instance.PictureTouchCount)
		{
			if(34 < GameData.Instance.PictureTouchCount)
			{
				return 4;
			}
			
			if(19 < GameData.Instance.PictureTouchCount)
			{
				return 3;
			}
			
			if(9 < GameData.Instance.PictureTouchCount)
			{
				return 2;
			}
			
			return 1;
		}
		else
		{
			if(34 < GameData.Instance.SculptureTouchCount)
			{
				return 8;
			}
			
			if(19 < GameData.Instance.SculptureTouchCount)
			{
				return 7;
			}
			
			if(9 < GameData.Instance.SculptureTouchCount)
			{
				return 6;
			}
			
			return 5;

		}

	}

	/// <summary>
	/// Only types 1 to 8 have a title; any other number returns an empty string, which
	/// CalculateType never produces.
	/// </summary>
	private string	GetTypeTitle(int type)
	{
		string text = string.Empty;
		
		switch (type) 
		{
		case 1:		//絵画好きタイプ
			text = "絵画好きタイプ";
			break;

		case 2:		//絵画美術館のオーナータイプ
			text = "絵画美術館のオーナータイプ";
			break;

		case 3:		//絵画の研究者タイプ
			text = "絵画の研究者タイプ";
			break;

		case 4:		//絵画の鑑定人タイプ
			text = "絵画の鑑定人タイプ";
			break;

		case 5:		//彫刻好きタイプ
			text = "彫刻好きタイプ";
			break;

		case 6:		//彫刻美術館のオーナータイプ
			text = "彫刻美術館のオーナータイプ";
			break;

		case 7:		//ベテラン彫刻家タイプ
			text = "ベテラン彫刻家タイプ";
			break;

		case 8:		//彫刻の鑑定人タイプ
			text = "彫刻の鑑定人タイプ";
			break;


		}
		
		return text;
	}


	
	/// <summary>
	/// Picks the description for the type the same way GetTypeTitle picks its title, so both
	/// switches must list the same type numbers.
	/// </summary>
	private string	GetTypeContents(int type)
	{
		string text = string.Empty;

		string txt01 = "絵画作品を1〜9回鑑賞したあなたは\n彫刻より絵画に興味がある\n絵画好きタイプです！\n脱出ゲームでは注目されない\n部分にも目を向けると\n新しい発見ができるかも。";
		string txt02 = "絵画作品を10回以上鑑賞したあなたは\n絵画好きが高じて\nついにはコレクションしてしまう\n美術館のオーナータイプです。\n気に入った作品は手元においておきたくなり、手に入れたら日がな一日眺めていることもしばしば。\n脱出ゲームでは取得したアイテムやファイルを何度も見返し、新しい発見がないか\n常に探しています。";
		string txt03 = "絵画作品を20回以上鑑賞したあなたは\n絵についてのマニアックな知識を\nもちあわせている\n絵画の研究者タイプです。\n興味がある事柄については誰よりも\n調査を重ね、実践・研究する努力家。\n脱出ゲームでは詰まってしまっても\nズルはせずに、時間がかかっても自分で\n解決できる力を持っています。";
		string txt04 = "絵画作品を35回以上鑑賞したあなたは\n鑑定ができるレベル！\n絵画の鑑定人タイプです。\n絵画作品の隅から隅まで調査し異常がないかチェックするその姿はまさしく鑑定人。\n絵の具の盛り上がり方を見るだけで画家がどのようにして絵を描いたのかを\n頭の中で再現できるほど。\n脱出ゲームではこれ以上ないほどに周囲を調べ、隠れた要素がないか探し出すことに注力しています。\n";
		string txt05 = "彫刻作品を1〜9回鑑賞したあなたは\n絵画より彫刻に興味がある\n彫刻家見習いタイプです。\n脱出ゲームでは注目されない部分にも\n目を向けると新しい発見ができるかも。";
		string txt06 = "彫刻作品を10回以上鑑賞したあなたは\n彫刻好きが高じて\nついにはコレクションしてしまう\n美術館のオーナータイプです。\n気に入った作品は\n手元においておきたくなり、\n手に入れたら日がな一日眺めていることもしばしば。\n脱出ゲームでは取得したアイテムやファイルを何度も見返し、新しい発見がないか常に探しています。";
		string txt07 = "彫刻作品を20回以上鑑賞したあなたは\nマニアックな知識をもちあわせている\nベテラン彫刻家タイプです。\n興味がある事柄については誰よりも\n調査を重ね、実践・研究する努力家。\n手先が器用で\n立体的にものごとが見れます。\n脱出ゲームでは詰まってしまっても\nズルはせずに、時間がかかっても自分で\n解決できる力を持っています。";
		string txt08 = "彫刻作品を35回以上鑑賞したあなたは\rもう彫刻作品の鑑定ができるレベル！\n彫刻の鑑定人タイプです。\n彫刻作品の隅から隅まで調査し異常がないかチェックするその姿はまさしく鑑定人。\n作品表面の細かな傷を見るだけで彫刻家がどのようにして作ったのかを\n頭の中で再現できるほど。\n脱出ゲームではこれ以上ないほどに周囲を調べ、隠れた要素がないか探し出すことに注力しています。\n";


			
		switch (type) 
		{
		case 1:		//絵画好きタイプ
			text = txt01;
			break;
			
		case 2:		//絵画美術館のオーナータイプ
			text = txt02;
			break;
			
		case 3:		//絵画の研究者タイプ
			text = txt03;
			break;
			
		case 4:		//絵画の鑑定人タイプ
			text = txt04;
			break;
			
		case 5:		//彫刻好きタイプ
			text = txt05;
			break;
			
		case 6:		//彫刻美術館のオーナータイプ
			text = txt06;
			break;
			
		case 7:		//ベテラン彫刻家タイプ
			text = txt07;
			break;
			
		case 8:		//彫刻の鑑定人タイプ
			text = txt08;
			break;

			
		}

		return text;


	}


	/// <summary>
	/// Plays the menu sound and removes the whole result popup.
	/// </summary>
	public void OnClose()
	{
		SoundManager.Instance.PlaySE(define.SoundMenuCommon);
		Destroy(this.gameObject);
	}

}
