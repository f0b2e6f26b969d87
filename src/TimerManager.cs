/*
 * Counts time since GameData.ADsTime and sets IsDisplayAds once that exceeds 900 seconds. Start
 * seeds the count from the wall clock, and Update continues it with Time.time. A second value of
 * -1 marks the wait as done until SetRecoveryTime restarts it from zero.
 */
using UnityEngine;

public class TimerManager : MonoBehaviour {
    private float second;
    private float RECOVERY_TIME = 900f; 
    float start_time;
    bool isCalculate = false;

    // Use this for initialization
    void Start () {
        start_time = Time.time;
        CalculateRocoveryTime();
    }
	
	// Update is called once per frame
	void Update () {

        if (!isCalculate)
            return;

        //二回目以上のリセット待ち時間
        if (second != -1)
        {
            second = Time.time - start_time;
            if (RECOVERY_TIME < second)
            {
                GameData.Instance.IsDisplayAds = true;
                //reset
                second = -1;
            }
        }
    }

    public void SetRecoveryTime()
    {
        start_time = Time.time;
        second = Time.time - start_time;
    }

    private void CalculateRocoveryTime()
    {
        float resetTime = 0.0f;
        System.TimeSpan span = System.DateTime.Now - GameData.Instance.ADsTime;
        resetTime = (float)span.TotalSeconds;
        second = resetTime;
        // Back-dates start_time so Update carries on from the wall-clock gap. If 300 s have passed
        // since ADsTime, 600 s remain.
        start_time = Time.time - resetTime;
        if (RECOVERY_TIME < second)
        {
            GameData.Instance.IsDisplayAds = true;
            //reset
            second = -1;
        }
        isCalculate = true;

    }

}
