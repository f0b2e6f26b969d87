/*
 * Holds per-platform app IDs, serializable for Unity's inspector.
 */
using UnityEngine;

[System.Serializable]
public class AdfurikunMovieInterstitialAdConfig
{
    public string iPhoneAppID;
    public string androidAppID;
}
