// The host's part of the game, which Unity's player would do: it builds each scene's objects as
// the scene files would (Scenes.cs), loads the first scene, and runs 60 frames a second while it
// reads the player's input from stdin, one line each (see README.md).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public partial class Game
{
    /// <summary>
    /// Runs one Game for all of stdin: each line is one command, and the loop ends at the end of
    /// input or once Application.quitRequested is set.
    /// </summary>
    public static void Main()
    {
        string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        // Preferences live in a file under the user's local application-data folder, and
        // Engine.Reset in the constructor leaves them alone.
        PlayerPrefs.Use(Path.Combine(folder, "kids-puzzle-game", "prefs.txt"));
        var game = new Game();
        for (string line; !Application.quitRequested && (line = Console.ReadLine()) != null;)
        {
            // Bad input, such as a missing word, an unparsable number, an unknown key name or
            // nothing to act on, is printed and the next line is read; other exceptions end the
            // program.
            try
            {
                game.Run(line);
            }
            catch (Exception e) when (e is InvalidOperationException || e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("cannot do '" + line + "': " + e.Message);
            }
        }
    }

    /// <summary>A start of the game: the game's statics as a new process has them, then the splash.</summary>
    public Game()
    {
        // Reset drops the registered scenes and every object, assets too, so both are made again
        // after it. BuildAssets goes first because the scene builders read its fields.
        Engine.Reset();
        Globals.g_selectedMenuCategory = null;
        Globals.currentLevel = 0;
        Globals.lastLevelWhenShownAds = 0;
        Globals.numberOfLevelsBetweenAds = 0;
        BuildAssets();
        RegisterScenes();
        // LoadScene only records the name; the frame below builds the splash scene at its end and
        // calls Awake, so Start comes in the next frame.
        UnityEngine.SceneManagement.SceneManager.LoadScene("SplashScreen");
        Engine.Frame();
    }

    /// <summary>One input line; each input is delivered within a frame, as Unity's event system does.</summary>
    public void Run(string line)
    {
        // A blank line gives no words, so FirstOrDefault is null and nothing happens.
        string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (word.FirstOrDefault())
        {
            case null:
                break;
            case "wait":
                Wait(Number(word[1]));
                break;
            case "click":
                Input(() => Active<Button>(word[1]).OnPointerClick(new PointerEventData()));
                break;
            case "hold":
                // "hold Exit 2" presses in one frame, steps 120 frames, then releases in one more
                // frame; the release is skipped if the trigger tests false by then.
                EventTrigger trigger = null;
                float seconds = Number(word[2]);
                Input(() => (trigger = Active<EventTrigger>(word[1])).OnPointerDown(new PointerEventData()));
                Wait(seconds);
                Engine.Frame(() => { if (trigger) trigger.OnPointerUp(new PointerEventData()); });
                break;
            case "slide":
                float value = Number(word[2]);
                Input(() => Active<Slider>(word[1]).value = value);
                break;
            case "mouse":
                // The word "down" presses button 0 and "up" releases it. Any other word only moves
                // the mouse, which counts as a drag while the button is held.
                Engine.MouseInput(new Vector3(Number(word[2]), Number(word[3])), word[1] == "down", word[1] == "up");
                Engine.Frame();
                break;
            case "key":
                Engine.KeyInput(Enum.Parse<KeyCode>(word[1]));
                Engine.Frame();
                break;
            case "page":
                int page = int.Parse(word[1]);
                Input(() => (UnityEngine.Object.FindObjectOfType<ScrollSnap>() ?? throw new InvalidOperationException("no pages here")).ChangePage(page));
                break;
            case "show":
                Console.WriteLine(Describe(word[1]));
                break;
            default:
                throw new InvalidOperationException("no such command");
        }
    }

    /// <summary>Delivers the input after the frame's Start calls, as the player acts on what the
    /// screen shows; an input that finds nothing to act on is reported after the frame.</summary>
    static void Input(Action input)
    {
        // The error is kept rather than thrown inside the frame, so Update, coroutines, destroys
        // and any scene load still run before Main sees it.
        InvalidOperationException missing = null;
        Engine.Frame(() =>
        {
            try
            {
                input();
            }
            catch (InvalidOperationException e)
            {
                missing = e;
            }
        });
        if (missing != null)
        {
            throw missing;
        }
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static void Wait(float seconds)
    {
        // Seconds are rounded to whole frames: 0.5 s is 30 frames, while 0.005 s rounds to 0 and
        // steps none.
        for (int i = 0; i < Math.Round(seconds / Engine.FrameTime) && !Application.quitRequested; i++)
        {
            Engine.Frame();
        }
    }

    static T Active<T>(string name) where T : Component
    {
        GameObject found = GameObject.Find(name);
        // A missing object and an object with no T both end in InvalidOperationException.
        T component = found == null ? null : found.GetComponent<T>();
        return component ?? throw new InvalidOperationException("no active " + typeof(T).Name + " named " + name);
    }

    static string Describe(string name)
    {
        // Inactive objects count here too. Sorting on !activeInHierarchy puts active ones first
        // (false before true), so of two objects with one name the active one is shown.
        GameObject g = Engine.SceneObjects().Where(o => o.name == name).OrderBy(o => !o.activeInHierarchy).FirstOrDefault()
            ?? throw new InvalidOperationException("no object named " + name);
        var s = new StringBuilder(name + ": active=" + g.activeInHierarchy);
        if (g.GetComponent<Text>() is Text text)
        {
            s.Append(" text=\"" + text.text + "\"");
        }
        Sprite sprite = g.GetComponentInChildren<Image>()?.sprite ?? g.GetComponentInChildren<SpriteRenderer>()?.sprite;
        if (sprite != null)
        {
            s.Append(" sprite=" + sprite.name);
        }
        // Alpha is printed only below 1, and interactable only when it is false.
        if (g.GetComponent<Image>() is Image image && image.color.a < 1)
        {
            s.Append(" alpha=" + image.color.a.ToString(CultureInfo.InvariantCulture));
        }
        if (g.GetComponent<Button>() is Button button && !button.interactable)
        {
            s.Append(" interactable=False");
        }
        if (g.GetComponent<Toggle>() is Toggle toggle)
        {
            s.Append(" isOn=" + toggle.isOn);
        }
        if (g.GetComponent<Slider>() is Slider slider)
        {
            s.Append(" value=" + slider.value.ToString(CultureInfo.InvariantCulture));
        }
        return s.Append(" position=" + g.transform.position).ToString();
    }
}
