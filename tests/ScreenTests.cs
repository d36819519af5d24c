/*
 * Covers the first-time, intro and settings screens through slide, click and hold commands. The
 * saved difficulty is read from PlayerPrefs, and the label text shows which difficulty is chosen.
 * Exit and Settings act only after being held, and Exit's label and quit request are checked while
 * the hold goes on.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The first-time, intro and settings screens.</summary>
public class ScreenTests : GameTest
{
    /// <summary>
    /// Reads 0 when nothing has been saved.
    /// </summary>
    static int SavedDifficulty => PlayerPrefs.GetInt(Globals.PREFS_KEY_USER_DIFFICULTY, 0);

    static string Label => Obj("DifficultyLabel").GetComponent<Text>().text;

    [Fact]
    public void First_time_screen_saves_each_difficulty_and_ok_leads_to_the_intro()
    {
        PlayerPrefs.SetInt(Globals.PREFS_KEY_USER_DIFFICULTY, 2);
        Load("FirstTimeScreen");
        Run("wait 0.1");
        // A saved difficulty of 2 sets the slider to 2 and the label to "Hard".
        Assert.Equal(2, Obj("DifficultySlider").GetComponent<Slider>().value);
        Assert.Equal("Hard", Label);

        Run("slide DifficultySlider 1");
        // Moving the slider saves the value at once.
        Assert.Equal(1, SavedDifficulty);
        Assert.Equal("Medium", Label);

        Assert.Contains("scene: IntroScreen", Printing("click OK"));
        // OK stores the first-time flag as 1.
        Assert.Equal(1, PlayerPrefs.GetInt(Globals.PREFS_KEY_USER_FIRST_TIME, 0));
    }

    [Fact]
    public void A_slider_value_past_the_difficulties_changes_nothing()
    {
        Load("FirstTimeScreen");
        // A value of 3 is past the three difficulties, so the saved value, the setting and the
        // label all stay at 1.
        Run("slide DifficultySlider 1", "slide DifficultySlider 3");
        Assert.Equal(1, SavedDifficulty);
        Assert.Equal(1, game.settings.difficulty);
        Assert.Equal("Medium", Label);
    }

    [Fact]
    public void Settings_held_in_the_menu_opens_the_settings_screen_which_saves_and_goes_home()
    {
        Load("MainMenu");
        Run("wait 0.1");
        // Settings has to be held for 2 seconds.
        Assert.Contains("scene: Settings", Printing("hold Settings 2"));
        Run("slide DifficultySlider 2");
        Assert.Equal(2, SavedDifficulty);
        Assert.Equal("Hard", Label);
        Assert.Contains("scene: MainMenu", Printing("click Home"));
    }

    [Fact]
    public void Play_picks_and_opens_the_menu()
    {
        Load("IntroScreen");
        string printed = Printing("click Play");
        Assert.Contains("sound: pick", printed);
        Assert.Contains("scene: MainMenu", printed);
    }

    [Fact]
    public void Exit_held_shows_the_label_then_quits()
    {
        Load("IntroScreen");
        Run("wait 0.1");
        var exit = Obj("Exit").GetComponent<EventTrigger>();
        GameObject label = Obj("HoldToActivateLabel");
        // The press goes through a frame by itself, so the label shows while the button is still
        // held.
        Engine.Frame(() => exit.OnPointerDown(new PointerEventData()));
        Assert.True(label.activeSelf);
        Assert.False(Application.quitRequested);

        Run("wait 1.6");
        // After 1.6 seconds of holding, the game quits and the label is hidden.
        Assert.True(Application.quitRequested);
        Assert.False(label.activeSelf);
    }

    [Fact]
    public void Exit_released_early_does_not_quit_and_the_next_press_counts_from_zero()
    {
        Load("IntroScreen");
        // Two holds of 1 second each do not add up to a quit.
        Assert.DoesNotContain("quit", Printing("hold Exit 1", "hold Exit 1"));
        Assert.False(Obj("HoldToActivateLabel").activeSelf);
    }

    [Fact]
    public void The_mascot_starts_its_animation_at_a_random_time()
    {
        Load("IntroScreen");
        Match played = Regex.Match(Printed, @"animate: Mascot state 0 from (\S+)");
        Assert.True(played.Success);
        // The start time is parsed with the invariant culture, matching how it is printed.
        float time = float.Parse(played.Groups[1].Value, CultureInfo.InvariantCulture);
        Assert.InRange(time, 0f, 1f);
    }

    [Fact]
    public void The_ad_button_opens_its_url_and_an_empty_one_nothing()
    {
        Load("IntroScreen");
        Assert.Contains("open url: " + Game.StorePage, Printing("click Ad"));
        // With an empty url, a click opens nothing.
        Obj("Ad").GetComponent<AdButton>().m_AdUrl = "";
        Assert.DoesNotContain("open url", Printing("click Ad"));
    }
}
