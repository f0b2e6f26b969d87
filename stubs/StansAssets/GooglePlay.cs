// Stand-in for Stan's Assets Google Play sign-in and achievements (GooglePlayConnection, GooglePlayManager).
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTING, STATE_CONNECTED }

public class GooglePlayConnectionResult
{
    public bool IsSuccess;
    public int code;
}

public class GooglePlayConnection : SA.Common.Pattern.Singleton<GooglePlayConnection>
{
    public static GPConnectionState State { get; private set; }
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

    static GooglePlayConnection()
    {
        Engine.Resetting += () => { State = GPConnectionState.STATE_DISCONNECTED; ActionConnectionResultReceived = null; };
    }

    /// <summary>
    /// Connects at once and fires the result within this call; the plug-in's connection completes
    /// asynchronously.
    /// </summary>
    public void Connect()
    {
        Debug.Log("[GooglePlay] Connect: connected");
        State = GPConnectionState.STATE_CONNECTED;
        ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult { IsSuccess = true });
    }
}

public class GooglePlayManager : SA.Common.Pattern.Singleton<GooglePlayManager>
{
    public static readonly List<string> UnlockedAchievements = new List<string>();
    public static int AchievementsUIShown;

    static GooglePlayManager()
    {
        Engine.Resetting += () => { UnlockedAchievements.Clear(); AchievementsUIShown = 0; };
    }

    public void UnlockAchievementById(string id)
    {
        Debug.Log("[GooglePlay] UnlockAchievement " + id);
        if (!UnlockedAchievements.Contains(id)) UnlockedAchievements.Add(id);
    }

    public void ShowAchievementsUI()
    {
        Debug.Log("[GooglePlay] ShowAchievementsUI");
        AchievementsUIShown++;
    }
}
