/*
 * Plays the tower run through Play's commands and checks each hazard and reward against the game's
 * rules. The constructor starts a fresh game and subscribes to LevelController.onGameOverAction,
 * so deaths records each game-over's DeathType in order. Dispose unsubscribes, so later tests do
 * not report into this instance. xUnit builds a new instance for each test, giving each test its
 * own list and its own started game. Tests climb with Play.ClimbTo until a wanted platform
 * arrangement appears, make one deliberate move, and then assert the death list and the Show text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The run: the tower, the jumps, the score, crystals, the hazards and the hints, played through the host's commands.
public class RunTests : IDisposable
{
    /// <summary>
    /// Filled only by OnGameOver. Tests compare it with exact arrays, so one extra game-over fails
    /// them.
    /// </summary>
    private readonly List<Enums.DeathType> deaths = new List<Enums.DeathType>();

    public RunTests()
    {
        Play.Start();
        LevelController.onGameOverAction += this.OnGameOver;
    }

    public void Dispose()
    {
        LevelController.onGameOverAction -= this.OnGameOver;
    }

    private void OnGameOver(Enums.DeathType type)
    {
        this.deaths.Add(type);
    }

    private static PlayerController Player => PlayerController.Instance;

    // a platform the character leaves without an attacker catching it
    private static bool Plain(Platform p) => !(p is TimedPlatform t && t.isPartOfAttacker);

    /// <summary>
    /// True only on the switcher's first platform, the one it starts from.
    /// </summary>
    private static bool IsSwitcherStart(Platform p) => p.isPlatformSwitcher && p.switcher.startPlatform == p;

    /// <summary>
    /// Rules out the TimedPlatform subclasses and flags used by other platform kinds, so only an
    /// ordinary TIMED platform passes.
    /// </summary>
    private static bool IsPlainTimed(Platform p) => p is TimedPlatform t && !t.isPartOfAttacker && !(p is AttackerPlatform) && !p.isPlatformSwitcher && p.platformType == Enums.PlatformType.TIMED;

    [Fact]
    public void A_level_starts_on_the_laid_tower_and_the_camera_follows()
    {
        LinkedList<Platform> tower = LevelBuilder.Instance.activePlatforms;
        Assert.True(tower.Count > 20);
        float cameraY = CameraController.Instance.transform.position.y;
        // Climbing at least four platforms must lift the camera by more than 4 units.
        Assert.True(Play.ClimbTo(p => Player.GetCountPlatformUnderPlayer() >= 4));
        Assert.True(CameraController.Instance.transform.position.y > cameraY + 4f);
    }

    [Fact]
    public void Jumps_score_each_platform_the_tower_is_recycled_and_a_restart_keeps_the_best_with_its_marker_and_the_crystals()
    {
        // The first tap lands on platform 1 and sets score and best to 1. A swipe up after that
        // moves nowhere and scores nothing.
        Play.Do("tap", "wait 0.4");
        Assert.Contains("score=1 best=1", Play.Show());
        Play.Do("swipe up", "wait 0.5");
        Assert.Contains("score=1 best=1", Play.Show());
        Assert.Equal(1, Player.GetCountPlatformUnderPlayer());

        Platform first = LevelBuilder.Instance.activePlatforms.First.Value;
        // By score 36 the first platform has been recycled off the front of the list.
        Assert.True(Play.ClimbTo(p => ScoreManager.score >= 36, 60));
        Assert.NotSame(first, LevelBuilder.Instance.activePlatforms.First.Value);
        Assert.True(Player.GetCountPlatformOverPlayer() > 5);
        int best = ScoreManager.score;
        int crystals = CoinsController.Instance.countOfCoins;
        Assert.True(crystals > 0);

        // Restarting on the same prefs resets the score but keeps the best score and the crystals.
        Play.Start(fresh: false);
        Assert.StartsWith("GameView: scoreValueText=\"0\" bestScoreValueText=\"" + best + "\"", Play.Show());
        Assert.Contains("crystalValueText=\"" + crystals + "\"", Play.Show());
        Platform marked = LevelBuilder.Instance.activePlatforms.Single(p => p.GetComponentInChildren<BestScoreObject>() != null);
        // The marker sits on the platform whose index equals the best score; with a best of 36,
        // thirty-six platforms come before it.
        Assert.Equal(best, LevelBuilder.Instance.activePlatforms.TakeWhile(p => p != marked).Count());
    }

    [Fact]
    public void A_timed_platform_eats_after_its_delay_but_not_before()
    {
        // Stops on a platform that is safe to leave, with an ordinary timed platform next.
        Assert.True(Play.ClimbTo(p => Plain(p) && IsPlainTimed(Play.After(p))));
        Platform timed = Player.GetNextPlatform();
        Play.Do(Play.Swipe(timed), "wait 0.4");
        // it bites once its delay has passed since the landing
        Play.Do(FormattableString.Invariant($"wait {timed.timedPlatformDelay - 0.1f}"));
        // Landing took 0.4 s and a further delay minus 0.1 s has passed, so nothing has died yet;
        // the 0.2 s wait that follows crosses the delay.
        Assert.Empty(this.deaths);
        Play.Do("wait 0.2");
        Assert.Equal(new[] { Enums.DeathType.EATEN }, this.deaths);
        Assert.Contains("eaten=True", Play.Show());
    }

    [Fact]
    public void An_empty_platform_drops_the_character()
    {
        Assert.True(Play.ClimbTo(p => Plain(p) && Play.After(p) is EmptyPlatform));
        Play.Do(Play.Swipe(Player.GetNextPlatform()), "wait 1");
        Assert.Equal(new[] { Enums.DeathType.FALL }, this.deaths);
        Assert.Contains("falling=True", Play.Show());
    }

    [Fact]
    public void A_mortal_platform_eats()
    {
        // save-mes paid in crystals, with a respite long enough to leave the platform and come back
        SettingsManager.Instance.settings.saveMeTimeGap = 0;
        SettingsManager.Instance.settings.saveMeTimedDelay = 2f;
        CoinsController.Instance.WinCoins(300);
        // Needs a mortal platform next and an ordinary timed one after it, at a score where a
        // save-me is offered. The limit of 150 steps allows room for this search.
        Assert.True(Play.ClimbTo(p => Plain(p) && Play.After(p).platformType == Enums.PlatformType.MORTAL && IsPlainTimed(Play.After(Play.After(p)))
            && ScoreManager.score >= SettingsManager.Instance.settings.saveMeScoreMin, 150));
        Platform mortal = Player.GetNextPlatform();
        Play.Do(Play.Swipe(mortal), "wait 1");
        Assert.Equal(new[] { Enums.DeathType.EATEN }, this.deaths);

        // saved on it, the character jumps on and back onto it, which eats; saved again, it bites as a timed platform after the respite and its delay
        Platform next = Play.After(mortal);
        Play.Do("wait 2", "click SaveMeView.OnYesButtonClick", "wait 4.8", Play.Swipe(next), "wait 0.4", Play.Swipe(next, false), "wait 3");
        // The jump back onto the mortal platform is the second death.
        Assert.Equal(2, this.deaths.Count);
        Assert.Same(mortal, Player.currentPlatform);
        // After the second save, 6.2 s of waiting still falls short; the next 0.4 s passes it and
        // brings the third death.
        Play.Do("click SaveMeView.OnYesButtonClick", "wait 6.2");
        Assert.Equal(2, this.deaths.Count);
        Play.Do("wait 0.4");
        Assert.Equal(3, this.deaths.Count);
    }

    [Fact]
    public void Off_a_switchers_open_end_the_character_falls()
    {
        // From a switcher's start, the wrong-way swipe leaves by its open end and the character
        // falls.
        Assert.True(Play.ClimbTo(IsSwitcherStart));
        Play.Do(Play.Swipe(Player.GetNextPlatform(), false), "wait 1");
        Assert.Equal(new[] { Enums.DeathType.FALL }, this.deaths);
        Assert.Contains("falling=True", Play.Show());
    }

    [Fact]
    public void A_swipe_the_wrong_way_jumps_back_onto_the_previous_platform_which_eats()
    {
        Play.Do("tap", "wait 0.4");
        Play.Do(Play.Swipe(Player.GetNextPlatform(), false), "wait 1");
        Assert.Equal(new[] { Enums.DeathType.EATEN }, this.deaths);
        // The character is back on platform 0 after the wrong-way jump from platform 1.
        Assert.Contains("player: platform 0 (DefaultPlatform Right, next TimedPlatform Right) jumping=False falling=False eaten=True", Play.Show());
    }

    [Fact]
    public void A_top_attacker_bites_unless_the_character_crouched()
    {
        // Matches a TimedPlatform flagged as part of the hazard, leaving out the hazard's own
        // platform type.
        Func<Platform, bool> underAttacker = p => p is TimedPlatform t && t.isPartOfAttacker && !(p is AttackerPlatform);
        Assert.True(Play.ClimbTo(underAttacker));
        // Crouching for 0.6 s sets the closeness flag on the current platform, and the climb that
        // follows passes with no death.
        Play.Do("swipe down", "wait 0.6");
        Assert.True(((TimedPlatform)Player.currentPlatform).isAttackerClose);
        Play.Climb();
        Assert.Empty(this.deaths);

        // At the same spot in a new game without crouching, two seconds of waiting end in EATEN
        // and set the hazard's animator flag.
        Play.Start();
        Assert.True(Play.ClimbTo(underAttacker));
        Play.Do("wait 2");
        Assert.Equal(new[] { Enums.DeathType.EATEN }, this.deaths);
        Assert.True(((TimedPlatform)Player.currentPlatform).attackerPlatformPart.GetComponent<Animator>().GetBool("attackerEat"));
    }

    [Fact]
    public void Hints_show_for_switchers_attackers_and_double_taps_as_often_as_the_settings_allow()
    {
        var shown = new Dictionary<Enums.HintType, int>();
        // Four runs on the same kept state, so each setting's maximum caps the hint counts across
        // restarts.
        for (int run = 0; run < 4; run++)
        {
            HintObject last = null;
            int steps = 0;
            for (int i = 0; i < 80 && !Player.isPlayerEat && !Player.isFalling; i++)
            {
                HintObject hint = HintController.Instance.CurrentHintObject;
                // A hint is counted once, at the point a new shown hint appears.
                if (hint != null && hint != last && hint.show)
                {
                    string label = hint.HintType == Enums.HintType.doubleTap ? "Double tap!" : "Swipe!";
                    Assert.Contains("HintObjecUI: labelHint=\"" + label + "\"", Play.Show());
                    Assert.False(hint.HintType == Enums.HintType.topAttacker && Player.currentPlatform is AttackerPlatform);
                    shown[hint.HintType] = shown.GetValueOrDefault(hint.HintType) + 1;
                }
                // a hint goes once the move it asks for is done
                steps = hint != null && hint == last ? steps + 1 : 0;
                // steps counts the climbs made under the same hint, and one repeat is the most
                // allowed.
                Assert.True(steps < 2, "hint kept after its move: " + hint?.HintType);
                last = hint;
                // Climb cannot pass two deadly platforms in a row, so the run stops there.
                if (Play.Deadly(Player.GetNextPlatform()) && Play.Deadly(Play.After(Player.GetNextPlatform())))
                {
                    break;
                }
                Play.Climb();
            }
            // Restarts on the kept prefs, so the hint counts carry over into the next run.
            Play.Start(fresh: false);
        }
        Settings settings = SettingsManager.Instance.settings;
        Assert.Equal(settings.hintSwitcherMax, shown.GetValueOrDefault(Enums.HintType.switcher));
        Assert.Equal(settings.hintDoubleTapMax, shown.GetValueOrDefault(Enums.HintType.doubleTap));
        // This hint type only has to appear at least once and never more often than its maximum.
        Assert.InRange(shown.GetValueOrDefault(Enums.HintType.topAttacker), 1, settings.hintTopAttackerMax);

        // a swipe as the character lands on a switcher keeps its hint up; the double tap hint after it stays for the double jump
        Play.Start();
        Assert.True(Play.ClimbTo(p => IsSwitcherStart(Play.After(p)) && Play.Deadly(Play.After(Play.After(Play.After(p)))), 160));
        Platform start = Player.GetNextPlatform();
        Play.Do(Play.Swipe(start));
        // Waits in steps of 0.01 s, at most 30 times, so the next swipe comes just as the
        // character lands on the start.
        for (int i = 0; i < 30 && Player.currentPlatform != start; i++)
        {
            Play.Do("wait 0.01");
        }
        Play.Do(Play.Swipe(Play.After(start)), "wait 0.4");
        HintObject doubleTap = HintController.Instance.CurrentHintObject;
        Assert.Equal(Enums.HintType.doubleTap, doubleTap.HintType);
        Play.Do(Play.Swipe(Player.GetNextPlatform()));
        // The swipe alone must not clear the double-tap hint.
        Assert.Same(doubleTap, HintController.Instance.CurrentHintObject);
    }

    [Fact]
    public void A_press_held_past_the_hold_delay_is_a_press_and_hold_also_right_after_a_tap()
    {
        int holds = 0;
        Action hold = () => holds++;
        EventsController.onPressAndHold += hold;
        // Holding for half a second counts as a hold, also right after a tap; a tap followed by a
        // swipe up does not.
        Play.Do("press", "wait 0.5", "release");
        Assert.Equal(1, holds);
        Play.Do("tap", "press", "wait 0.5", "release");
        Assert.Equal(2, holds);
        Play.Do("tap", "swipe up", "wait 0.5");
        Assert.Equal(2, holds);
        EventsController.onPressAndHold -= hold;
    }

    [Fact]
    public void A_crystal_is_caught_only_on_the_platform_landed_on_and_is_worth_its_kind()
    {
        // opening the game view again (by the back key or the back button) starts a new level with no move made
        for (int i = 0; i < 10; i++)
        {
            // Alternates between escape and the back button to leave the selector.
            Play.Do("click GameView.OnSelectCharacterButton", i % 2 == 0 ? "key escape" : "click CharactersSelectorView.OnBackButtonClick", "wait 0.1");
            Assert.Contains("crystals=0", Play.Show());
            // a platform laid again holds the crystal its scenario gives, although the crystal it held before goes only at the frame's end
            Assert.All(LevelBuilder.Instance.activePlatforms, p => Assert.Equal(p.coinsType != Enums.CoinsType.none, p.GetComponentInChildren<Coins>() != null));
        }
        // so does a platform that held the best score's marker
        Platform top = LevelBuilder.Instance.activePlatforms.Last.Value;
        // Gives the top platform the marker, then reinitialises it with a typetwo crystal; after
        // one frame's wait the crystal must be present.
        top.ActivateBestScoreObject();
        top.Init(new ScenarioComponent(Enums.PlatformType.TIMED, Enums.CoinsType.typetwo, 0));
        Play.Do("wait 0.1");
        Assert.Equal(Enums.CoinsType.typetwo, top.GetComponentInChildren<Coins>()?.coinType);

        Play.Start();
        // Crystal values per kind are 10 and 25. The none kind adds 0 through GetValueOrDefault.
        var worth = new Dictionary<Enums.CoinsType, int> { { Enums.CoinsType.typeone, 10 }, { Enums.CoinsType.typetwo, 25 } };
        var caught = new HashSet<Enums.CoinsType>();
        for (int i = 0; i < 150 && caught.Count < 2 && !Player.isPlayerEat && !Player.isFalling; i++)
        {
            Platform next = Player.GetNextPlatform();
            if (Play.Deadly(next) && Play.Deadly(Play.After(next)))
            {
                break;
            }
            // A deadly next platform is double-jumped, so the landing platform is the one after
            // it.
            Platform target = Play.Deadly(next) ? Play.After(next) : next;
            // Only a crystal object that is actually present counts; the coinsType field alone is
            // not enough.
            Enums.CoinsType kind = target.GetComponentInChildren<Coins>() != null ? target.coinsType : Enums.CoinsType.none;
            int crystals = CoinsController.Instance.countOfCoins;
            Play.Climb();
            // The count must rise by exactly the landed crystal's worth, so a crystal collected
            // from a jumped-over platform fails the check.
            Assert.Equal(crystals + worth.GetValueOrDefault(kind), CoinsController.Instance.countOfCoins);
            if (kind != Enums.CoinsType.none)
            {
                caught.Add(kind);
            }
        }
        Assert.Equal(2, caught.Count);
    }
}
