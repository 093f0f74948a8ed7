/*
 * Tests of the character screens drive the game through Play and check the dump lines,
 * CharactersConfig.Instance and the other singletons. A character is unlocked directly by setting
 * its CharacterConfig state and calling SaveCharactersInList, followed by Play.Start(fresh: false)
 * so that the game loads the saved list. The same kind of restart checks that a chosen, won or
 * bought character persists, and that an unpaid trial ends. UnityEngine.Random.InitState fixes the
 * seed before a box is opened, so the outcome each box test expects repeats. The helpers find
 * tiles by label, read the selector line and walk a player to the try-character offer.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The carousel, winning, trying and buying a character, themes.
public class CharacterTests
{
    private static CharacterConfig Character(int id)
    {
        // List.Find returns null when no character has this id.
        return CharactersConfig.Instance.characters.Find(c => c.id == id);
    }

    private static int Available()
    {
        return CharactersConfig.Instance.GetAvailableCharactersCount();
    }

    private static bool Active(string name)
    {
        // This only looks at objects that are active in the hierarchy, so an object that is
        // present but switched off counts as not shown.
        return EngineLoop.SceneObjects.Any(g => g.name == name && g.activeInHierarchy);
    }

    // The number that `click TileComponent.OnClickEvent N` takes for the tile showing that text.
    private static int Tile(string text)
    {
        // The result is the 1-based position in GameScene.Active's order. A text that no active
        // tile shows gives FindIndex -1, so this returns 0.
        return Array.FindIndex(GameScene.Active(typeof(TileComponent)), t => ((TileComponent)t).mainLabel.text == text) + 1;
    }

    private static string Selector()
    {
        // First throws if the selector view is not in the dump.
        return Play.Show().Split('\n').First(l => l.StartsWith("CharactersSelectorView:"));
    }

    // Dies with 150 crystals (earned through CoinsController) and opens the unpack view from the win-character tile.
    private static void OpenUnpackView()
    {
        Play.Start();
        // The crystals are earned through WinCoins before the death, so the result screen offers
        // the win-character tile with enough crystals to open a box.
        CoinsController.Instance.WinCoins(150);
        Play.Die();
        // The trailing "show" makes the reply of Play.Do include the dump in which the unpack view
        // must appear.
        Assert.Contains("UnpackCharacterView", Play.Do("click TileComponent.OnClickEvent " + Tile("Win a character!"), "show"));
    }

    [Fact]
    public void The_carousel_turns_by_swipes_through_every_character_and_the_chosen_one_plays_with_its_skins_after_a_restart()
    {
        Play.Start();
        // Diver unlocked as a won box does it; its only skin is 2, lit by the night theme.
        Character(4).state = CharacterAvailability.Available;
        // Saved here, the unlock takes effect for the game at the restart on 558.
        CharactersConfig.Instance.SaveCharactersInList();
        Play.Start(fresh: false);
        Play.Do("click GameView.OnSelectCharacterButton", "wait 1");
        // This reads the selector line before each of six left swipes, so items holds the
        // characters in carousel order, starting from the current one.
        var items = Enumerable.Range(0, 6).Select(i => { string line = Selector(); Play.Do("swipe left"); return line; }).ToList();
        Assert.Equal(new[] { "Climber", "Eskimo Locked", "Merlin Locked", "Clown Locked", "Diver", "Dryad Locked" },
            items.Select(l => l.Split('"')[1] + (l.Contains("characterStateLabel=\"Locked\"") ? " Locked" : "")));

        Play.Do("click CharactersSelectorView.OnSelectCharacter");
        // After the sixth swipe and a select click, the selector still shows the locked Dryad
        // rather than Climber, and selecting it does not leave the selector.
        Assert.Contains("characterNameLabel=\"Dryad\"", Selector());
        // One swipe back lands on the unlocked Diver, and selecting it starts the game with
        // character 4.
        Play.Do("swipe right", "click CharactersSelectorView.OnSelectCharacter", "wait 2");
        Assert.StartsWith("GameView:", Play.Show());
        Assert.Equal(4, CharacterController.Instance.CurrentCharacter);

        Play.Start(fresh: false);
        // After the restart, the chosen character is loaded with its particle system, its skin 2
        // and that skin's night lighting.
        Assert.Contains("character=4 Diver", Play.Show());
        Assert.StartsWith("Character4", PlayerController.Instance.GetComponentInChildren<CharacterParticlesSystem>().name);
        Assert.Equal(2, SkinsController.Instance.GetCurrentSkinId());
        Assert.Equal((Color)new Color32(40, 50, 90, 255), RenderSettings.ambientLight);
        Assert.Contains("theme=night", Play.Show());
    }

    [Fact]
    public void Winning_a_character_spends_the_box_price_and_unlocks_a_locked_one()
    {
        OpenUnpackView();
        int crystals = CoinsController.Instance.countOfCoins;
        Assert.Contains("priceLabel=\"100\" labelCoins=\"" + crystals + "\"", Play.Show());
        // The seed is fixed so that box 2 wins a locked character.
        UnityEngine.Random.InitState(1);
        Play.Do("click GiftBoxTrigger.OnClick 2", "wait 3");
        // Before the box, every character other than id 17 was locked. Single therefore finds just
        // the newly won one, and it throws if the box unlocked none or more than one.
        CharacterConfig won = CharactersConfig.Instance.characters.Single(c => c.id != 17 && c.state == CharacterAvailability.Available);
        Assert.Contains("characterNameLabel=\"" + won.name + "\"", Play.Show());
        Assert.Equal(crystals - 100, CoinsController.Instance.countOfCoins);

        Play.Do("click UnpackCharacterView.OnPlayButtonClick", "wait 3");
        Play.Start(fresh: false);
        Assert.Contains("character=" + won.id + " " + won.name, Play.Show());
        // After the restart, the won character is both current and counted, so two characters are
        // available.
        Assert.Equal(2, Available());
    }

    [Fact]
    public void A_box_that_misses_the_drop_chance_shows_a_known_character_and_too_few_crystals_buy_nothing()
    {
        OpenUnpackView();
        // This is the balance expected after exactly one box is paid for.
        int crystals = CoinsController.Instance.countOfCoins - 100;
        // Seed 4 makes box 1 miss the drop chance, so it shows Climber, a character already owned,
        // and unlocks nothing.
        UnityEngine.Random.InitState(4);
        Play.Do("click GiftBoxTrigger.OnClick 1", "wait 3");
        Assert.Contains("characterNameLabel=\"Climber\"", Play.Show());
        Assert.Equal(1, Available());
        Assert.False(Active("buttonTryAgain"));

        // The second box after try again opens nothing: the result screen is back, and the
        // crystals and the count of available characters are unchanged.
        Play.Do("click UnpackCharacterView.OnTryAgain", "wait 1", "click GiftBoxTrigger.OnClick 1", "wait 3");
        Assert.StartsWith("GameCompleteView:", Play.Show());
        Assert.Equal(crystals, CoinsController.Instance.countOfCoins);
        Assert.Equal(1, Available());
    }

    // Four runs of a new player (or, fresh: false, after a restart on the kept state) make the try-character tile due; the first offered character is tried in the next run.
    // With anyCharacter the settings name no trial list and no smaller number: every character that is not owned is offered.
    private static string TryCharacter(bool fresh = true, bool anyCharacter = false)
    {
        Play.Start(fresh);
        if (anyCharacter)
        {
            SettingsManager.Instance.settings.tryCharacterList.Clear();
            // An empty trial list and a maximum equal to the number of characters leave every
            // character that is not owned open to the offer.
            SettingsManager.Instance.settings.tryCharacterMax = CharactersConfig.Instance.characters.Count;
        }
        Play.Die();
        // Together with the death at 623, this makes four deaths, and only after the fourth is the
        // big tile checked for.
        for (int i = 1; i < 4; i++)
        {
            Play.Do("click GameCompleteView.OnPlayEvent", "wait 3");
            Play.Die();
        }
        Assert.Contains("TileComponentBig", Play.Show());
        // Every character the offer shows must still be locked.
        Assert.All(GameScene.Active(typeof(CharactersObjectUI)), o => Assert.Equal(CharacterAvailability.Locked, ((CharactersObjectUI)o).CurrentCharacterConfig.state));
        CharacterConfig offered = ((CharactersObjectUI)GameScene.Active(typeof(CharactersObjectUI))[0]).CurrentCharacterConfig;
        string name = offered.name;
        // Clicking the offered character starts the next run with it, as the dump then shows.
        Play.Do("click CharactersObjectUI.OnClick", "wait 3");
        Assert.Contains("character=" + offered.id + " " + name, Play.Show());
        Play.Die();
        // After the tried run, the result screen offers the tried character for
        // BillingService.Price, next to an ad tile worth 200.
        Assert.Contains("TileComponentCharSell: characterNameLabel=\"" + name + "\" priceCharacterLabel=\"$" + BillingService.Price + "\"", Play.Show());
        Assert.Contains("TileComponentAd: bonusPriceLabel=\"200\"", Play.Show());
        return name;
    }

    [Fact]
    public void A_tried_character_is_bought_only_when_billing_pays()
    {
        string name = TryCharacter();
        CharacterConfig tried = CharactersConfig.Instance.characters.Find(c => c.name == name);
        int crystals = CoinsController.Instance.countOfCoinsReal;
        // Without PaysForTests, the purchase is requested under the character's sku but not paid:
        // the sell tile stays and the trial goes on.
        Play.Do("click TileComponentCharSell.OnPurchaseCharacter", "wait 1");
        Assert.Equal(tried.sku, BillingService.PurchaseRequests.Last());
        Assert.Contains("TileComponentCharSell", Play.Show());
        Assert.True(TryCharacterController.Instance.isTryingCharacter());

        BillingService.PaysForTests = true;
        Play.Do("click TileComponentCharSell.OnPurchaseCharacter", "wait 3");
        Assert.Contains("CharactersSelectorView: characterNameLabel=\"" + name + "\"", Play.Show());
        // A paid purchase also adds 200 to countOfCoinsReal and opens the selector on the bought
        // character.
        Assert.Equal(crystals + 200, CoinsController.Instance.countOfCoinsReal);
        Play.Start(fresh: false);
        Assert.Contains("character=" + tried.id + " " + name, Play.Show());
        Assert.Equal(CharacterAvailability.Available, Character(tried.id).state);
    }

    [Fact]
    public void An_unpaid_trial_ends_on_restart_with_the_character_locked_and_the_previous_one_back()
    {
        // Diver, not the default character, is chosen before the trial
        Play.Start();
        Character(4).state = CharacterAvailability.Available;
        CharactersConfig.Instance.SaveCharactersInList();
        // Diver is unlocked, saved and made current before the trial, so the restart at 671 must
        // bring Diver back rather than the default character.
        CharacterController.Instance.CurrentCharacter = 4;
        string name = TryCharacter(fresh: false, anyCharacter: true);
        Play.Do("click TileComponentCharSell.OnPurchaseCharacter", "wait 1");
        Play.Start(fresh: false);
        Assert.Contains("character=4 Diver", Play.Show());
        // The unpaid trial leaves the tried character locked, so only the two owned characters
        // stay available.
        Assert.Equal(CharacterAvailability.Locked, CharactersConfig.Instance.characters.Find(c => c.name == name).state);
        Assert.Equal(2, Available());
    }

    [Fact]
    public void The_skin_theme_is_lit_and_the_unpack_view_uses_default_light_until_the_next_run()
    {
        OpenUnpackView();
        // While the unpack view is open, the ambient light is this grey, not a skin theme's.
        Assert.Equal((Color)new Color32(128, 128, 128, 255), RenderSettings.ambientLight);
        Play.Do("click UnpackCharacterView.OnClickBackButton", "click GameCompleteView.OnPlayEvent", "wait 3");
        // After going back and starting a run, skin 0 lights the day theme: ambient light, sun
        // colour, the sky mesh's first vertex colour, a sky renderer under a camera, and no active
        // stars.
        Assert.Equal(0, SkinsController.Instance.GetCurrentSkinId());
        Assert.Contains("theme=day", Play.Show());
        Assert.Equal((Color)new Color32(150, 170, 200, 255), RenderSettings.ambientLight);
        Light sun = EngineLoop.SceneObjects.First(g => g.name == "Sun").GetComponent<Light>();
        Assert.Equal((Color)new Color32(255, 244, 214, 255), sun.color);
        GameObject sky = EngineLoop.SceneObjects.First(g => g.name == "Sky");
        Assert.Equal(new Color32(120, 190, 255, 255), sky.GetComponent<MeshFilter>().mesh.colors32[0]);
        Assert.NotNull(sky.GetComponent<MeshRenderer>());
        Assert.NotNull(sky.GetComponentInParent<Camera>());
        Assert.False(Active("Stars"));
    }
}
