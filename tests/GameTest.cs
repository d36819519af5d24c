using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in's state is static, as Unity's is: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game as the example does, with the player's preferences in
/// memory, and reads what the game prints.</summary>
public abstract class GameTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter printed = new StringWriter();
    protected Game game;

    protected GameTest()
    {
        Console.SetOut(printed);
        PlayerPrefs.Use(null);
        game = new Game();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Assert.DoesNotContain("exception:", Printed);
    }

    protected string Printed => printed.ToString();

    protected void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            game.Run(line);
        }
    }

    /// <summary>What the game prints while the lines run.</summary>
    protected string Printing(params string[] lines) => Printing(() => Run(lines));

    protected string Printing(Action act)
    {
        int start = Printed.Length;
        act();
        return Printed.Substring(start);
    }

    /// <summary>Loads the scene and runs its first frame.</summary>
    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Frame();
        Engine.Frame();
    }

    protected static GameObject Obj(string name) => Engine.SceneObjects().First(g => g.name == name);
}
