/*
 * Drives the menus with the Play helper's command strings and checks the scene text that
 * GameScene.Show returns. It covers settings switches kept across a restart, the credits list and
 * its scrolling, pause and its countdown, the back key on each view, the debug settings editor,
 * analytics event names, and the expand menu. Object finds a scene object by name, Count counts
 * active components of a type, and MusicPlays reads the music AudioSource. The waits in the
 * commands are sized to the game's own animation and countdown times, so the asserts depend on
 * them.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Events = GameAnalyticsSDK.GameAnalytics;

public class MenuTests
{
    /// <summary>
    /// Takes the first match, so a duplicate name picks whichever object EngineLoop lists first; if
    /// there is no match, First throws.
    /// </summary>
    private static GameObject Object(string name)
    {
        return EngineLoop.SceneObjects.First(g => g.name == name);
    }

    private static int Count(Type type)
    {
        return GameScene.Active(type).Length;
    }

    private static bool MusicPlays
    {
        get { return Object("musicSource").GetComponent<AudioSource>().isPlaying; }
    }

    [Fact]
    public void Settings_switches_are_kept_across_starts_and_restore_finds_nothing_unpaid()
    {
        Play.Start();
        Assert.True(MusicPlays);
        Play.Do("click GameView.OnSettingsButton", "click SettingsView.OnClickSoundButton", "click SettingsView.OnClickMusicButton", "click SettingsView.OnClickNotificationButton");
        Assert.Contains("sound=False music=False notifications=False", Play.Show());
        Assert.False(MusicPlays);
        // A restore with nothing bought leaves only the one character that is available from the
        // start.
        Play.Do("click SettingsView.OnRestoreClick");
        Assert.Equal(1, CharactersConfig.Instance.GetAvailableCharactersCount());

        // Restarts on the same prefs folder. The switches read back as off, so the music stays
        // silent until it is toggled again.
        Play.Start(fresh: false);
        Assert.False(MusicPlays);
        Play.Do("click GameView.OnSettingsButton", "click SettingsView.OnClickMusicButton");
        Assert.Contains("sound=False music=True notifications=False", Play.Show());
        Assert.True(MusicPlays);
    }

    [Fact]
    public void Credits_list_the_shipped_developers_with_the_version_and_scroll_also_when_reopened()
    {
        Play.Start();
        // an entry with no employment
        InfoSettings.Instance.developerInfo.Insert(0, new DeveloperInfo { name = "Sound" });
        Play.Do("click GameView.OnSettingsButton", "click SettingsView.OnAboutViewOpen");
        string show = Play.Show();
        foreach (string name in new[] { "Sound", "Game design", "Programming", "Art" })
        {
            Assert.Contains("nameNameLabel=\"" + name + "\"", show);
        }
        Assert.Contains("nameLastNameLabel=\"Version " + Version.BundleVersion + " (" + Version.BuildNumber + ")\"", show);
        // No placeholder text may be left in any label.
        Assert.DoesNotContain("###", show);
        Transform content = ViewManager.Instance.AboutView.scrollView.transform;
        float y = content.localPosition.y;
        // One second of play must move the content up by more than 50 units.
        Play.Do("wait 1");
        Assert.True(content.localPosition.y > y + 50);

        Play.Do("click AboutView.OnBackButton");
        Assert.Contains("SettingsView:", Play.Show());
        Play.Do("click SettingsView.OnAboutViewOpen");
        // Reopening must leave five items rather than add a second set to the first one.
        Assert.Equal(5, Count(typeof(CreditItem)));
        y = content.localPosition.y;
        Play.Do("wait 1");
        Assert.True(content.localPosition.y > y + 50);
    }

    [Fact]
    public void Pause_stops_time_and_continue_counts_down_before_the_run_goes_on()
    {
        Play.Start();
        // Before the first tap, the pause button shows no pause panel.
        Play.Do("click GameView.OnPause");
        Assert.DoesNotContain("PausePanel", Play.Show());

        // Once a tap has started the run, pausing freezes Time.time through two seconds of
        // waiting.
        Play.Do("tap", "wait 0.5", "click GameView.OnPause");
        float time = Time.time;
        Play.Do("wait 2");
        Assert.Equal(time, Time.time);
        Assert.Contains("PausePanel: \n", Play.Show());
        Assert.Contains("timeScale=0", Play.Show());
        // Each 0.7-second wait moves the label down by one. A final second ends the countdown and
        // restores timeScale 1.
        Play.Do("click PauseController.OnClickContinueGame");
        Assert.Contains("WaitLabel=\"3\"", Play.Show());
        Play.Do("wait 0.7");
        Assert.Contains("WaitLabel=\"2\"", Play.Show());
        Play.Do("wait 0.7");
        Assert.Contains("WaitLabel=\"1\"", Play.Show());
        Play.Do("wait 1");
        Assert.DoesNotContain("PausePanel", Play.Show());
        Assert.Contains("timeScale=1", Play.Show());
        Assert.True(Time.time > time);

        // Escape pauses during a run, and a second escape acts like Continue by starting the
        // countdown.
        Play.Do("key escape");
        Assert.Contains("timeScale=0", Play.Show());
        Play.Do("key escape");
        Assert.Contains("WaitLabel=\"3\"", Play.Show());
    }

    [Fact]
    public void The_back_key_does_on_each_view_what_the_back_button_controller_says_and_the_settings_play_button_starts_a_run()
    {
        Fresh.Start();
        GameScene.Load();
        // Escape is pressed 2 seconds after loading, sooner than Play.Start waits. The game must
        // not quit and must still reach GameView.
        EngineLoop.Run(2f);
        Play.Do("key escape");
        EngineLoop.Run(3.4f);
        Assert.False(Application.QuitRequested);
        Assert.Contains("GameView:", Play.Show());

        // Each escape steps back one view: selector to GameView, about to settings, settings to
        // the complete view. While the gift view is shown, escape keeps the complete view; from
        // there it goes to loading and then back to GameView.
        Play.Do("click GameView.OnSelectCharacterButton", "key escape");
        Assert.StartsWith("GameView:", Play.Show());
        Play.Do("click GameView.OnSettingsButton", "click SettingsView.OnAboutViewOpen", "key escape");
        Assert.StartsWith("SettingsView:", Play.Show());
        Play.Do("key escape");
        Assert.StartsWith("GameCompleteView:", Play.Show());
        ViewManager.Instance.ShowGiftView();
        Play.Do("wait 0.1", "key escape");
        Assert.StartsWith("GameCompleteView:", Play.Show());
        Play.Do("key escape");
        Assert.StartsWith("LoadingView:", Play.Show());
        Play.Do("key escape", "wait 2");
        Assert.StartsWith("GameView:", Play.Show());
        Play.Do("click GameView.OnSettingsButton", "key escape", "click GameCompleteView.OnSettingsEvent");
        Assert.StartsWith("SettingsView:", Play.Show());
        Play.Do("click SettingsView.OnPlayButton", "wait 2");
        Assert.StartsWith("GameView:", Play.Show());

        // On GameView during play, escape requests a quit.
        Play.Do("key escape");
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void Debug_settings_list_every_shown_setting_and_an_edit_changes_the_running_setting()
    {
        Play.Start();
        // Counts the Settings fields marked ShowField; the debug view must build one SettingField
        // for each of them.
        int shown = typeof(Settings).GetFields().Count(f => f.IsDefined(typeof(ShowField)));
        Play.Do("click GameView.OnSettingsButton");
        GameObject debugView = Object("SettingsDebugView");
        debugView.SetActive(true);
        Play.Do("wait 0.1");
        SettingField[] fields = GameScene.Active(typeof(SettingField)).Cast<SettingField>().ToArray();
        Assert.Equal(shown, fields.Length);
        Assert.Contains("fieldLabelText=\"CameraDistance\"", Play.Show());
        SettingField distance = fields.First(f => f.fieldLabelText.text == "CameraDistance");
        Assert.Equal(SettingsManager.Instance.CameraDistance.ToString(), distance.inputField.value);
        // Assigning the input's value is enough to change the running setting; there is no submit
        // step.
        distance.inputField.value = "25.5";
        Assert.Equal(25.5f, SettingsManager.Instance.CameraDistance);

        // Leaving by the back button or by escape must destroy every SettingField, not just hide
        // the view.
        Play.Do("click SettingsDebugView.OnBackButton");
        Assert.Equal(0, EngineLoop.SceneObjects.Count(g => g.GetComponent<SettingField>() != null));
        debugView.SetActive(true);
        Play.Do("wait 0.1", "key escape");
        Assert.False(debugView.activeInHierarchy);
        Assert.Equal(0, EngineLoop.SceneObjects.Count(g => g.GetComponent<SettingField>() != null));
    }

    [Fact]
    public void Game_events_reach_analytics_under_the_names_and_values_the_game_gives_them()
    {
        Play.Start();
        // Dies, opens the gift tile, forces the gift and waits, then checks the analytics strings
        // recorded along the way.
        Play.Die();
        Play.Do("click TileComponent.OnClickEvent", "wait 1", "click GiftView.OnClickGiftForse", "wait 4");
        Assert.Contains("design FreeGift:Open:01", Events.Events);
        Assert.Contains("design Crystals:Earned = " + SettingsManager.Instance.settings.giftRewardFirstGameTiers, Events.Events);
        // text values name the event, numbers are its values
        GameAnalyticsManager.Instance.LogEvent("Shop", new System.Collections.Generic.Dictionary<string, string> { { "item", "box" }, { "place", "menu" }, { "price", "100" } });
        // The expected name is the event name, the place value and the numeric key, with the
        // number as the event's value.
        Assert.Contains("design Shop:menu:price = 100", Events.Events);
    }

    [Fact]
    public void The_expand_menu_opens_and_closes_its_buttons_and_a_tap_closes_it()
    {
        Play.Start();
        Vector3 menu = Object("ExtendMenu").transform.localPosition;
        // After two clicks and half a second of waiting, three buttons stand below the menu.
        Play.Do("click ExtendMenu.OnClickExpendButton", "click ExtendMenu.OnClickExpendButton", "wait 0.5");
        MonoBehaviour[] buttons = GameScene.Active(typeof(ButtonScript));
        Assert.Equal(3, buttons.Length);
        for (int i = 0; i < 3; i++)
        {
            // Button i sits (i+1)*130 units below the menu: 130, 260 and 390.
            Assert.Equal(menu + new Vector3(0, -130, 0) * (i + 1), buttons[i].transform.localPosition);
        }
        Play.Do("click ExtendMenu.OnClickExpendButton", "wait 0.5");
        Assert.Equal(0, Count(typeof(ButtonScript)));

        // A tap closes the open menu and also removes the ExtendMenu itself.
        Play.Do("click ExtendMenu.OnClickExpendButton", "tap");
        Assert.Equal(0, Count(typeof(ButtonScript)));
        Assert.Equal(0, Count(typeof(ExtendMenu)));
    }
}
