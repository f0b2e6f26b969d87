/*
 * Settings popup that mirrors GameData's BGM, SE and vibrate flags onto ON/OFF toggle pairs and
 * writes toggle changes back to GameData. Start sets the toggles from GameData before clearing
 * isStart, and OnToggleClick reads the active toggle of the matching ToggleGroup by its name, ON
 * or OFF. The top button shows TopPopObj, whose yes answer fades out and loads another scene, and
 * the close button removes or closes the popup.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class ConfigScript : MonoBehaviour
{
    [SerializeField]
    private ToggleGroup toggleGroupBGM;
    [SerializeField]
    private ToggleGroup toggleGroupSE;
    [SerializeField]
    private ToggleGroup toggleGroupVIBRATE;

    [SerializeField]
    GameObject TopPopObj;

    /// <summary>
    /// Stays true until Start has set every toggle, so any OnToggleClick call made during that
    /// setup plays no sound.
    /// </summary>
    private	bool		isStart=true;

	void Start () 
    {
        // Each pair is set both ways so one toggle is on and the other off, matching the saved
        // flag.
        if (GameData.Instance.IsBGM)
        {
            transform.FindChild("BGM/ON").GetComponent<Toggle>().isOn = true;
            transform.FindChild("BGM/OFF").GetComponent<Toggle>().isOn = false;
        }
        else
        {
            transform.FindChild("BGM/ON").GetComponent<Toggle>().isOn = false;
            transform.FindChild("BGM/OFF").GetComponent<Toggle>().isOn = true;
        }

        if (GameData.Instance.IsSE)
        {
            transform.FindChild("SE/ON").GetComponent<Toggle>().isOn = true;
            transform.FindChild("SE/OFF").GetComponent<Toggle>().isOn = false;
        }
        else
        {
            transform.FindChild("SE/ON").GetComponent<Toggle>().isOn = false;
            transform.FindChild("SE/OFF").GetComponent<Toggle>().isOn = true;
        }

        if (GameData.Instance.IsVIBRATE)
        {
            transform.FindChild("VIBRATE/ON").GetComponent<Toggle>().isOn = true;
            transform.FindChild("VIBRATE/OFF").GetComponent<Toggle>().isOn = false;
        }
        else
        {
            transform.FindChild("VIBRATE/ON").GetComponent<Toggle>().isOn = false;
            transform.FindChild("VIBRATE/OFF").GetComponent<Toggle>().isOn = true;
        }

        SetUserID ();
		isStart=false;

    }

    /// <summary>
    /// kind must be BGM, SE or VIBRATE; any other value changes nothing but still plays the menu
    /// sound once Start is done. First() throws if the group has no active toggle, so the group
    /// needs one toggle on.
    /// </summary>
    public void OnToggleClick(string kind)
    {
        if(kind.Equals("BGM"))
        {
            string activeName = toggleGroupBGM.ActiveToggles().First().name;
            if (activeName.Equals("ON"))
            {
                GameData.Instance.IsBGM = true;
                SoundManager.Instance.PlayBGM("stop", 0);
                SoundManager.Instance.PlayRoomBGM("stop", 0);
            }
            else
            {
                // Turning BGM off stops both the main and the room track, not only the flag.
                GameData.Instance.IsBGM = false;
                SoundManager.Instance.StopBGM();
                SoundManager.Instance.StopRoomBGM();
            }
        }
        else if (kind.Equals("SE"))
        {
            string activeName = toggleGroupSE.ActiveToggles().First().name;
            if (activeName.Equals("ON"))
            {
                GameData.Instance.IsSE = true;
            }
            else
            {
                GameData.Instance.IsSE = false;
            }
        }
        else if (kind.Equals("VIBRATE"))
        {
            string activeName = toggleGroupVIBRATE.ActiveToggles().First().name;
            if (activeName.Equals("ON"))
            {
                GameData.Instance.IsVIBRATE = true;
            }
            else
            {
                GameData.Instance.IsVIBRATE = false;
            }
        }

		if(!isStart)
		{
			SoundManager.Instance.PlaySE(define.SoundMenuCommon);
		}
    }

    public void OnTop()
    {
        SoundManager.Instance.PlaySE(define.SoundOpenMenu);
        TopPopObj.SetActive(true);
    }

    public void OnInTopPopup(bool isYes)
    {
        if (isYes)
        {
            SoundManager.Instance.PlaySE(define.SoundOpenMenu);
            GameObject fadePrefab = Resources.Load<GameObject>("Prefabs/Common/PREFAB_FADE_OUT");
            var fadeObj = Instantiate(fadePrefab, Vector3.zero, Quaternion.identity) as GameObject;
            fadeObj.name = "FADE_OUT";
            fadeObj.transform.SetParent(GameObject.Find("UICanvas").transform, false);
            // The scene load waits one second after the fade-out object is added under UICanvas,
            // so the fade can run first.
            Observable.Timer(TimeSpan.FromSeconds(1.0f)).Subscribe(_ =>
            {
                GlobalObject.LoadLevelWithString(define.SceneNameBlack, "");
            });
        }
        else
        {
            SoundManager.Instance.PlaySE(define.SoundMenuCommon);
            TopPopObj.SetActive(false);
        }
    }

    public void OnClose()
    {
        //タイトルから起動している場合
        if (null != GameObject.Find("UICanvas/TitlePrefab"))
        {
            //CANVASのScriptに任せる
            Destroy(gameObject);
        }
        else
        {
            GameObject.Find("UICanvas").GetComponent<UIManager>().ClosePopup(true);
        }
    }

    /// <summary>
    /// Shows the saved user_id with a No: prefix, e.g. an id of 123 shows No:123; with no saved id
    /// the label is left empty.
    /// </summary>
    private void SetUserID()
    {
        if( PlayerPrefs.HasKey("user_id") )
        {
            transform.FindChild("UserID").GetComponent<Text>().text = "No:" + PlayerPrefs.GetString("user_id");
        }else
        {
            transform.FindChild("UserID").GetComponent<Text>().text = string.Empty;
        }
    }

}
