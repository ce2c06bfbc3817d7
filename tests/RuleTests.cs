/*
 * Rule tests that each start a game through Play (its own PlayerPrefs file and a seeded Random),
 * either deal chosen tiles with Deal or tap Auto Deal, then tap through the host and check turns,
 * offered spaces, shown scores and stored totals. Deal puts tiles straight into the hands, moves
 * the starting panel away, starts the game and runs frames until idle, so each assertion sees the
 * state after the opening turn. Tests run one at a time because PlayerPrefs.path, Console output,
 * Random and the tagged Controllers object are shared by the whole process.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RuleTests
{
    /// <summary>A tile dealt straight into a hand, for the rules that need a given deal.</summary>
    static DominoPrefabScript Tile(Play p, int top, int bottom, bool yours)
    {
        List<DominoPrefabScript> hand = yours ? p.gc.yourDominoDPS : p.gc.opponentDominoDPS;
        GameObject parent = yours ? p.gc.dc.yourHandParent : p.gc.dc.opponentHandParent;
        // The tile is parented to the hand without keeping its world position, and is registered
        // in allDominoesDPS as well as in the hand list.
        var tile = Object.Instantiate(p.gc.dc.dominoPrefab, parent.transform, false).GetComponent<DominoPrefabScript>();
        tile.topNumber = top;
        tile.bottomNumber = bottom;
        tile.doubleDotsBool = top == bottom;
        p.gc.dc.allDominoesDPS.Add(tile);
        hand.Add(tile);
        return tile;
    }

    static void Deal(Play p, string yours, string theirs)
    {
        // Each token is read as "a-b" with single digits, so "6-3" gives top 6 and bottom 3 and
        // the middle character is ignored; a token shorter than three characters throws.
        foreach (string t in yours.Split(' ')) Tile(p, t[0] - '0', t[2] - '0', true);
        foreach (string t in theirs.Split(' ')) Tile(p, t[0] - '0', t[2] - '0', false);
        // Moving the panel off its y of 0 makes Play.OnScreen report it gone before StartGame
        // runs.
        p.gc.startingPanel.transform.position = p.bc.offScreenPosition.transform.position;
        p.gc.StartGame();
        Frames.RunUntilIdle();
    }

    /// <summary>
    /// Single throws unless exactly one tile with those numbers is in your hand.
    /// </summary>
    static DominoPrefabScript Yours(Play p, int top, int bottom) => p.gc.yourDominoDPS.Single(d => d.topNumber == top && d.bottomNumber == bottom);

    [Fact]
    public void YouOpenOnATieAndAHigherOpposingDoubleOpensCrosswiseAsTheSpinner()
    {
        var p = new Play("block", 1);
        // With 5-5 as the highest double the choice is yours, so nothing is played and every tile
        // is outlined; in the second deal the opponent's 6-6 is laid unrotated as the spinner, and
        // neither 5-4 nor 4-1 holds a six, so you face the pass panel.
        Deal(p, "5-5 4-1", "6-4 3-3");
        Assert.True(p.gc.yourTurn);
        Assert.Empty(p.gc.playedDPS);
        Assert.All(p.gc.yourDominoDPS, d => Assert.True(d.outline.activeSelf));

        p = new Play("block", 1);
        Deal(p, "5-4 4-1", "6-6 3-3");
        DominoPrefabScript opening = Assert.Single(p.gc.playedDPS);
        Assert.Equal((6, 6), (opening.topNumber, opening.bottomNumber));
        Assert.Equal(0, opening.transform.eulerAngles.z);
        Assert.True(opening.spinner);
        Assert.True(p.gc.yourTurn);
        Assert.All(p.gc.yourDominoDPS, d => Assert.False(d.outline.activeSelf));
        Assert.True(Play.OnScreen(p.uic.passPanel));
    }

    [Fact]
    public void ATileIsOfferedTheEndItMatchesAndADoubleIsOfferedCrosswise()
    {
        var p = new Play("block", 1);
        Deal(p, "6-3 3-1 6-2 3-3 5-4", "0-0");
        p.PlayTile(Yours(p, 6, 3));
        Assert.Equal(90, p.gc.playedDPS[0].transform.eulerAngles.z);
        Assert.True(p.gc.opponentPass);

        // Each tile is tapped to show its one space and tapped again to withdraw it, so the next
        // tile starts with no spaces showing.
        foreach ((int top, int bottom, string space) in new[] { (3, 1, "Bottom Bottom"), (6, 2, "Top Top"), (3, 3, "Bottom Spinner") })
        {
            DominoPrefabScript tile = Yours(p, top, bottom);
            p.Tap(tile);
            Assert.Equal(new[] { space }, p.Spaces.Select(s => s.name));
            p.Tap(tile);
            Assert.Empty(p.Spaces);
        }
        // 5-4 matches neither end, so it is not outlined and a tap neither raises it nor offers a
        // space.
        DominoPrefabScript unplayable = Yours(p, 5, 4);
        Assert.False(unplayable.outline.activeSelf);
        float y = unplayable.transform.position.y;
        p.Tap(unplayable);
        Assert.Equal(y, unplayable.transform.position.y);
        Assert.Empty(p.Spaces);
    }

    [Fact]
    public void DrawingTheBoneyardEmptyWithoutAFitEndsTheRoundForEitherSide()
    {
        var p = new Play("draw", 1);
        Deal(p, "6-6 1-1", "0-0");
        // The opponent's 0-0 cannot take a six, so the round ends and your leftover 1-1 (2 pips)
        // is scored to the opponent.
        p.PlayTile(Yours(p, 6, 6));

        Assert.True(p.gc.opponentPass);
        Assert.True(Play.OnScreen(p.sc.gameOverPanel));
        Assert.Equal("you lose!", p.sc.winText.text);
        Assert.Equal(2, PlayerPrefs.GetInt("opponentDrawScore"));

        p = new Play("draw", 8);
        p.Tap("Auto Deal");
        p.PlayRound();
        Assert.Empty(p.bc.boneyardDPS);
        Assert.True(p.gc.youPass);
        Assert.Null(p.Outlined);
        Assert.True(Play.OnScreen(p.sc.gameOverPanel));
        Assert.False(Play.OnScreen(p.bc.BoneyardPanel));
    }

    [Fact]
    public void InAllFivesTheSpaceOnTheOpeningTileCountsItsFreeEndAndARoundsPointsRoundDownToFive()
    {
        var p = new Play("fives", 1);
        // The opponent's opening scores 10. 6-1 on the six end leaves 1 + 4 = 5 for you; the round
        // then blocks, and your leftover 2-0 (2 pips) rounds down to "+ 0", so the opponent stays
        // at 10.
        Deal(p, "6-1 2-0", "6-4 0-0");
        Assert.Equal("10", p.sc.opponentScoreTopMenu.text);

        p.Tap(Yours(p, 6, 1));
        GameObject space = Assert.Single(p.Spaces);
        Assert.Equal("Top Top", space.name);
        Assert.Equal(5, space.GetComponent<AvailableSpaceScript>().fivesSpaceScore);
        p.Tap(space.transform);

        Assert.Equal("5", p.sc.yourScoreTopMenu.text);
        Assert.Equal(5, PlayerPrefs.GetInt("yourFivesScore"));
        Assert.True(Play.OnScreen(p.sc.gameOverPanel));
        Assert.Equal("+ 0", p.sc.opponentPopupNo.text);
        Assert.Equal(10, PlayerPrefs.GetInt("opponentFivesScore"));
    }

    [Fact]
    public void InAllFivesADoubleLaidAcrossTheOpeningTileLeavesTheHalfItCoversUncounted()
    {
        var p = new Play("fives", 1);
        Deal(p, "1-1 2-0", "3-1 0-0");

        p.Tap(Yours(p, 1, 1));
        GameObject space = Assert.Single(p.Spaces);
        Assert.Equal("Bottom Spinner", space.name);
        // Read against the test's name, 5 is the far end's 3 plus 2 for the double, with the
        // covered 1 left out.
        Assert.Equal(5, space.GetComponent<AvailableSpaceScript>().fivesSpaceScore);
        p.Tap(space.transform);

        Assert.Equal("5", p.sc.yourScoreTopMenu.text);
    }

    [Fact]
    public void InAllFivesTheLastTileLaidScoresFivesAndTheRoundsPointsAddToThat()
    {
        var p = new Play("fives", 1);
        Deal(p, "6-0", "6-5 3-3");
        p.PlayTile(Yours(p, 6, 0));

        Assert.Equal("you win!", p.sc.winText.text);
        // 10 is the fives from laying 6-0 plus the opponent's leftover pips rounded down to a
        // multiple of five.
        Assert.Equal("10", p.sc.yourScoreTotal.text);
        Assert.Equal(10, PlayerPrefs.GetInt("yourFivesScore"));

        p = new Play("fives", 1);
        Deal(p, "6-6 5-2", "6-3");
        p.PlayTile(Yours(p, 6, 6));

        Assert.Equal("you lose!", p.sc.winText.text);
        Assert.Equal("15", p.sc.opponentScoreTopMenu.text);
        // The opponent's 15 from its last tile plus your 5-2 (7 pips, rounded down to 5) gives 20.
        Assert.Equal("20", p.sc.opponentScoreTotal.text);
        Assert.Equal(20, PlayerPrefs.GetInt("opponentFivesScore"));
    }

    [Fact]
    public void TheOpponentsPlayThatLeavesAMultipleOfFiveScoresForIt()
    {
        var p = new Play("fives", 1);
        p.Tap("Auto Deal");
        int before = 0;
        // Steps one play at a time, at most ten, until the opponent's stored total changes; before
        // keeps the total from just before that step.
        for (int i = 0; i < 10 && before == PlayerPrefs.GetInt("opponentFivesScore"); i++)
        {
            before = PlayerPrefs.GetInt("opponentFivesScore");
            p.PlayRound(1);
        }
        int scored = PlayerPrefs.GetInt("opponentFivesScore") - before;
        Assert.True(scored > 0 && scored % 5 == 0);
        // Adds the open pips on the table: a double on an end counts both halves, any other end
        // tile only its unconnected half, so 6-6 gives 12 and 5-3 joined at its top gives 3.
        int open = p.gc.endDominoes.Sum(e => e.doubleDotsBool ? 2 * e.topNumber : (e.topConnected ? 0 : e.topNumber) + (e.bottomConnected ? 0 : e.bottomNumber));
        Assert.Equal(scored, open);
        Assert.Equal(PlayerPrefs.GetInt("opponentFivesScore").ToString(), p.sc.opponentScoreTopMenu.text);
    }

    [Fact]
    public void ATieIsADrawScoredToTheOpponent()
    {
        var p = new Play("block", 1, Play.Prefs("opponentBlockScore=10\n"));
        // After 6-6 and the opponent's reply you pass; both hands then hold 3 pips (2-1 and 3-0),
        // and the tie adds 3 to the stored 10.
        Deal(p, "6-6 2-1", "6-5 3-0");
        p.PlayTile(Yours(p, 6, 6));
        p.Tap("Pass");

        Assert.Equal("draw", p.sc.winText.text);
        Assert.True(p.sc.yourScorePopup.activeSelf && p.sc.opponentScorePopup.activeSelf);
        Assert.Equal(13, PlayerPrefs.GetInt("opponentBlockScore"));
    }

    [Theory]
    [InlineData("block", "yourBlockScore=90", true, 9, false)]
    [InlineData("draw", "opponentDrawScore=90", false, 10, true)]
    [InlineData("fives", "yourFivesScore=228", true, 24, false)]
    [InlineData("fives", "yourFivesScore=228", true, 27, true)]
    public void TheMatchEndsAtAHundredAndAtTwoHundredAndFiftyInAllFives(string variant, string stored, bool youWin, int points, bool over)
    {
        var p = new Play(variant, 1, Play.Prefs(stored + "\n"));
        p.sc.youWin = youWin;
        // Both sides get the same round points, so youWin alone picks whose total grows.
        p.sc.opponentScoreThisRound = p.sc.yourScoreThisRound = points;
        p.sc.UpdateAndStoreScores();
        Frames.RunUntilIdle();

        // 90 + 9 = 99 stays below 100 and 90 + 10 reaches it; in All Fives 24 rounds down to 20
        // (248, not over) while 27 rounds to 25 (253, over 250).
        Assert.Equal(over, Play.OnScreen(p.sc.youWinPanel));
        if (over) Assert.StartsWith(youWin ? "victory is yours!" : "you were vanquished!", p.sc.victoryMessage.text);
    }

    [Fact]
    public void ATapOnWhatIsNotOnTheScreenIsRefused()
    {
        var p = new Play("block", 1);
        // Before any deal no Pass button is showing, and "deal" is not a command, so the host only
        // prints usage and the starting panel stays.
        p.Command("tap Pass");
        Assert.Equal("nothing called 'Pass' can be tapped on the screen\n", p.Output);
        p.Command("deal");
        Assert.Equal("commands: tap <id or name>, quit\n", p.Output);
        Assert.True(Play.OnScreen(p.gc.startingPanel));
    }

    [Fact]
    public void SetupDominoDataMakesTheTwentyEightTilesAllInTheBoneyard()
    {
        Frames.Reset();
        // Only a bare Controllers object with a DominoController is built, with no host or Play,
        // after Frames is reset.
        DominoController dc = new GameObject("Controllers").AddComponent<DominoController>();

        dc.SetupDominoData();

        // Distinct pairs with bottom no greater than top number 7 × 8 / 2 = 28 for pips 0 to 6,
        // seven of them doubles; the boneyard must hold the same tiles in the same order.
        Assert.Equal(28, dc.allDominoes.Select(d => (d.topNo, d.bottomNo)).Distinct().Count());
        Assert.All(dc.allDominoes, d => Assert.InRange(d.bottomNo, 0, d.topNo));
        Assert.Equal(7, dc.allDominoes.Count(d => d.doubleDots));
        Assert.All(dc.allDominoes, d => Assert.Equal(d.topNo == d.bottomNo, d.doubleDots));
        Assert.Equal(dc.allDominoes, dc.boneYard);
    }

    [Fact]
    public void InDrawTheGameOverPanelLeavesTheLosersTotalAndCountsTheWinnersUpToTheStoredOne()
    {
        var p = new Play("draw", 8, Play.Prefs("yourDrawScore=20\nopponentDrawScore=30\n"));
        p.Tap("Auto Deal");
        p.PlayRound();

        // The loser's leftover pips go to the winner, so your stored 20 stays and the opponent's
        // 30 grows by yours.
        int yours = p.gc.yourDominoDPS.Sum(d => d.topNumber + d.bottomNumber);
        Assert.Equal("you lose!", p.sc.winText.text);
        Assert.NotEqual(0, p.sc.opponentScoreThisRound);
        Assert.Equal("20", p.sc.yourScoreTotal.text);
        Assert.Equal((30 + yours).ToString(), p.sc.opponentScoreTotal.text);
        Assert.Equal(20, PlayerPrefs.GetInt("yourDrawScore"));
        Assert.Equal(30 + yours, PlayerPrefs.GetInt("opponentDrawScore"));
    }

    [Fact]
    public void WhenTheOpponentLaysItsLastTileTheRoundEndsOnceAndNoTurnFollows()
    {
        var p = new Play("block", 12);
        p.Tap("Auto Deal");
        p.PlayRound();

        Assert.Empty(p.gc.opponentDominoDPS);
        Assert.True(Play.OnScreen(p.sc.gameOverPanel));
        Assert.False(Play.OnScreen(p.uic.passPanel));
        Assert.All(p.gc.yourDominoDPS, d => Assert.False(d.outline.activeSelf));
        // On a fresh prefs file the opponent's total equals your leftover pips exactly once, so
        // scoring the ending twice would fail here.
        Assert.Equal(p.gc.yourDominoDPS.Sum(d => d.topNumber + d.bottomNumber), PlayerPrefs.GetInt("opponentBlockScore"));
    }

    [Fact]
    public void WithNoMoveAndAnEmptyBoneyardTheRoundEnds()
    {
        var p = new Play("draw", 40);
        p.Tap("Auto Deal");
        // Steps at most 60 times until the pass panel shows with the boneyard empty; the round
        // must not yet be over then.
        for (int i = 0; i < 60 && !(Play.OnScreen(p.uic.passPanel) && p.bc.boneyardDPS.Count == 0); i++) p.PlayRound(1);
        Assert.False(Play.OnScreen(p.sc.gameOverPanel));

        // Acknowledging the empty boneyard with no move is what ends the round.
        p.Tap("Boneyard OK");

        Assert.True(Play.OnScreen(p.sc.gameOverPanel));
        Assert.False(Play.OnScreen(p.bc.BoneyardPanel));
        Assert.Equal("you lose!", p.sc.winText.text);
    }
}
