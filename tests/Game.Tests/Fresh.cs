using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts as a new process would: an empty engine, the first random sequence, its own kept-state folder, no cached game singletons or listeners.
public static class Fresh
{
    /// <summary>
    /// Parallel runs are disabled because every test resets the same static state here.
    /// </summary>
    public static void Start()
    {
        EngineLoop.Reset();
        // Every test draws the same random sequence, so seeded expectations such as the box
        // outcomes hold.
        UnityEngine.Random.InitState(0);
        RewardedAdService.Available = true;
        BillingService.PaysForTests = false;
        BillingService.Owned.Clear();
        BillingService.PurchaseRequests.Clear();
        RewardedAdService.Shown.Clear();
        StoreReviewService.Pages.Clear();
        NativeShareService.Requests.Clear();
        LeaderboardService.Opened.Clear();
        LeaderboardService.Scores.Clear();
        GameAnalyticsSDK.GameAnalytics.Events.Clear();
        foreach (Type type in new[] { typeof(CharactersConfig), typeof(CharacterSkinsConfig), typeof(InfoSettings), typeof(AchievementsManager) })
        {
            // Clearing the cached singletons makes the next access build a new one; GetField gives
            // null for a type without this field, and SetValue then throws.
            type.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
        // A new process has no listeners: drop the game's static event handlers left by the destroyed objects.
        foreach (FieldInfo field in typeof(ViewManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
        {
            Delegate handlers = (Delegate)field.GetValue(null);
            // Handlers with no UnityEngine.Object target, static ones included, are kept;
            // Aggregate starting from null leaves the field null when none remain.
            field.SetValue(null, handlers?.GetInvocationList().Where(d => !(d.Target is UnityEngine.Object)).Aggregate((Delegate)null, Delegate.Combine));
        }
        // A new folder on every call, so no kept state passes from one test to the next.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Application.persistentDataPath);
        // Prefs are read from the empty folder.
        PlayerPrefs.ReloadFromDisk();
    }
}
