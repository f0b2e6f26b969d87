/*
 * Drives the title screen. Setup in Start runs only when the scene was entered with the
 * define.SceneOptTop parameter. It stops music, starts the top BGM, adds the title prefab and a
 * fade-in under UICanvas, and calls an interstitial ad three seconds later. The public methods
 * handle the title actions: continuing, opening the shop popup, starting a new game from reset
 * data, and loading a save slot. Most of them find UICanvas by name and defer their work with
 * UniRx timers.
 */
using UnityEngine;
using UnityEngine.UI;

using UniRx;
using System;


public class TitleManager : MonoBehaviour {
    private void Start()
    {
        string fromSceneName = GlobalObject.getInstance().StringParam;
        
        // Any other parameter leaves the scene without title setup.
        if (fromSceneName.Equals (define.SceneOptTop)) {
			InitSetting ();
			CreateTitlePrefab ();
			FadeIn ();
            
            Observable
                .Timer(TimeSpan.FromSeconds(3))
                .Subscribe(_ => GameObject.Find("AdfurikunUtility").GetComponent<AdfurikunManager>().ShowAdfurikunIntersAd(0, string.Empty));
		}
	}
    
	
	void InitSetting()
    {
		GameData.Instance.CanTouchFlg = false;
        GameData.Instance.CanPushUIFlg = false;
		SoundManager.Instance.StopBGM ();
		SoundManager.Instance.StopRoomBGM ();
		// Both music channels were just stopped, so PlayRoomBGM takes its not-playing branch and
		// starts the top BGM at volume 1 when IsBGM is on.
		SoundManager.Instance.PlayRoomBGM (define.SoundTopBGM, 1);
	}

	void FadeIn ()
    {
		GameObject prefab = Instantiate (Resources.Load<GameObject> ("Prefabs/Common/PREFAB_LONG_FADE_IN"), Vector3.zero, Quaternion.identity) as GameObject;
		prefab.name = "PREFAB_LONG_FADE_IN";
		// Passing false keeps the prefab's local layout inside the canvas instead of its world
		// position.
		prefab.transform.SetParent (GameObject.Find ("UICanvas").transform, false);	
	}	

	void CreateTitlePrefab ()
    {
		GameObject prefab = Instantiate (Resources.Load<GameObject> ("Prefabs/Title/TitlePrefab"), Vector3.zero, Quaternion.identity) as GameObject;
		prefab.name = "TitlePrefab";
		prefab.transform.SetParent (GameObject.Find ("UICanvas").transform, false);
	}

    	public void StartContinue () 
	{   
        // A DUMMY object sits under UICanvas for 2.5 s. Then EventManager on this same GameObject
        // runs InitSetting and the dummy is destroyed.
        GameObject dummyEffect = Instantiate(Resources.Load<GameObject>("Prefabs/Common/DUMMY"), Vector3.zero, Quaternion.identity) as GameObject;
        dummyEffect.name = "DUMMY";
        dummyEffect.transform.SetParent(GameObject.Find("UICanvas").transform, false);
        
        Observable
        .Timer(TimeSpan.FromSeconds(2.5))
        .Subscribe(_ => {
            GetComponent<EventManager>().InitSetting();
            Destroy(dummyEffect);
        });
	}	
	
	public void DisplayShop()
	{
		GameObject prefab = Instantiate (Resources.Load<GameObject> ("Prefabs/UI/HintPop"), Vector3.zero, Quaternion.identity) as GameObject;		
		prefab.transform.SetParent (GameObject.Find ("UICanvas").transform, false);
		prefab.name = "HintPop";
        prefab.GetComponent<HintScript >().OnShop();
	}
	
	public void StartNewGame () 
	{
        // 新規データをリロード
		SoundManager.Instance.FadeOut ();
        SoundManager.Instance.PlaySE (define.SoundOpenMenu, 1);
        // Game data and free magatama data are reset before the scene change, so the new game
        // starts from them.
        GameData.Instance.InitAllData();
		GameData.Instance.InitFreeMagatamaData();

		GameObject prefab = Instantiate (Resources.Load<GameObject> ("Prefabs/Common/PREFAB_FADE_OUT"), Vector3.zero, Quaternion.identity) as GameObject;
		prefab.name = "FADE_OUT";
		prefab.transform.SetParent (GameObject.Find ("UICanvas").transform, false);
	
        // The two-second wait lets the fade-out overlay play before the game scene loads with the
        // new-game option.
        Observable.Timer(TimeSpan.FromSeconds(2))
            .Subscribe(_ => GlobalObject.LoadLevelWithString(define.SceneNameGame, define.SceneOptNewGame));
	}
    
    // Saveデータを読み込み
    public void LoadSaveData () 
	{
        // もしセーブデータが読み込めなければ
        if(GameData.Instance.LoadSlot() == false)
        {
            // ポップアップ表示
            GameObject prefab = Instantiate (Resources.Load<GameObject>("Prefabs/Title/SaveLoadErrorPop"), Vector3.zero, Quaternion.identity) as GameObject;
            // The error popup is shown and nothing else changes.
            prefab.name = "SaveLoadErrorPop";
		    prefab.transform.SetParent (GameObject.Find ("UICanvas").transform, false);
        }
        else
        {
            // On success, TitleScript.OnGameStart runs on the title prefab, the background view is
            // set, and the panorama sphere is refreshed.
            GameObject.Find("UICanvas/TitlePrefab").GetComponent<TitleScript>().OnGameStart();
            GetComponent<EventManager>().SetBackgroundView();
            // 念の為2回
            GetComponent<EventManager>().SetBackgroundView();
            GameObject.Find("PanoramaView/InSphere").GetComponent<InSphareManager>().SetInSphare();
        }
	}
    
}
