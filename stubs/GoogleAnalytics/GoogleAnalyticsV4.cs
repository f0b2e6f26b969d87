// Stand-in for the Google Analytics V4 Unity plug-in (GoogleAnalyticsV4 and its hit builders): hits are logged and kept.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    // The plug-in keeps its object across scenes.
    void Awake() => DontDestroyOnLoad(gameObject);

    // Every hit sent, e.g. "event Hint/Release/No:4/1" or "screen SCENE_OP"; for tests and the host.
    public static readonly List<string> Hits = new List<string>();

    static GoogleAnalyticsV4() { Engine.Resetting += Hits.Clear; }

    public void LogEvent(EventHitBuilder b) => Add("event " + b.category + "/" + b.action + "/" + b.label + "/" + b.value);

    public void LogScreen(AppViewHitBuilder b) => Add("screen " + b.screenName);

    static void Add(string hit)
    {
        Hits.Add(hit);
        Console.WriteLine("[GA] " + hit);
    }
}

public class EventHitBuilder
{
    internal string category, action, label;
    internal long value;
    public EventHitBuilder SetEventCategory(string v) { category = v; return this; }
    public EventHitBuilder SetEventAction(string v) { action = v; return this; }
    public EventHitBuilder SetEventLabel(string v) { label = v; return this; }
    public EventHitBuilder SetEventValue(long v) { value = v; return this; }
}

public class AppViewHitBuilder
{
    internal string screenName;
    public AppViewHitBuilder SetScreenName(string v) { screenName = v; return this; }
}
