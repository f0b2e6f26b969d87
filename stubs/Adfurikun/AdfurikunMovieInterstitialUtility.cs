// Stand-in for the Adfurikun movie interstitial plug-in component: logs the request (src has no handler for it).
using UnityEngine;

public class AdfurikunMovieInterstitialUtility : MonoBehaviour
{
    // The plug-in keeps its object across scenes.
    void Awake() => DontDestroyOnLoad(gameObject);

    public static int Played;

    static AdfurikunMovieInterstitialUtility() { Engine.Resetting += () => Played = 0; }

    public void playMovieInterstitial()
    {
        Played++;
        Debug.Log("[Adfurikun] playMovieInterstitial");
    }
}
