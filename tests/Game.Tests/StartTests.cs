/*
 * Runs a fresh start on engine time advanced in set steps and checks which screen is up, the
 * current view's text, the loading dots, where the character model sits and the game view's
 * ambient light.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void The_start_shows_the_splash_then_the_loading_view_with_the_character_then_the_game_view_with_its_theme()
    {
        Fresh.Start();
        GameScene.Load();
        // Time is run in steps so the splash is checked at 1 s and the loading view at 2 s.
        EngineLoop.Run(1f);
        Assert.True(ViewManager.Instance.SplashScreen.activeSelf);
        Assert.DoesNotContain("View", Play.Show());
        EngineLoop.Run(1f);
        Assert.False(ViewManager.Instance.SplashScreen.activeSelf);
        Assert.StartsWith("LoadingView: ", Play.Show());
        Assert.Contains("loadingTextLabel=\"Loading\"", Play.Show());
        // Four samples 0.2 s apart must all differ.
        var dots = Enumerable.Range(0, 4).Select(i => { EngineLoop.Run(0.2f); return GameScene.Active(typeof(LoadingView))[0].GetComponentsInChildren<UILabel>().First(l => l.name == "loadingDotLabel").text; }).ToList();
        Assert.Equal(4, dots.Distinct().Count());
        Assert.Contains(EngineLoop.SceneObjects, g => g.name == "Character17(Clone)" && g.transform.parent.parent == ViewManager.Instance.LoadingScreen.transform);

        // Elapsed time reaches 1 + 1 + 4 × 0.2 + 3.5 = 6.3 s.
        EngineLoop.Run(3.5f);
        Assert.False(ViewManager.Instance.LoadingScreen.activeSelf);
        Assert.StartsWith("GameView: ", Play.Show());
        Assert.Contains("description=\"Tap to climb, swipe to switch sides\"", Play.Show());
        Assert.Equal((Color)new Color32(150, 170, 200, 255), RenderSettings.ambientLight);
    }
}
