/*
 * Gives an event prefab actions that work on the Manager's EventManager, sound, vibration, the
 * shop UI or the prefab itself, several of them ending by destroying the prefab.
 */
using UnityEngine;

//プレハブをDestroyするだけのスクリプト
public class EventPrefabScript : MonoBehaviour
{
    public void DestoryPrefab()
    {
        Destroy(this.gameObject);
    }

    public void DestoryPrefabAndNextEvent()
    {
        GameObject.Find("Manager").GetComponent<EventManager>().AdvanceEvent();
        // The event is advanced before the prefab is destroyed; Destroy only takes effect at the
        // end of the frame.
        Destroy(this.gameObject);
    }

    public void NextEvent()
    {
        GameObject.Find("Manager").GetComponent<EventManager>().AdvanceEvent();
    }

    public void PlaySE(string seName)
    {
        SoundManager.Instance.PlaySE(seName , 1f);
    }

    public void VibrateEvent(float time)
    {
        // Does nothing when vibration is turned off in GameData.
        if (!GameData.Instance.IsVIBRATE) return;
        Handheld.Vibrate();
        VibrateScript.vibrate(5);
    }

    public void ShakeCamera()
    {
        GameObject.Find("Manager").GetComponent<EventManager>().ShakeCamera("2");
    }

    public void EndRandomEvent()
    {
        // Restores touch and UI input before removing the prefab.
        GameData.Instance.CanTouchFlg = true;
		GameData.Instance.CanPushUIFlg = true;
        Destroy(this.gameObject);
    }

    public void OnShop()
    {
        GameObject.Find("UICanvas").GetComponent<UIManager>().DisplayShop();
        // Only when a PREFAB_PUZZLE object exists does it switch the main camera on and start
        // EVENT_BACK_BLOCK_PUZZLE, and only if SetEvent accepts that event.
        if(null != GameObject.Find("PREFAB_PUZZLE"))
        {
            GameObject.Find("Manager").GetComponent<EventManager>().SetMainCamera(true);
            if(GameObject.Find("Manager").GetComponent<EventManager>().SetEvent("EVENT_BACK_BLOCK_PUZZLE"))
            {
                GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
            }
        }
        Destroy(this.gameObject);
    }

    public void OnMovieAd()
    {
        GameObject.Find("AdfurikunMovieInterstitialUtility").GetComponent<AdfurikunMovieInterstitialUtility>().playMovieInterstitial();
    }
}
