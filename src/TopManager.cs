/*
 * Runs the boot sequence from Start. After one second, AchievementManager on the GameData object
 * is initialized. After two seconds a fade-out overlay is added, and half a second later the game
 * scene loads with define.SceneOptTop, the parameter TitleManager.Start checks.
 */
using UnityEngine;
using UniRx;
using System;

public class TopManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Observable.Timer(TimeSpan.FromSeconds(1))
                  .Subscribe(_ => SetGameCeenter ());
        Observable.Timer(TimeSpan.FromSeconds(2))
                  .Subscribe(_ => FadeOut ());
	}

    public void SetGameCeenter()
    {
        
        GameObject.Find ("GameData").GetComponent<AchievementManager>().Init();
    }
    
    private void FadeOut()
    {
		GameObject prefab = Instantiate (Resources.Load<GameObject> ("Prefabs/Common/PREFAB_FADE_OUT"), Vector3.zero, Quaternion.identity) as GameObject;
		prefab.name = "FADE_OUT";
		prefab.transform.SetParent (GameObject.Find ("UICanvas").transform, false);
        
        Observable.Timer(TimeSpan.FromSeconds(0.5))
                  .Subscribe(_ => TransformGameScene ());
    }
    
    private void TransformGameScene()
    {
        GlobalObject.LoadLevelWithString(define.SceneNameGame, define.SceneOptTop);
    }
}
