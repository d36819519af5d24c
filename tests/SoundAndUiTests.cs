/*
 * Calls AudioManager's static methods in a loaded scene and checks the lines it prints. With no
 * scene loaded, those calls print nothing. The tooltip and accordion components are built on bare
 * GameObjects.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

/// <summary>The AudioManager of a scene and the UI-extension pieces.</summary>
public class SoundAndUiTests : GameTest
{
    [Fact]
    public void The_audio_manager_plays_sounds_music_and_delayed_sounds()
    {
        Load("IntroScreen");
        // One-shot sounds print "sound:" lines, and music prints "play:" lines.
        Assert.Contains("sound: applause", Printing(() => AudioManager.PlayOneShot(GameSound.Applause)));
        Assert.Contains("sound: moo", Printing(() => AudioManager.PlayOneShot(new AudioClip("moo", 1))));
        Assert.Contains("play: menu-music", Printing(() => AudioManager.Play(GameMusic.Menu)));
        Assert.Contains("play: gameplay-music", Printing(() => AudioManager.Play(GameMusic.Gameplay)));

        // The delayed sound has not played after 0.4 seconds and has played by 0.6 seconds.
        Assert.DoesNotContain("play:", Printing(() => AudioManager.PlayDelayed(GameSound.Pick, 0.5f)));
        Assert.DoesNotContain("play:", Printing("wait 0.4"));
        Assert.Contains("play: pick", Printing("wait 0.2"));
        // The delayed clip stays set on the scene's AudioSource.
        Assert.Equal("pick", Object.FindObjectOfType<AudioSource>().clip.name);
    }

    [Fact]
    public void With_no_audio_manager_the_calls_do_nothing()
    {
        // Resetting the engine leaves no AudioManager, so every call prints nothing.
        Engine.Reset();
        string printed = Printing(() =>
        {
            AudioManager.PlayOneShot(GameSound.Pick);
            AudioManager.PlayOneShot(new AudioClip("moo", 1));
            AudioManager.Play(GameMusic.Menu);
            AudioManager.PlayDelayed(GameSound.Pick, 0);
        });
        Assert.Empty(printed);
    }

    [Fact]
    public void The_tooltip_item_finds_its_text_starts_hidden_and_shows_at_its_offset()
    {
        var tooltip = new GameObject("Tooltip");
        var label = new GameObject("Label");
        label.transform.SetParent(tooltip.transform);
        Text text = label.AddComponent<Text>();
        var item = tooltip.AddComponent<BoundTooltipItem>();
        // Adding the item finds the Text on its child.
        Assert.Same(text, item.TooltipText);
        Assert.False(item.IsActive);

        item.ToolTipOffset = new Vector3(1, -1, 0);
        item.ShowTooltip("Drag me", new Vector3(2, 3, 0));
        Assert.Equal("Drag me", text.text);
        // The tooltip is shown at the point plus the offset: (2, 3) + (1, -1) = (3, 2).
        Assert.Equal(new Vector3(3, 2, 0), tooltip.transform.position);
        Assert.True(item.IsActive);
        item.HideTooltip();
        Assert.False(item.IsActive);
    }

    [Fact]
    public void An_accordion_brings_its_layout_group_size_fitter_and_toggle_group()
    {
        var accordion = new GameObject("Accordion");
        // Adding an Accordion also adds a vertical layout group, a size fitter and a toggle group.
        accordion.AddComponent<Accordion>();
        Assert.NotNull(accordion.GetComponent<VerticalLayoutGroup>());
        Assert.NotNull(accordion.GetComponent<ContentSizeFitter>());
        Assert.NotNull(accordion.GetComponent<ToggleGroup>());
    }
}
