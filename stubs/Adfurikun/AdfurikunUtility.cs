// Stand-in for the Adfurikun banner/interstitial plug-in component: logs and calls the game's close handler back.
using UnityEngine;

public class AdfurikunUtility : MonoBehaviour
{
    // The plug-in keeps its object across scenes.
    void Awake() => DontDestroyOnLoad(gameObject);

    public bool bannerShown;

    public void showBannerAd(int index)
    {
        bannerShown = true;
        Debug.Log("[Adfurikun] showBannerAd " + index);
    }

    public void hideBannerAd(int index)
    {
        bannerShown = false;
        Debug.Log("[Adfurikun] hideBannerAd " + index);
    }

    public void showIntersAd(GameObject target, int index)
    {
        Debug.Log("[Adfurikun] showIntersAd " + index + " (closed next frame)");
        NextFrame.Call(() => { if (target != null) target.SendMessage("AdfurikunIntersAdClose", index); });
    }
}
