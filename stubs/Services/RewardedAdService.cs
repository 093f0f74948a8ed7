// Stand-in for the rewarded video ad networks (Unity Ads, Vungle) behind AdsController (headless: each ad is watched to the end).
using System;
using System.Collections.Generic;

public static class RewardedAdService
{
    /// <summary>Whether an ad can be had; tests may set false to play "no ad".</summary>
    public static bool Available { get; set; } = true;

    /// <summary>The network of each ad shown, in order.</summary>
    public static readonly List<string> Shown = new List<string>();

    public static bool IsReady(string network)
    {
        return Available;
    }

    public static void Show(string network, Action<bool> finished)
    {
        if (!Available)
        {
            finished(false);
            return;
        }
        Shown.Add(network);
        Console.WriteLine("[ads] rewarded ad shown (" + network + "), watched to the end");
        finished(true);
    }
}
