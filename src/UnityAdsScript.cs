/*
 * Shows a rewarded video ad and adds one free magatama through GameData only when the video is
 * watched to the end. Before showing, ShowRewardVideo records the ad state and time in GameData
 * and asks TimerManager to set the recovery time, so these updates happen whatever the ad's
 * result.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsScript : MonoBehaviour
{


    [SerializeField]
    private string AndroidAppId;

    [SerializeField]
    private string IOSAppId;
    
    // Use this for initialization
    void Start ()
    {
        Advertisement.Initialize (AndroidAppId, false);
    }
    
    public void ShowRewardVideo (){
        GameData.Instance.IsAds = true;
        GameData.Instance.IsDisplayAds = false;
        GameData.Instance.ADsTime = System.DateTime.Now;

        GameObject.Find("GameData").GetComponent<TimerManager>().SetRecoveryTime();

        Advertisement.Show ("rewardedVideo", new ShowOptions {
            resultCallback = result => {
                // Only ShowResult.Finished grants the reward; any other result is only logged.
                if (result == ShowResult.Finished) {
                    // ガチャ勾玉付与
                    GameData.Instance.AddFreeMagatama(1);
                    
                }
                Debug.Log("re:" + result);
            }
        });
    }

    public bool CanShowingAds()
    {
        return Advertisement.IsReady();
    }

}
