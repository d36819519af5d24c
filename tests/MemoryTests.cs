/*
 * Plays the memory board by clicking cards by index and reading each card's Image: the sprite name
 * is its face and an alpha of 0 marks it as matched. PlayBoard turns pairs the way a player with a
 * perfect memory would. The other tests check mismatches, clicks that are ignored, and where Next
 * leads.
 */
using System.Linq;
using UnityEngine.UI;
using Xunit;

/// <summary>The memory game; the Easy board has four cards in two columns.</summary>
public class MemoryTests : GameTest
{
    /// <summary>
    /// Each card object is named by its index on the board.
    /// </summary>
    static Image Card(int index) => Obj(index.ToString()).GetComponent<Image>();

    static string Face(int index) => Card(index).sprite.name;

    static bool Matched(int index) => Card(index).color.a == 0;

    /// <summary>Plays as a player does: turns two cards at a time, remembering the faces they
    /// showed, until every card is matched.</summary>
    void PlayBoard(int count)
    {
        // Holds the face last shown at each index; an entry stays null until that card has been
        // turned.
        var seen = new string[count];
        // Matched cards drop out after each pair's wait, and the loop ends when none are left.
        for (var open = Enumerable.Range(0, count).ToList(); open.Count > 0; open.RemoveAll(Matched))
        {
            // First prefers a known face whose partner is also known, and otherwise takes an
            // unseen card. For faces A B A B: 0 (A) and 1 (B) miss; then 2 (A) finds 0; then 3 (B)
            // finds 1.
            int first = open.FirstOrDefault(i => seen[i] != null && open.Any(j => j != i && seen[j] == seen[i]), -1);
            first = first < 0 ? open.First(i => seen[i] == null) : first;
            Run("click " + first);
            seen[first] = Face(first);
            // Second takes a known card with the first card's face if there is one, and otherwise
            // another unseen card.
            int second = open.FirstOrDefault(j => j != first && seen[j] == seen[first], -1);
            second = second < 0 ? open.First(j => j != first && seen[j] == null) : second;
            Run("click " + second);
            seen[second] = Face(second);
            // The wait is longer than the one second a mismatched pair stays face up.
            Run("wait 1.1");
        }
    }

    [Fact]
    public void A_board_is_played_pair_by_pair_to_the_balloons_and_next()
    {
        Globals.currentLevel = 2;
        Load("MemoryGame");
        var grid = Obj("Cards").GetComponent<GridLayoutGroup>();
        Assert.Equal(2, grid.constraintCount);
        // Cells are square: 0.8 × 1080 / 2 = 432 units a side.
        Assert.Equal(0.8f * 1080 / 2, grid.cellSize.y, 3);
        Assert.Equal(grid.cellSize.y, grid.cellSize.x);
        Assert.Equal(4, Obj("Cards").transform.childCount);
        Assert.All(Enumerable.Range(0, 4), i => Assert.StartsWith("back-", Face(i)));

        string played = Printing(() => PlayBoard(4));
        // Every face appears an even number of times, so the cards form pairs.
        Assert.All(Enumerable.Range(0, 4).GroupBy(Face), pair => Assert.Equal(0, pair.Count() % 2));
        Assert.All(Enumerable.Range(0, 4), i => Assert.False(Obj(i.ToString()).GetComponent<Button>().interactable));
        Assert.Contains("sound: place", played);
        Assert.Contains("FX(Clone)", UnityEngine.Engine.SceneObjects().Select(g => g.name));
        Assert.Contains("sound: applause", Printing("wait 6"));

        Assert.Contains("scene: MemoryGame", Printing("click Next"));
        Assert.Equal(3, Globals.currentLevel);
        Assert.Contains("scene: MainMenu", Printing("hold Back 2"));
    }

    [Fact]
    public void Two_different_cards_turn_back_after_a_second()
    {
        // The loop walks through the pairs (0,1), (2,3) and so on until two different faces are
        // turned, letting each matched pair settle first.
        game.settings.difficulty = 2;
        Load("MemoryGame");
        string back = Face(0);
        int i = 0;
        Run("click 0", "click 1");
        while (Face(i) == Face(i + 1))
        {
            i += 2;
            Run("wait 1.1", "click " + i, "click " + (i + 1));
        }
        // The mismatch plays "misplace" and both cards show the back face again.
        Assert.Contains("sound: misplace", Printing("wait 1.1"));
        Assert.Equal(back, Face(i));
        Assert.Equal(back, Face(i + 1));
    }

    [Fact]
    public void A_third_card_while_two_are_shown_and_a_matched_card_do_nothing()
    {
        Load("MemoryGame");
        string back = Face(0);
        // A third click while two cards are face up leaves that card face down.
        Run("click 0", "click 1", "click 2");
        Assert.Equal(back, Face(2));

        Run("wait 1.1");
        PlayBoard(4);
        // Clicking a card that is already matched plays no "pick" sound.
        Assert.DoesNotContain("sound: pick", Printing("click 0"));
    }

    [Fact]
    public void Next_replays_a_level_that_says_play_again()
    {
        // Level 3 replays itself: Next reloads MemoryGame and the level stays 3.
        Globals.currentLevel = 3;
        Load("MemoryGame");
        Obj("MemoryGame").GetComponent<MemoryGame>().onBalloonsFinished();
        Assert.Contains("scene: MemoryGame", Printing("click Next"));
        Assert.Equal(3, Globals.currentLevel);
    }
}
