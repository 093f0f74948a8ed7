/*
 * Each test starts the game headless with Play.Start, drives it with Play.Do command strings such
 * as "tap", "wait N" and "click View.Method", and reads the outcome either from the text dump that
 * Play.Show and Play.Die return or from static state: ScoreManager.score, the Instance singletons,
 * and the service classes whose lists record what was shown, opened or shared. Settings are
 * changed on SettingsManager.Instance.settings, on the live instance, after Play.Start has run.
 * Play.Start(fresh: false) restarts on the kept state, and the free-gift test uses it to check
 * that the gift timer survives a restart.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// After a run: save me, the result screen and its tiles, free gift, rate us, share, leaderboard.
public class AfterRunTests
{
    // Climbs by the rules until the score is reached.
    private static void Climb(int score)
    {
        // Play.ClimbTo must report success. If it does not, the assertion message is the current
        // Play.Show() dump, so a failed climb shows which view was up when it stopped.
        Assert.True(Play.ClimbTo(p => ScoreManager.score >= score, 100), Play.Show());
    }

    private static string[] Tiles(string show)
    {
        // This keeps only the dump lines that begin with "TileComponent", in dump order.
        // StartsWith also matches longer type names such as TileComponentBig, so the
        // single-element check at 419 also rules out other tile kinds.
        return show.Split('\n').Where(l => l.StartsWith("TileComponent")).ToArray();
    }

    // The texts of the shown tiles from the top down.
    private static string[] TilesTopDown()
    {
        // Unlike Tiles, this reads the active TileComponent objects from the scene rather than
        // from the dump. It orders them by local y, largest first, so the tile that sits higher
        // comes first in the array.
        return GameScene.Active(typeof(TileComponent)).Cast<TileComponent>()
            .OrderByDescending(t => t.transform.localPosition.y).Select(t => t.TileData.Text).ToArray();
    }

    [Fact]
    public void Save_me_follows_the_queue_price_grows_and_the_limit_ends_it()
    {
        Play.Start();
        // The zero gap is set on the live settings after Play.Start, so that the deaths below,
        // which follow each other closely, can each be offered save me.
        SettingsManager.Instance.settings.saveMeTimeGap = 0;
        // 300 crystals cover both paid offers below, 35 + 70 = 105, with room to spare.
        CoinsController.Instance.WinCoins(300);
        Play.Do("wait 2");
        Climb(SettingsManager.Instance.settings.saveMeScoreMin);
        int crystals;
        // The price grows from one paid offer to the next: 35 for the first, 70 for the second.
        foreach (int price in new[] { 35, 70 })
        {
            // The expected balance already counts the 100 crystals won at 350. For example, with
            // 300 crystals now, crystals is 400, and paying 35 must leave 365.
            crystals = CoinsController.Instance.countOfCoins + 100;
            int score = ScoreManager.score;
            Assert.Contains("priceLabel=\"" + price + "\"", Play.Die());
            // crystals won a moment before paying still count once the pay has ticked
            CoinsController.Instance.WinCoins(100);
            Play.Do("click SaveMeView.OnYesButtonClick", "wait 6");
            Assert.Equal(crystals - price, CoinsController.Instance.countOfCoins);
            // the run goes on with its score
            Assert.StartsWith("GameView: scoreValueText=\"" + score + "\" bestScoreValueText=\"" + score + "\" crystalValueText=\"" + (crystals - price) + "\"", Play.Show());
            // Climbing at least one point past the current score makes sure the run really went on
            // before the next death is forced.
            Climb(ScoreManager.score + 1);
        }
        crystals = CoinsController.Instance.countOfCoins;
        // After the two paid offers, the third offer is still shown but has no price. Pressing yes
        // at 361 must show exactly one rewarded ad and leave the crystals untouched.
        string third = Play.Die();
        Assert.Contains("SaveMeView:", third);
        Assert.DoesNotContain("priceLabel", third);
        Play.Do("click SaveMeView.OnYesButtonClick", "wait 6");
        Assert.Single(RewardedAdService.Shown);
        Assert.Equal(crystals, CoinsController.Instance.countOfCoins);
        // The fourth death gets no save-me offer and goes straight to the result screen: the limit
        // has been reached.
        string fourth = Play.Die();
        Assert.DoesNotContain("SaveMeView", fourth);
        Assert.Contains("GameCompleteView:", fourth);
    }

    [Fact]
    public void No_or_no_means_to_pay_lead_to_the_result_screen()
    {
        Play.Start();
        // No crystals are won in this run. The first offer is still made, and "no" at 375 must
        // lead to the result screen.
        Climb(SettingsManager.Instance.settings.saveMeScoreMin);
        Assert.Contains("SaveMeView:", Play.Die());
        Play.Do("click SaveMeView.OnNoButtonClick", "wait 1");
        string show = Play.Show();
        Assert.DoesNotContain("SaveMeView", show);
        // The result screen reports the live crystal count and score, and the game counter has
        // reached 1.
        Assert.Contains("GameCompleteView: crystalLabel=\"" + CoinsController.Instance.countOfCoins + "\" scoreLabel=\"" + ScoreManager.score + "\"", show);
        Assert.Equal(1, PlayerController.Instance.gameCount);

        // a tap on the result screen leaves the hidden game view be: the first move of the next run starts the character's sounds
        int sounds = 0;
        // This counts the "StartCharacterSound" messages sent through Messenger. It is removed at
        // 391, once the check that matters has been made.
        Callback sound = () => sounds++;
        Messenger.AddListener("StartCharacterSound", sound);
        Play.Do("tap", "wait 1");
        // With ads switched off here, and the crystals cleared at 392, the second death has no
        // means to pay, so the result screen must come without a SaveMeView.
        RewardedAdService.Available = false;
        Play.Do("click GameCompleteView.OnPlayEvent", "wait 2");
        Assert.Equal(0, sounds);
        Climb(SettingsManager.Instance.settings.saveMeScoreMin);
        Assert.Equal(1, sounds);
        Messenger.RemoveListener("StartCharacterSound", sound);
        CoinsController.Instance.ClearCoins();
        show = Play.Die();
        Assert.DoesNotContain("SaveMeView", show);
        Assert.Contains("GameCompleteView:", show);
        Assert.Equal(2, PlayerController.Instance.gameCount);

        // the ad offered is gone by the time yes is pressed
        RewardedAdService.Available = true;
        Play.Do("click GameCompleteView.OnPlayEvent", "wait 2");
        Climb(SettingsManager.Instance.settings.saveMeScoreMin);
        Assert.Contains("SaveMeView:", Play.Die());
        // The ad is switched off after the offer is shown but before yes is pressed. Yes then
        // falls through to the result screen, and no ad is recorded at 409.
        RewardedAdService.Available = false;
        Play.Do("click SaveMeView.OnYesButtonClick", "wait 1");
        show = Play.Show();
        Assert.DoesNotContain("SaveMeView", show);
        Assert.Contains("GameCompleteView:", show);
        Assert.Equal(3, PlayerController.Instance.gameCount);
        Assert.Empty(RewardedAdService.Shown);
    }

    [Fact]
    public void Result_screen_shows_scores_and_tiles_by_priority_rate_us_opens_the_store_once_and_play_starts_a_new_run()
    {
        Play.Start();
        // A tap and a short wait give a score of 1, which the result screen shows at 418 as both
        // the score and the best score.
        Play.Do("tap", "wait 1");
        string show = Play.Die();
        Assert.Contains("GameCompleteView: crystalLabel=\"" + CoinsController.Instance.countOfCoins + "\" scoreLabel=\"1\" bestScoreLabel=\"1\"", show);
        // After the first game, the only tile is the free gift.
        Assert.Equal(new[] { "TileComponent: mainLabel=\"Get your free gift!\"" }, Tiles(show));
        // Each pass checks the previous game's dump for "Rate us!", then plays a new game and dies
        // at once, scoring 0. For example, if rateUsAfterGame is 3, the passes run for games 2 and
        // 3 and check the dumps of games 1 and 2; the dump kept is game 3's, where the offer must
        // appear.
        for (int game = 2; game <= SettingsManager.Instance.settings.rateUsAfterGame; game++)
        {
            Assert.DoesNotContain("Rate us!", show);
            Play.Do("click GameCompleteView.OnPlayEvent", "wait 2");
            show = Play.Die();
        }
        Assert.Contains("scoreLabel=\"0\" bestScoreLabel=\"1\"", show);
        // From the top down, "Rate us!" sits above "Watch a video", and the dump numbers it #1.
        // That number is what the click command takes at 430.
        Assert.Equal(new[] { "Rate us!", "Watch a video" }, TilesTopDown());
        Assert.Contains("TileComponent #1: mainLabel=\"Rate us!\"", show);
        // An argument that is not a number makes the click command reply with text starting
        // "commands:" instead of clicking a tile.
        Assert.StartsWith("commands:", Play.Do("click TileComponent.OnClickEvent l"));
        Play.Do("click TileComponent.OnClickEvent 1", "wait 2");
        // The store page is opened exactly once, with RateUsController's androidId. After that,
        // the tile is gone from the screen.
        Assert.Equal(new[] { RateUsController.Instance.androidId }, StoreReviewService.Pages);
        Assert.DoesNotContain("Rate us!", Play.Show());
        // once opened it is not offered again, even with no gap between offers
        SettingsManager.Instance.settings.rateUsGap = 0;
        Play.Do("click GameCompleteView.OnPlayEvent", "wait 2");
        Play.Die();
        // With rate us gone, the free gift takes the top place again. The store is still opened
        // only once.
        Assert.Equal(new[] { "Get your free gift!", "Watch a video" }, TilesTopDown());
        Assert.Single(StoreReviewService.Pages);
        Play.Do("click GameCompleteView.OnPlayEvent", "wait 2");
        // A new run started from the result screen plays normally: the climb raises the score
        // above 0, and the GameView shows it.
        Play.Climb();
        Assert.Contains("GameView: scoreValueText=\"" + ScoreManager.score + "\"", Play.Show());
        Assert.True(ScoreManager.score > 0);
    }

    [Fact]
    public void Free_gift_pays_taps_and_the_prize_then_counts_down_to_the_next()
    {
        Play.Start();
        Play.Die();
        int crystals = CoinsController.Instance.countOfCoins;
        // Right after the first death, the free gift is the only tile, so a click without a number
        // reaches it.
        Play.Do("click TileComponent.OnClickEvent", "wait 1");
        Assert.Contains("GiftView:", Play.Show());
        // Three taps on the gift, then the prize. The won label is 3 + giftRewardFirstGameTiers;
        // for example, with a first-game prize of 20 the label shows 23.
        Play.Do("click GiftView.OnGiftCliftEvent", "click GiftView.OnGiftCliftEvent", "click GiftView.OnGiftCliftEvent", "wait 4");
        int gift = SettingsManager.Instance.settings.giftRewardFirstGameTiers;
        Assert.Contains("freeGiftYouWon=\"" + (3 + gift) + "\" timeLeftToNext=\"Next gift in ", Play.Show());
        // GiftNextTime holds a timestamp in the same units as TimeUtils.GetTimeStamp. The
        // remaining time must lie between 290 and 300, which allows for a little time passing
        // during the waits.
        int left = PlayerPrefs.GetInt("GiftNextTime") - TimeUtils.GetTimeStamp();
        Assert.InRange(left, 290, 300);
        Play.Do("wait 6");
        // The crystals are credited only after the further wait, and each tap and the prize count
        // exactly once.
        Assert.Equal(crystals + 3 + gift, CoinsController.Instance.countOfCoins);
        Assert.Contains("mainLabel=\"Free gift in ", Play.Show());
        // the waiting tile's button is off: no touch reaches it
        Assert.Equal("the button of TileComponent.OnClickEvent is off", Play.Do("click TileComponent.OnClickEvent"));
        Play.Do("wait 1");
        Assert.DoesNotContain("GiftView", Play.Show());
        Assert.Equal(crystals + 3 + gift, CoinsController.Instance.countOfCoins);

        int next = PlayerPrefs.GetInt("GiftNextTime");
        // After a restart on the kept state, the countdown tile is still shown and the stored next
        // time is unchanged, so the restart does not reset the timer.
        Play.Start(fresh: false);
        Assert.Contains("mainLabel=\"Free gift in ", Play.Die());
        Assert.Equal(next, PlayerPrefs.GetInt("GiftNextTime"));

        // the break button after a tap, before the timer runs out: one break, one prize
        Play.Start();
        Play.Die();
        crystals = CoinsController.Instance.countOfCoins;
        // One tap followed by the break button pays 1 + giftRewardFirstGameTiers: the break does
        // not add taps or pay the prize twice.
        Play.Do("click TileComponent.OnClickEvent", "wait 1", "click GiftView.OnGiftCliftEvent", "click GiftView.OnClickGiftForse", "wait 4");
        Assert.Contains("freeGiftYouWon=\"" + (1 + gift) + "\"", Play.Show());
        Play.Do("wait 6");
        Assert.Equal(crystals + 1 + gift, CoinsController.Instance.countOfCoins);
    }

    [Fact]
    public void Share_hands_the_written_picture_with_title_and_text_and_the_leaderboard_opens()
    {
        Play.Start();
        // A tap before dying makes this a run with a score of 1, the score quoted in the share
        // text at 492.
        Play.Do("tap", "wait 1");
        Play.Die();
        Play.Do("click GameCompleteView.OnShareEvent", "wait 3");
        Assert.Contains("polaroidLabel=\"#1\"", Play.Show());
        // Assert.Single also fails if the share was requested more than once by a single click.
        NativeShareService.Request request = Assert.Single(NativeShareService.Requests);
        Assert.Equal("Tower Climber", request.Title);
        // The text ends with the same link that is passed separately as request.Link, and that
        // link comes from the settings.
        Assert.Equal("I scored 1 in the tower climb! My best is 1. " + request.Link, request.Text);
        Assert.Equal(SettingsManager.Instance.settings.shareLink, request.Link);
        // the picture of the death that the game wrote to its data folder
        Assert.Equal(Path.Combine(Application.persistentDataPath, "jumpyTreeDeath1.png"), request.ImagePath);
        Assert.True(File.Exists(request.ImagePath));
        // A second share in the same result screen makes a new request but reuses the image path
        // of the first.
        Play.Do("click GameCompleteView.OnShareEvent", "wait 3");
        Assert.Equal(2, NativeShareService.Requests.Count);
        Assert.Equal(request.ImagePath, NativeShareService.Requests[1].ImagePath);
        // The escape key closes the shared picture's view: its polaroidLabel is no longer in the
        // dump.
        Play.Do("key escape", "wait 1");
        Assert.DoesNotContain("polaroidLabel", Play.Show());
        Play.Do("click GameCompleteView.OnLeaderBoardCall");
        // The leaderboard opens under LeaderBoardsManager's id, and the score of 1 from this run
        // has been submitted under the same id.
        Assert.Equal(new[] { LeaderBoardsManager.Instance.leaderBoardId }, LeaderboardService.Opened);
        Assert.Equal(1, LeaderboardService.Scores[LeaderBoardsManager.Instance.leaderBoardId]);
    }
}
