/*
 * Drives the jigsaw scene through the game's text commands and checks the results in object
 * positions and in the printed sound and scene lines. Mouse turns world points into screen points
 * for "mouse" commands. Target finds a piece's cell by matching its mask material against the Easy
 * masks. Place releases the pointer at the offset a dragged piece keeps from it, so the piece
 * lands on that cell. Solve repeats Place while a shown piece can still be dragged, so it depends
 * on the hidden piece appearing as slots free up.
 */
using System;
using System.Linq;
using GameSettings;
using UnityEngine;
using Xunit;

/// <summary>The jigsaw, its balloons and the next level, played on the Easy
/// difficulty: four pieces of a level image 8 units wide, three of them in the start slots.</summary>
public class JigsawTests : GameTest
{
    /// <summary>
    /// Four pieces over an image 8 units wide give a 2 by 2 grid of 4-unit cells, and the mask
    /// offsets are counted in these cells.
    /// </summary>
    const float Cell = 4;

    /// <summary>
    /// Only children with a BoxCollider2D count as pieces; inactive children are included, which is
    /// how the hidden piece is found.
    /// </summary>
    static GameObject[] Pieces() =>
        Obj("Puzzle").transform.Cast<Transform>().Select(t => t.gameObject).Where(g => g.GetComponent<BoxCollider2D>() != null).ToArray();

    /// <summary>
    /// Tests index these children, so the order in which they were added matters.
    /// </summary>
    static Transform[] Balloons() => Obj("Balloons").transform.Cast<Transform>().ToArray();

    static SquarePuzzle Puzzle => Obj("SquarePuzzle").GetComponent<SquarePuzzle>();

    /// <summary>
    /// Only x and y are compared, to three decimals, so z and rounding from the camera conversion
    /// cannot fail a check.
    /// </summary>
    static void AssertAt(Vector3 expected, Vector3 actual)
    {
        Assert.Equal(expected.x, actual.x, 3);
        Assert.Equal(expected.y, actual.y, 3);
    }

    /// <summary>
    /// The command takes screen coordinates; Invariant formatting keeps a decimal point in the text
    /// whatever the current culture.
    /// </summary>
    void Mouse(string action, Vector3 world)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        Run(FormattableString.Invariant($"mouse {action} {p.x} {p.y}"));
    }

    /// <summary>The top left of the piece's own cell of the image.</summary>
    Vector3 Target(GameObject piece)
    {
        Material mask = piece.transform.GetChild(0).GetComponent<SpriteRenderer>().material;
        // Single throws unless exactly one Easy mask config holds this very material, so a piece
        // with a shared or unknown mask fails here.
        PuzzleMaskConfig cell = game.settings.difficulties[0]._puzzleMasks.Single(m => m._mask == mask);
        // Offsets move left and down from the background; for example, xOffset 1 and yOffset 1
        // give the background position plus (-4, -4).
        return Obj("puzzle_background").transform.position + new Vector3(-cell.xOffset * Cell, -cell.yOffset * Cell);
    }

    /// <summary>Presses the piece, moves the pointer to a point for two frames and releases it.</summary>
    void Drag(GameObject piece, Vector3 to)
    {
        // The press lands a little right of and below the piece's position, so it falls on the
        // piece's collider.
        Mouse("down", piece.transform.position + new Vector3(0.1f, -0.1f));
        Mouse("move", to);
        Mouse("move", to);
        Mouse("up", to);
    }

    /// <summary>A dragged piece hangs half a cell left of and a cell above the pointer.</summary>
    void Place(GameObject piece) => Drag(piece, Target(piece) + new Vector3(Cell / 2, -Cell));

    void Solve()
    {
        // Pieces are looked up again on each pass because placing one disables its collider and
        // may activate the hidden piece; the loop ends when no active piece has an enabled
        // collider.
        for (GameObject piece; (piece = Pieces().FirstOrDefault(p => p.activeSelf && p.GetComponent<BoxCollider2D>().enabled)) != null;)
        {
            Place(piece);
        }
    }

    /// <summary>
    /// Replaces the manager's sets with one set of a single test sprite, so the direction of the
    /// balloons is fixed by moveUp.
    /// </summary>
    static void UseBalloons(bool moveUp) => Game.Set(Obj("BalloonsManager").GetComponent<BalloonsManager>(), "_balloonSets",
        new[] { new BalloonSet { balloons = new[] { new Sprite("test-balloon", 1, 1.5f) }, moveUp = moveUp } });

    [Fact]
    public void A_level_is_played_by_dragging_each_piece_onto_its_cell()
    {
        Load("GamePlay");
        var image = Obj("puzzle_background").GetComponent<SpriteRenderer>();
        Assert.Equal("cow", image.sprite.name);
        // The background image is drawn at half alpha.
        Assert.Equal(0.5f, image.material.color.a);
        GameObject[] pieces = Pieces();
        Assert.Equal(4, pieces.Length);
        GameObject[] shown = pieces.Where(p => p.activeSelf).ToArray();
        Assert.Equal(3, shown.Length);
        // The three shown pieces stand at three different heights, each in a start slot.
        Assert.Equal(3, shown.Select(p => p.transform.position.y).Distinct().Count());
        Assert.All(shown, p => Assert.Contains((Vector2)p.transform.position, Puzzle.m_pieceStartPos));

        // With the pointer at the origin, the held piece sits at (-2, 4), half a cell left of and
        // a cell above it, which is the offset Place allows for.
        Mouse("down", shown[0].transform.position + new Vector3(0.1f, -0.1f));
        Mouse("move", Vector3.zero);
        AssertAt(new Vector3(-Cell / 2, Cell), shown[0].transform.position);
        Mouse("up", Vector3.zero);

        string solved = Printing(Solve);
        Assert.All(pieces, p => AssertAt(Target(p), p.transform.position));
        // Splitting on n matches gives n + 1 parts, so the count is one "place" sound for each of
        // the four pieces.
        Assert.Equal(4, solved.Split("sound: place").Length - 1);
        Assert.Contains("sound: moo", solved);
        // Solving spawns five balloons and a clone of the FX object.
        Assert.Equal(5, Balloons().Length);
        Assert.Contains("FX(Clone)", Engine.SceneObjects().Select(g => g.name));
        string sounds = Printing("wait 1.6");
        // The "complete" sound is printed before "applause" within 1.6 seconds.
        Assert.True(sounds.IndexOf("sound: complete") < sounds.IndexOf("sound: applause"));
    }

    [Fact]
    public void A_piece_released_away_from_its_cell_goes_back_to_its_slot()
    {
        Load("GamePlay");
        GameObject piece = Pieces().First(p => p.activeSelf);
        Vector3 slot = piece.transform.position;
        Drag(piece, Vector3.zero);
        // A drop away from the cell plays "misplace", puts the piece back in its slot and leaves
        // its collider on, so it can be dragged again.
        Assert.Contains("sound: misplace", Printed);
        AssertAt(slot, piece.transform.position);
        Assert.True(piece.GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void The_hidden_piece_takes_the_slot_a_placed_piece_frees()
    {
        Load("GamePlay");
        GameObject hidden = Pieces().Single(p => !p.activeSelf);
        GameObject piece = Pieces().First(p => p.activeSelf);
        Vector3 slot = piece.transform.position;
        Place(piece);
        // The hidden piece is activated at the exact position of the slot the placed piece left.
        Assert.True(hidden.activeSelf);
        AssertAt(slot, hidden.transform.position);
    }

    [Fact]
    public void Balloons_rise_pop_under_the_held_pointer_and_tell_the_puzzle_when_gone()
    {
        Load("GamePlay");
        UseBalloons(moveUp: true);
        Solve();
        Transform[] balloons = Balloons();
        float start = balloons[2].position.y;
        // A rising set starts below the view and moves about 3 units a second: 6 units higher
        // after 2 seconds.
        Assert.True(start < -4.9f);
        Run("wait 2");
        Assert.Equal(start + 6, balloons[2].position.y, 1);

        // Pressing on one balloon and moving over another while the pointer is still held pops
        // both.
        Mouse("down", balloons[0].position);
        Mouse("move", balloons[1].position);
        Mouse("up", balloons[1].position);
        Assert.False(balloons[0].gameObject.activeSelf);
        Assert.False(balloons[1].gameObject.activeSelf);
        Assert.Contains("sound: pop", Printed);
        // Next stays hidden while balloons remain, and appears once the rest are gone.
        Assert.False(Obj("Next").activeSelf);

        Run("wait 3.5");
        Assert.True(Obj("Next").activeSelf);
    }

    [Fact]
    public void A_falling_set_comes_down_from_above()
    {
        Load("GamePlay");
        UseBalloons(moveUp: false);
        Solve();
        Transform[] balloons = Balloons();
        float start = balloons[0].position.y;
        // A falling set starts above the view and drops about 3 units a second.
        Assert.True(start > 4.9f);
        Run("wait 1");
        Assert.Equal(start - 3, balloons[0].position.y, 1);
        Run("wait 5");
        Assert.True(Obj("Next").activeSelf);

        // A rising set in a later round of the same scene rises.
        UseBalloons(moveUp: true);
        // A second initBalloons call builds a new Balloons object; the last one with that name is
        // taken as the one this call made.
        Obj("BalloonsManager").GetComponent<BalloonsManager>().initBalloons();
        Transform rising = Engine.SceneObjects().Last(g => g.name == "Balloons").transform.GetChild(0);
        start = rising.position.y;
        Run("wait 1");
        Assert.Equal(start + 3, rising.position.y, 1);
    }

    [Fact]
    public void Next_plays_the_following_level_in_its_mode_and_back_held_goes_home()
    {
        Load("GamePlay");
        Solve();
        Run("wait 6");
        // Level 0 is followed by level 1, which is played in GamePlay.
        Assert.Contains("scene: GamePlay", Printing("click Next"));
        Assert.Equal(1, Globals.currentLevel);

        Run("wait 0.1");
        // Calling onBalloonsFinished directly shows Next without solving level 1; level 2 then
        // opens in MemoryGame, so the scene follows each level's mode.
        Puzzle.onBalloonsFinished();
        Assert.Contains("scene: MemoryGame", Printing("click Next"));
        Assert.Equal(2, Globals.currentLevel);
        // Back has to be held for 2 seconds before it goes to the main menu.
        Assert.Contains("scene: MainMenu", Printing("hold Back 2"));
    }

    [Fact]
    public void Next_after_the_last_level_wraps_to_the_first()
    {
        // Level 5 is the last one, so Next wraps around to level 0.
        Globals.currentLevel = 5;
        Load("GamePlay");
        Run("wait 0.1");
        Puzzle.onBalloonsFinished();
        Assert.Contains("scene: GamePlay", Printing("click Next"));
        Assert.Equal(0, Globals.currentLevel);
    }

    [Fact]
    public void Finished_balloons_record_the_level_only_past_the_gap_since_the_last_ads()
    {
        // With the last ads at level 1 and a gap of 2, level 3 (3 - 1 = 2) does not pass the gap
        // and nothing is recorded. Level 4 (4 - 1 = 3) does pass it and is recorded. Next shows in
        // both cases.
        Globals.lastLevelWhenShownAds = 1;
        Globals.numberOfLevelsBetweenAds = 2;
        Globals.currentLevel = 3;
        Load("GamePlay");
        Run("wait 0.1");
        Puzzle.onBalloonsFinished();
        Assert.Equal(1, Globals.lastLevelWhenShownAds);
        Assert.True(Obj("Next").activeSelf);

        Globals.currentLevel = 4;
        Puzzle.onBalloonsFinished();
        Assert.Equal(4, Globals.lastLevelWhenShownAds);
    }
}
