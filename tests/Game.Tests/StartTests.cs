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
        EngineLoop.Run(1f);
        Assert.True(ViewManager.Instance.SplashScreen.activeSelf);
        Assert.DoesNotContain("View", Play.Show());
        EngineLoop.Run(1f);
        Assert.False(ViewManager.Instance.SplashScreen.activeSelf);
        Assert.StartsWith("LoadingView: ", Play.Show());
        Assert.Contains("loadingTextLabel=\"Loading\"", Play.Show());
        var dots = Enumerable.Range(0, 4).Select(i => { EngineLoop.Run(0.2f); return GameScene.Active(typeof(LoadingView))[0].GetComponentsInChildren<UILabel>().First(l => l.name == "loadingDotLabel").text; }).ToList();
        Assert.Equal(4, dots.Distinct().Count());
        Assert.Contains(EngineLoop.SceneObjects, g => g.name == "Character17(Clone)" && g.transform.parent.parent == ViewManager.Instance.LoadingScreen.transform);

        EngineLoop.Run(3.5f);
        Assert.False(ViewManager.Instance.LoadingScreen.activeSelf);
        Assert.StartsWith("GameView: ", Play.Show());
        Assert.Contains("description=\"Tap to climb, swipe to switch sides\"", Play.Show());
        Assert.Equal((Color)new Color32(150, 170, 200, 255), RenderSettings.ambientLight);
    }

    [Fact]
    public void Each_view_is_reached_by_its_buttons_and_goes_back()
    {
        Play.Start();
        Play.Do("click GameView.OnSelectCharacterButton");
        Assert.StartsWith("CharactersSelectorView:", Play.Show());
        Play.Do("click CharactersSelectorView.OnBackButtonClick");
        Assert.StartsWith("GameView:", Play.Show());
        Play.Do("click GameView.OnSettingsButton");
        Assert.StartsWith("SettingsView:", Play.Show());
        Play.Do("click SettingsView.OnBackEvent");
        Assert.StartsWith("GameCompleteView:", Play.Show());
        Play.Do("click GameCompleteView.OnSettingsEvent");
        Assert.StartsWith("SettingsView:", Play.Show());
        Play.Do("click SettingsView.OnPlayButton");
        Assert.StartsWith("LoadingView:", Play.Show());
        Play.Do("wait 1.5");
        Assert.StartsWith("GameView:", Play.Show());
    }

    [Fact]
    public void A_whole_session_keeps_score_best_and_crystals_right_on_every_screen()
    {
        Play.Start();
        SettingsManager.Instance.settings.saveMeScoreMin = 1;
        Play.Do("tap", "wait 6");
        Assert.Contains("\nSaveMeView:", Play.Show());
        Assert.Contains("score=1 best=1 crystals=0", Play.Show());
        Play.Do("click SaveMeView.OnYesButtonClick", "wait 3");
        Assert.StartsWith("GameView: scoreValueText=\"1\" bestScoreValueText=\"1\" crystalValueText=\"0\"", Play.Show());
        for (int i = 0; i < 30 && !Play.Show().StartsWith("GameCompleteView"); i++)
        {
            Play.Do("tap", "wait 1");
        }
        string result = Play.Show();
        int score = ScoreManager.score;
        int crystals = CoinsController.Instance.countOfCoins;
        Assert.True(score > 1);
        Assert.StartsWith("GameCompleteView: crystalLabel=\"" + crystals + "\" scoreLabel=\"" + score + "\" bestScoreLabel=\"" + score + "\"", result);

        Play.Do("click GameCompleteView.OnPlayEvent", "wait 2");
        Assert.StartsWith("GameView: scoreValueText=\"0\" bestScoreValueText=\"" + score + "\"", Play.Show());
        Assert.Contains("crystalValueText=\"" + CoinsController.Instance.countOfCoins + "\"", Play.Show());
        Play.Do("tap", "wait 1");
        Assert.Contains("score=1 best=" + score, Play.Show());
    }

    [Fact]
    public void The_game_starts_on_the_game_view_and_a_restart_keeps_state()
    {
        Play.Start();
        Assert.Contains("GameView:", Play.Show());
        Play.Do("tap", "wait 1");
        Assert.Contains("score=1 best=1", Play.Show());
        for (int i = 0; i < 30 && !Play.Show().StartsWith("GameCompleteView"); i++)
        {
            Play.Do("tap", "wait 1");
        }
        Play.Do("click GameCompleteView.OnSettingsEvent", "click SettingsView.OnClickSoundButton");
        int best = ScoreManager.highScore;
        int crystals = CoinsController.Instance.countOfCoins;
        string characters = CharactersConfig.Instance.ToJsonString();
        Assert.True(best > 1);

        string dataDir = Application.persistentDataPath;
        Fresh.Start();
        Application.persistentDataPath = dataDir;
        PlayerPrefs.ReloadFromDisk();
        GameScene.Load();
        EngineLoop.Run(0.1f);
        Assert.Equal(crystals, CoinsController.Instance.countOfCoins);
        EngineLoop.Run(5.4f);
        Assert.Contains("score=0 best=" + best, Play.Show());
        Assert.Equal(characters, CharactersConfig.Instance.ToJsonString());
        Play.Do("click GameView.OnSettingsButton");
        Assert.Contains("sound=False music=True", Play.Show());
    }
}
