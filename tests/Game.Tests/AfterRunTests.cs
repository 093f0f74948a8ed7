using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// After a run: save me, the result screen and its tiles, free gift, rate us, share, leaderboard.
public class AfterRunTests
{
    public AfterRunTests()
    {
        UnityEngine.Random.InitState(1);
        RewardedAdService.Available = true;
        RewardedAdService.Shown.Clear();
        StoreReviewService.Pages.Clear();
        NativeShareService.Requests.Clear();
        LeaderboardService.Opened.Clear();
        LeaderboardService.Scores.Clear();
    }

    private static string Side(Platform platform, bool right = true)
    {
        return (platform.platformDirection == Enums.PlatformDirection.Left) == right ? "swipe left" : "swipe right";
    }

    // Climbs by the rules until the score is reached: crouch under attackers, jump over empty and mortal platforms.
    private static void Climb(int score)
    {
        for (int i = 0; i < 100 && ScoreManager.score < score; i++)
        {
            PlayerController player = PlayerController.Instance;
            if (player.currentPlatform is TimedPlatform timed && timed.isPartOfAttacker && !timed.isAttackerClose)
            {
                Play.Do("swipe down", "wait 0.5");
            }
            Platform next = player.GetNextPlatform();
            if (next is EmptyPlatform || (next is MortalPlatfrom mortal && mortal.platformType == Enums.PlatformType.MORTAL))
            {
                Play.Do(Side(next), Side(LevelBuilder.Instance.activePlatforms.Find(next).Next.Value));
            }
            else
            {
                Play.Do(Side(next));
            }
            Play.Do("wait 0.4");
        }
        Assert.True(ScoreManager.score >= score, Play.Show());
    }

    // Jumps the wrong way and falls.
    private static string Die()
    {
        Play.Do(Side(PlayerController.Instance.GetNextPlatform(), false), "wait 3");
        return Play.Show();
    }

    private static string[] Tiles(string show)
    {
        return show.Split('\n').Where(l => l.StartsWith("TileComponent")).ToArray();
    }

    // The texts of the shown tiles from the top down.
    private static string[] TilesTopDown()
    {
        return GameScene.Active(typeof(TileComponent)).Cast<TileComponent>()
            .OrderByDescending(t => t.transform.localPosition.y).Select(t => t.TileData.Text).ToArray();
    }

    [Fact]
    public void Save_me_by_ad_revives_and_the_run_goes_on()
    {
        Play.Start();
        Climb(SettingsManager.Instance.settings.saveMeScoreMin);
        int score = ScoreManager.score;
        Assert.Contains("SaveMeView:", Die());
        Play.Do("click SaveMeView.OnYesButtonClick", "wait 6");
        Assert.Single(RewardedAdService.Shown);
        Assert.DoesNotContain("SaveMeView", Play.Show());
        Assert.False(PlayerController.Instance.isPlayerEat || PlayerController.Instance.isFalling);
        Climb(score + 2);
        Assert.Contains("GameView:", Play.Show());
    }

    [Fact]
    public void Save_me_follows_the_queue_price_grows_and_the_limit_ends_it()
    {
        Play.Start();
        SettingsManager.Instance.settings.saveMeTimeGap = 0;
        CoinsController.Instance.WinCoins(300);
        Play.Do("wait 2");
        Climb(SettingsManager.Instance.settings.saveMeScoreMin);
        int crystals = CoinsController.Instance.countOfCoins;
        foreach (int price in new[] { 35, 70 })
        {
            Assert.Contains("priceLabel=\"" + price + "\"", Die());
            Play.Do("click SaveMeView.OnYesButtonClick", "wait 6");
            Assert.Equal(crystals -= price, CoinsController.Instance.countOfCoins);
            Climb(ScoreManager.score + 1);
        }
        string third = Die();
        Assert.Contains("SaveMeView:", third);
        Assert.DoesNotContain("priceLabel", third);
        Play.Do("click SaveMeView.OnYesButtonClick", "wait 6");
        Assert.Single(RewardedAdService.Shown);
        Assert.Equal(crystals, CoinsController.Instance.countOfCoins);
        Climb(ScoreManager.score + 1);
        string fourth = Die();
        Assert.DoesNotContain("SaveMeView", fourth);
        Assert.Contains("GameCompleteView:", fourth);
    }

    [Fact]
    public void No_or_no_means_to_pay_lead_to_the_result_screen()
    {
        Play.Start();
        Climb(SettingsManager.Instance.settings.saveMeScoreMin);
        Assert.Contains("SaveMeView:", Die());
        Play.Do("click SaveMeView.OnNoButtonClick", "wait 1");
        string show = Play.Show();
        Assert.DoesNotContain("SaveMeView", show);
        Assert.Contains("GameCompleteView: crystalLabel=\"" + CoinsController.Instance.countOfCoins + "\" scoreLabel=\"" + ScoreManager.score + "\"", show);
        Assert.Equal(1, PlayerController.Instance.gameCount);

        RewardedAdService.Available = false;
        Play.Do("click GameCompleteView.OnPlayEvent", "wait 2");
        Climb(SettingsManager.Instance.settings.saveMeScoreMin);
        show = Die();
        Assert.DoesNotContain("SaveMeView", show);
        Assert.Contains("GameCompleteView:", show);
        Assert.Equal(2, PlayerController.Instance.gameCount);

        // the ad offered is gone by the time yes is pressed
        RewardedAdService.Available = true;
        Play.Do("click GameCompleteView.OnPlayEvent", "wait 2");
        Climb(SettingsManager.Instance.settings.saveMeScoreMin);
        Assert.Contains("SaveMeView:", Die());
        RewardedAdService.Available = false;
        Play.Do("click SaveMeView.OnYesButtonClick", "wait 1");
        show = Play.Show();
        Assert.DoesNotContain("SaveMeView", show);
        Assert.Contains("GameCompleteView:", show);
        Assert.Equal(3, PlayerController.Instance.gameCount);
        Assert.Empty(RewardedAdService.Shown);
    }

    [Fact]
    public void Result_screen_shows_scores_and_tiles_by_priority_and_play_starts_a_new_run()
    {
        Play.Start();
        Play.Do("tap", "wait 1");
        string show = Die();
        Assert.Contains("GameCompleteView: crystalLabel=\"" + CoinsController.Instance.countOfCoins + "\" scoreLabel=\"1\" bestScoreLabel=\"1\"", show);
        Assert.Equal(new[] { "TileComponent: mainLabel=\"Get your free gift!\"" }, Tiles(show));
        for (int game = 2; game <= SettingsManager.Instance.settings.rateUsAfterGame; game++)
        {
            Play.Do("click GameCompleteView.OnPlayEvent", "wait 2");
            show = Die();
        }
        Assert.Contains("scoreLabel=\"0\" bestScoreLabel=\"1\"", show);
        Assert.Equal(new[] { "Rate us!", "Watch a video" }, TilesTopDown());
        Play.Do("click GameCompleteView.OnPlayEvent", "wait 2");
        Die();
        Assert.Equal(new[] { "Get your free gift!", "Watch a video" }, TilesTopDown());
        Play.Do("click GameCompleteView.OnPlayEvent", "wait 2", "tap", "wait 1");
        Assert.Contains("GameView: scoreValueText=\"1\"", Play.Show());
    }

    [Fact]
    public void Free_gift_pays_taps_and_the_prize_then_counts_down_to_the_next()
    {
        Play.Start();
        Die();
        int crystals = CoinsController.Instance.countOfCoins;
        Play.Do("click TileComponent.OnClickEvent", "wait 1");
        Assert.Contains("GiftView:", Play.Show());
        Play.Do("click GiftView.OnGiftCliftEvent", "click GiftView.OnGiftCliftEvent", "click GiftView.OnGiftCliftEvent", "wait 4");
        int gift = SettingsManager.Instance.settings.giftRewardFirstGameTiers;
        Assert.Contains("freeGiftYouWon=\"" + (3 + gift) + "\" timeLeftToNext=\"Next gift in ", Play.Show());
        int left = PlayerPrefs.GetInt("GiftNextTime") - TimeUtils.GetTimeStamp();
        Assert.InRange(left, 290, 300);
        Play.Do("wait 6");
        Assert.Equal(crystals + 3 + gift, CoinsController.Instance.countOfCoins);
        Assert.Contains("mainLabel=\"Free gift in ", Play.Show());

        int next = PlayerPrefs.GetInt("GiftNextTime");
        Play.Start(fresh: false);
        Assert.Contains("mainLabel=\"Free gift in ", Die());
        Assert.Equal(next, PlayerPrefs.GetInt("GiftNextTime"));
    }

    [Fact]
    public void Rate_us_opens_the_store_page_once_and_is_not_offered_again()
    {
        Play.Start();
        string show = "";
        for (int game = 1; game <= SettingsManager.Instance.settings.rateUsAfterGame; game++)
        {
            Assert.DoesNotContain("Rate us!", show);
            Play.Do("click GameCompleteView.OnPlayEvent", "wait 2");
            show = Die();
        }
        Assert.Contains("TileComponent #1: mainLabel=\"Rate us!\"", show);
        Play.Do("click TileComponent.OnClickEvent 1", "wait 2");
        Assert.Equal(new[] { RateUsController.Instance.androidId }, StoreReviewService.Pages);
        Assert.NotEmpty(RateUsController.Instance.androidId);
        Assert.DoesNotContain("Rate us!", Play.Show());
        SettingsManager.Instance.settings.rateUsGap = 0;
        for (int game = 0; game < 2; game++)
        {
            Play.Do("click GameCompleteView.OnPlayEvent", "wait 2");
            Assert.DoesNotContain("Rate us!", Die());
        }
        Assert.Single(StoreReviewService.Pages);
    }

    [Fact]
    public void Share_hands_a_png_with_title_and_text_and_the_leaderboard_opens()
    {
        Play.Start();
        Play.Do("tap", "wait 1");
        Die();
        Play.Do("click GameCompleteView.OnShareEvent", "wait 3");
        Assert.Contains("polaroidLabel=\"#1\"", Play.Show());
        NativeShareService.Request request = Assert.Single(NativeShareService.Requests);
        Assert.Equal("Tower Climber", request.Title);
        Assert.Equal("I scored 1 in the tower climb! My best is 1. " + request.Link, request.Text);
        Assert.Equal(SettingsManager.Instance.settings.shareLink, request.Link);
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(request.ImagePath).Take(4));
        Play.Do("click GameCompleteView.OnShareEvent", "wait 3");
        Assert.Equal(2, NativeShareService.Requests.Count);
        Assert.Equal(request.ImagePath, NativeShareService.Requests[1].ImagePath);
        Play.Do("key escape", "wait 1");
        Assert.DoesNotContain("polaroidLabel", Play.Show());
        Play.Do("click GameCompleteView.OnLeaderBoardCall");
        Assert.Equal(new[] { LeaderBoardsManager.Instance.leaderBoardId }, LeaderboardService.Opened);
        Assert.Equal(1, LeaderboardService.Scores[LeaderBoardsManager.Instance.leaderBoardId]);
    }
}
