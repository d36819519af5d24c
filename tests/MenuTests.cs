/*
 * Checks the main menu by reading the carousel item sprites under LevelsList and the Pagination
 * toggles. The carousel is driven with click, page, key and hold commands, and each test checks
 * the scene that loads, Globals.currentLevel or the printed url. The platform is set on
 * Application to choose the behaviour that depends on it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

/// <summary>The main menu's carousel, navigation and more-games slideshow.</summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// Each item's sprite name comes from the image on its first child.
    /// </summary>
    static string[] Items() =>
        Obj("LevelsList").transform.Cast<Transform>().Select(t => t.GetChild(0).GetComponent<Image>().sprite.name).ToArray();

    static bool[] Toggles() => Obj("Pagination").transform.Cast<Transform>().Select(t => t.GetComponent<Toggle>().isOn).ToArray();

    static string AdTitle => Obj("AdTitle").GetComponent<Text>().text;

    [Fact]
    public void The_carousel_shows_the_categories_with_a_toggle_per_page_and_the_saved_difficulty()
    {
        PlayerPrefs.SetInt(Globals.PREFS_KEY_USER_DIFFICULTY, 2);
        Load("MainMenu");
        // The difficulty saved in the prefs is read into the settings when the menu loads.
        Assert.Equal(2, game.settings.difficulty);
        Run("wait 0.1");
        Assert.Equal(new[] { "animals", "memory", "vehicles", "surprise" }, Items());
        // Four categories make two pages, and neither toggle is on until a page is chosen.
        Assert.Equal(new[] { false, false }, Toggles());

        Run("page 1");
        Assert.Equal(new[] { false, true }, Toggles());
    }

    [Fact]
    public void No_pagination_when_the_items_fit_one_page()
    {
        // With three categories everything fits on one page, and no toggles are made.
        game.settings.menuCategories = game.settings.menuCategories.Take(3).ToArray();
        Load("MainMenu");
        Run("wait 0.1");
        Assert.Empty(Toggles());
    }

    [Fact]
    public void A_category_lists_its_levels_and_a_level_starts_in_its_mode_scene()
    {
        Load("MainMenu");
        // Item0 is the animals category; its second item starts level 1 in GamePlay.
        Run("click Item0");
        Assert.Equal(new[] { "cow", "duck" }, Items());
        Assert.Contains("scene: GamePlay", Printing("click Item1"));
        Assert.Equal(1, Globals.currentLevel);

        Load("MainMenu");
        Run("wait 0.1");
        // After reloading, the menu shows the category of the current level again.
        Assert.Equal(new[] { "cow", "duck" }, Items());
        // Up goes back to the categories and Item1 opens the memory category, whose second item is
        // level 3, played in MemoryGame.
        Run("click Up", "click Item1");
        Assert.Contains("scene: MemoryGame", Printing("click Item1"));
        Assert.Equal(3, Globals.currentLevel);
    }

    [Fact]
    public void A_category_with_a_launch_level_starts_it_at_once()
    {
        Load("MainMenu");
        // The fourth category starts level 5 at once, without listing its levels.
        Assert.Contains("scene: GamePlay", Printing("click Item3"));
        Assert.Equal(5, Globals.currentLevel);
    }

    [Fact]
    public void Up_returns_to_the_categories_on_the_first_page_and_from_there_to_the_intro()
    {
        Load("MainMenu");
        Run("click Item0", "page 1", "click Up");
        // Up from page 1 of a category shows all four categories again and goes back to page 0.
        Assert.Equal(4, Items().Length);
        Assert.Equal(0, Obj("ScrollSnap").GetComponent<ScrollSnap>().CurrentPage);
        Assert.Contains("scene: IntroScreen", Printing("click Up"));
    }

    [Fact]
    public void Escape_quits_on_android_only()
    {
        Load("MainMenu");
        // Escape prints "quit" only when the platform is Android.
        Assert.DoesNotContain("quit", Printing("key Escape"));
        Application.platform = RuntimePlatform.Android;
        Assert.Contains("quit", Printing("key Escape"));
    }

    [Fact]
    public void More_games_shows_the_current_ad_turns_round_opens_its_store_and_closes()
    {
        Load("MainMenu");
        Run("wait 0.1");
        GameObject slideShow = Obj("SlideShow");
        Assert.False(slideShow.activeSelf);

        Run("click MoreGames");
        Assert.True(slideShow.activeSelf);
        // The slideshow starts at the first ad, and NextAd cycles through two ads, wrapping back
        // to the first.
        Assert.Equal("Memory Match", AdTitle);
        Assert.Equal("memorymatch", Obj("AdImage").GetComponent<Image>().sprite.name);
        Run("click NextAd");
        Assert.Equal("Colour Fun", AdTitle);
        Run("click NextAd");
        Assert.Equal("Memory Match", AdTitle);
        // OpenStore opens the store link of the ad being shown.
        Assert.Contains("open url: https://play.google.com/store/apps/details?id=com.example.memorymatch", Printing("click OpenStore"));

        Run("click CloseSlideShow");
        Assert.False(slideShow.activeSelf);
    }

    [Fact]
    public void Prev_at_the_first_ad_wraps_to_the_last_and_an_iphone_opens_the_app_store()
    {
        Application.platform = RuntimePlatform.IPhonePlayer;
        Load("MainMenu");
        Run("click MoreGames", "click PrevAd");
        Assert.Equal("Colour Fun", AdTitle);
        // PrevAd from the first ad wraps to the last, and on iPhone the store link is a different
        // one.
        Assert.Contains("open url: https://apps.apple.com/app/id2", Printing("click OpenStore"));
    }
}
