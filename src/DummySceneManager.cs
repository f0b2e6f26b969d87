/*
 * Sets CanPushUIFlg, then immediately loads the game scene with the top option.
 */
using UnityEngine;

public class DummySceneManager : MonoBehaviour {
    // Use this for initialization
    void Start ()
    {
        GameData.Instance.CanPushUIFlg = true;
        GlobalObject.LoadLevelWithString(define.SceneNameGame, define.SceneOptTop);
    }
}
