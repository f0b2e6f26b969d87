/*
 * Plays an ambient sound, chosen at random for the current place, every 40 to 60 seconds. sec is a
 * countdown in which -1 means idle: InitSetting arms it, and Update counts it down by frame time.
 * On reaching zero, Update rearms the countdown before calling PlaySound, so once armed the cycle
 * repeats for the object's lifetime. PlaySound stays silent while touch or UI input is disabled,
 * but the next interval is already set.
 */
using UnityEngine;
using UniRx;

public class RandomSoundManager : MonoBehaviour {

	/// <summary>
	///  ランダム秒数
	/// </summary>
	public float sec = -1;

	// Use this for initialization
	void Start () {
	
	}

    public void InitSetting()
    {
        SetRundomSec();
    }

    // Update is called once per frame
    void Update () {
	
		// A negative sec means no countdown is running, so nothing happens before InitSetting.
		if(0 <= sec)
        {
			sec -= Time.deltaTime;

			// Overshoot is dropped. With sec at 0.01 and a 0.02 s frame, sec reaches -0.01 and the
			// next wait starts fresh at 40 to 60 seconds.
			if (sec <= 0)
            {
				sec = -1;
                SetRundomSec();
                PlaySound();
            }
				
        }
	}

    public void SetRundomSec()
    {
        // The float overload of Random.Range can return either end of the range.
        sec = Random.Range(40f, 60f);
    }

    private void PlaySound()
    {

        if (!GameData.Instance.CanTouchFlg)
            return;

        if (!GameData.Instance.CanPushUIFlg)
            return;

        if (GameData.Instance.GetNowPlaceKey().Equals("Warehouse"))
        {
            // In Warehouse no sound plays until FLG_ESCAPE_PLAYROOM is set.
            if (!GameData.Instance.GetEventFlg("FLG_ESCAPE_PLAYROOM"))
                return;

            // Integer Random.Range excludes its upper bound, so this yields 0 or 1 with even
            // chance. Crucifixion's Range(0, 3) splits three ways instead.
            int rand = Random.Range(0, 2);
            if (rand == 0)
            {
                SoundManager.Instance.PlayRandomSE("302", 0.3f);
            }
            else
            {
                SoundManager.Instance.PlayRandomSE(define.SoundChild, 0.3f);
            }
        }
        else if (GameData.Instance.GetNowPlaceKey().Equals("Playroom"))
        {
            int rand = Random.Range(0, 2);
            if (rand == 0)
            {
                SoundManager.Instance.PlayRandomSE(define.SoundChild, 0.8f);
            }
            else
            {
                SoundManager.Instance.PlayRandomSE("310", 0.8f);
            }

        }
        else if (GameData.Instance.GetNowPlaceKey().Equals("Dogroom"))
        {
            int rand = Random.Range(0, 2);
            if (rand == 0)
            {
                SoundManager.Instance.PlayRandomSE("334", 0.8f);
            }
            else
            {
                SoundManager.Instance.PlayRandomSE(define.SoundPut, 0.8f);
            }

        }
        else if (GameData.Instance.GetNowPlaceKey().Equals("Crucifixion"))
        {
            int rand = Random.Range(0, 3);
            if (rand == 0)
            {
                SoundManager.Instance.PlayRandomSE("324", 0.4f);
            }
            else if(rand == 1)
            {
                SoundManager.Instance.PlayRandomSE("200", 0.4f);
            }
            else
            {
                SoundManager.Instance.PlayRandomSE("325", 0.5f);
            }
        }
        else if (GameData.Instance.GetNowPlaceKey().Equals("Portrait"))
        {
            int rand = Random.Range(0, 2);
            if (rand == 0)
            {
                // Room music stops while this sound plays, and "329" starts eight seconds later
                // only if the place is still Portrait then.
                SoundManager.Instance.StopRoomBGM();
                SoundManager.Instance.PlayRandomSE("330", 0.8f);
                Observable.Timer(System.TimeSpan.FromSeconds(8)).Subscribe(_ =>
                {
                    //タイム経過してまたPlaceが同じなら
                    if (GameData.Instance.GetNowPlaceKey().Equals("Portrait"))
                           SoundManager.Instance.PlayRoomBGM("329", 0.3f);
                });
            }
            else
            {
                SoundManager.Instance.PlayRandomSE("333", 0.8f);
            }
        }
        else if (GameData.Instance.GetNowPlaceKey().Equals("ExhibitionI"))
        {
            int rand = Random.Range(0, 2);
            if (rand == 0)
            {
                SoundManager.Instance.PlayRandomSE("340", 0.8f);

            }
            else
            {
                SoundManager.Instance.PlayRandomSE("341", 0.8f);
            }
        }
        else if (GameData.Instance.GetNowPlaceKey().Equals("ExhibitionII"))
        {
            int rand = Random.Range(0, 2);
            if (rand == 0)
            {
                SoundManager.Instance.PlayRandomSE("340", 0.8f);
            }
            else
            {
                SoundManager.Instance.PlayRandomSE("310", 0.6f);
            }
        }
    }

}
