// Next-frame call queue shared by the vendor stand-ins (billing, Adfurikun, Unity Ads, Input Touches).
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class NextFrame
{
    static readonly List<(int frame, Action act)> queue = new List<(int, Action)>();

    static NextFrame()
    {
        Engine.Ticked += Run;
        Engine.Resetting += queue.Clear;
    }

    public static void Call(Action act) => queue.Add((Time.frameCount, act));

    static void Run()
    {
        var due = queue.FindAll(e => e.frame < Time.frameCount);
        queue.RemoveAll(e => e.frame < Time.frameCount);
        foreach (var e in due) e.act();
    }
}
