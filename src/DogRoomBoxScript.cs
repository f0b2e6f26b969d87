/*
 * Combination box with three buttons that each step through eight colors. Each press updates that
 * button's sprite and color label, and the right combination locks the buttons and starts the
 * clear event.
 */
using UnityEngine;
using UnityEngine.UI;

public class DogRoomBoxScript : MonoBehaviour
{
	/// <summary>
	/// Each button value runs from 4 to 11 and starts at 4, shown as Red.
	/// </summary>
	private int btn1 = 4;
	private int btn2 = 4;
	private int btn3 = 4;
	private bool canPush = true;

	// Use this for initialization
	void Start () 
	{
	
	}

	public void OnBtn(int no)
	{
		if (canPush == false)
		{
			return;
		}



		SoundManager.Instance.PlaySE(define.SoundChangeColor);


		int	num = 0;
		if(no == 1)
		{
			btn1 = SetBtnNo(btn1);
			num = btn1;
		}
		else if (no == 2)
		{
			btn2 = SetBtnNo(btn2);
			num = btn2;
		}
		else if (no == 3)
		{
			btn3 = SetBtnNo(btn3);
			num = btn3;
		}
		
		GameObject obj = this.transform.FindChild ("Button" + no.ToString ()).gameObject;
		// The sprite name uses the value padded to two digits, e.g. 4 gives dogroom_closet_04.
		SetAtlasSprite.SetSprite (obj, "Event/DogroomAtlas2", "dogroom_closet_" + num.ToString ("D2"));
		
	
		this.transform.FindChild ("Text" + no.ToString ()).gameObject.GetComponent<Text> ().text = GetColorText (num);

		// The solution is 7, 5 and 10, shown as Purple, Green and Gray.
		if (btn1 == 7 && btn2 == 5 && btn3 == 10)
		{
			canPush = false;
			if(GameObject.Find("Manager").GetComponent<EventManager>().SetEvent("EVENT_DOGROOM_CLEAR_BOX"))
			{
				GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
			}
		}
	}

	private int	SetBtnNo(int no)
	{
		// Wraps past 11 back to 4, e.g. 11 becomes 4.
		++no;
		if(no > 11)
		{
			no = 4;
		}

		return no;
	}

	private string	GetColorText(int no)
	{
		if(no == 4)
			return "Red";
		if(no == 5)
			return "Green";
		if(no == 6)
			return "Blue";
		if(no == 7)
			return "Purple";
		if(no == 8)
			return "Yellow";
		if(no == 9)
			return "Black";
		if(no == 10)
			return "Gray";
		if(no == 11)
			return "White";

		return string.Empty;
	}
}
