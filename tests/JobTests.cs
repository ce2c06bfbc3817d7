/*
 * Drives the whole game through Play with a game type ("draw", "block" or "fives"), a seed and
 * sometimes a prefs file. The tests tap buttons by label, tap tiles or spaces, then check the
 * printed screen, the stored PlayerPrefs and state reached through p.gc, p.bc, p.sc and p.uic. The
 * expected tiles and outcomes depend on the deal each seed produces, so changing a seed changes
 * what a test can assert.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job, played through the host as a player would.</summary>
public class JobTests
{
    [Fact]
    public void StartFadesInAndSlidesInTheStartingPanelWithTheSavedTotals()
    {
        // The prefs text uses the key=value lines that PlayerPrefs.path parses; the block total of
        // 50 is there only so that it differs from the draw totals that must show.
        var p = new Play("draw", 1, Play.Prefs("yourDrawScore=12\nopponentDrawScore=7\nyourBlockScore=50\n"));

        Assert.StartsWith("screen 1080 x 2280, music volume 0.8\n", p.Screen);
        // An alpha of zero means the fade panel has finished fading in.
        Assert.Equal(0, p.sc.fadePanel.color.a);
        Assert.True(Play.OnScreen(p.gc.startingPanel));
        Assert.Contains("Starting Panel\n  Game Type \"draw dominoes\"\n  Your Total \"12\"\n  Opponent Total \"7\"\n", p.Screen);
        Assert.Contains("Top Menu\n  Your Score \"12\"\n  Opponent Score \"7\"\n", p.Screen);
    }

    [Fact]
    public void AutoDealGivesSevenEachAndTheOpponentsHigherTileOpensAtTheCentreScoringFives()
    {
        var p = new Play("fives", 5);
        p.Tap("Auto Deal");

        Assert.False(Play.OnScreen(p.gc.startingPanel));
        // The counts trace the deal: 28 tiles minus 7 for each side leaves 14 in the boneyard, and
        // the opponent's 7 drop to 6 once it lays the opening tile.
        Assert.Equal(7, p.gc.yourDominoDPS.Count);
        Assert.Equal(6, p.gc.opponentDominoDPS.Count);
        Assert.Equal(14, p.bc.boneyardDPS.Count);
        DominoPrefabScript opening = Assert.Single(p.gc.playedDPS);
        Assert.Equal((6, 4), (opening.topNumber, opening.bottomNumber));
        // The 6-4, with 10 pips, opened because no tile left in the opponent's hand has more pips.
        Assert.All(p.gc.opponentDominoDPS, d => Assert.True(d.topNumber + d.bottomNumber <= 10));
        // Tappable objects are printed with their Button's instance ID in brackets; the opening
        // tile lies at (0, 100), turned 90 degrees, with its bar and both halves showing.
        Assert.Contains($"[{opening.GetComponent<UnityEngine.UI.Button>().GetInstanceID()}] Domino(Clone) at (0, 100) turn 90\n    bar\n    top 6\n    bottom 4\n", p.Screen);
        // In fives, 6 + 4 = 10 is a multiple of five, so the opener scores 10, which is also
        // stored under the opponent's fives key.
        Assert.Equal("10", p.sc.opponentScoreTopMenu.text);
        Assert.Equal(10, PlayerPrefs.GetInt("opponentFivesScore"));
    }

    [Fact]
    public void ChooseOwnBringsSevenTappedTilesFaceUpIntoTheHandAndStartsTheGame()
    {
        var p = new Play("draw", 3);
        p.Tap("Choose Own");

        Assert.True(Play.OnScreen(p.bc.BoneyardPanel));
        Assert.Equal(28, p.bc.boneyardDPS.Count);
        // An inactive bar shows that every tile in the boneyard is face down.
        Assert.All(p.bc.boneyardDPS, d => Assert.False(d.bar.activeSelf));
        DominoPrefabScript[] chosen = p.bc.boneyardDPS.Take(7).ToArray();
        foreach (DominoPrefabScript tile in chosen) p.Tap(tile);

        Assert.Equal(chosen, p.gc.yourDominoDPS);
        Assert.All(chosen, d => Assert.True(d.bar.activeSelf && d.topNumbers[d.topNumber].activeSelf));
        Assert.All(chosen, d => Assert.Equal(p.gc.dc.yourHandParent.transform, d.transform.parent));
        // Your 7 come from your own taps, so the opening tile has to be one of the opponent's 7
        // dealt tiles.
        Assert.Equal(7, p.gc.opponentDominoDPS.Count + p.gc.playedDPS.Count);
        Assert.All(p.gc.opponentDominoDPS, d => Assert.Equal(chosen[0].transform.localScale, d.transform.localScale));
        Assert.Equal(14, p.bc.boneyardDPS.Count);
        Assert.False(Play.OnScreen(p.bc.BoneyardPanel));
        Assert.Single(p.gc.playedDPS);
        // Vibration is on at the start, so the tile taps buzz for 80 ms.
        Assert.Contains("(the phone vibrates for 80 ms)", p.Output);
    }

    /// <summary>
    /// Sums the x and y gaps between the two world positions and ignores z.
    /// </summary>
    static float Distance(Transform a, Transform b)
    {
        Vector3 d = a.position - b.position;
        return System.Math.Abs(d.x) + System.Math.Abs(d.y);
    }

    [Fact]
    public void YourMoveRaisesAnOutlinedTileShowsItsSpacesAndLaysItTurnedToMatch()
    {
        var p = new Play("block", 7);
        p.Tap("Auto Deal");
        // Before anything is on the table, every tile in your hand is outlined as playable.
        Assert.All(p.gc.yourDominoDPS, d => Assert.True(d.outline.activeSelf));
        DominoPrefabScript first = p.gc.yourDominoDPS.First(d => d.topNumber == 6 && d.bottomNumber == 6);
        float y = first.transform.position.y;
        p.Tap(first);
        // The first tap raises the tile by 20; a second tap on the raised opening tile lays it
        // without offering any spaces.
        Assert.Equal(y + 20, first.transform.position.y);
        p.Tap(first);
        Assert.Equal(first, p.gc.playedDPS[0]);
        Assert.Equal(p.gc.dc.playedDominoParent.transform, first.transform.parent);

        DominoPrefabScript tile = p.Outlined;
        y = tile.transform.position.y;
        p.Tap(tile);
        GameObject space = Assert.Single(p.Spaces);
        Assert.Contains($"[{space.GetComponent<UnityEngine.UI.Button>().GetInstanceID()}] {space.name}\n", p.Screen);
        // Tapping a raised tile again lowers it back to where it was and withdraws its spaces.
        p.Tap(tile);
        Assert.Equal(y, tile.transform.position.y);
        Assert.Empty(p.Spaces);

        p.Tap(tile);
        DominoPrefabScript end = space.transform.parent.GetComponent<DominoPrefabScript>();
        p.Tap(space.transform);
        Assert.Contains(tile, p.gc.playedDPS);
        // The half that matches the end it was laid on lies next to that end.
        Transform matching = tile.topNumber == end.topNumber || tile.topNumber == end.bottomNumber ? tile.top : tile.bottom;
        Transform other = matching == tile.top ? tile.bottom : tile.top;
        Assert.True(Distance(matching, end.transform) < Distance(other, end.transform));

        // Once both sides of the opening double are taken, its top and bottom are offered, whoever
        // opened: you in fives 33, the opponent in fives 37.
        foreach (int seed in new[] { 33, 37 })
        {
            p = new Play("fives", seed);
            p.Tap("Auto Deal");
            DominoPrefabScript opening = p.PlayUntil(d => d == p.gc.playedDPS[0] && d.doubleDotsBool && d.leftSpinnerConnected && d.rightSpinnerConnected && p.OutlinedFits(d));
            p.Tap(p.Outlined);
            Assert.Equal(new[] { opening.topTop, opening.bottomBottom }, p.Spaces);
        }
        // The 6-0 goes on top of the 6-6; a 3-0 on it leaves 1 + 1 + 3, the double adding nothing.
        p.Tap(p.Spaces[0].transform);
        p.Tap(p.gc.yourDominoDPS.Single(d => d.topNumber == 3 && d.bottomNumber == 0));
        Assert.Equal(5, Assert.Single(p.Spaces).GetComponent<AvailableSpaceScript>().fivesSpaceScore);
    }

    [Fact]
    public void TheOpponentLaysItsHighestPlayableTileOnAFittingEnd()
    {
        var p = new Play("block", 7);
        p.Tap("Auto Deal");
        DominoPrefabScript first = p.gc.yourDominoDPS.First(d => d.topNumber == 6 && d.bottomNumber == 6);
        // OrderBy is stable, so among tiles with equal pip counts Last picks the one that comes
        // later in the opponent's hand.
        DominoPrefabScript expected = p.gc.opponentDominoDPS.Where(d => d.topNumber == 6 || d.bottomNumber == 6)
            .OrderBy(d => d.topNumber + d.bottomNumber).Last();

        p.Tap(first);
        p.Tap(first);

        Assert.Equal(new[] { first, expected }, p.gc.playedDPS);
        Assert.True(expected.bar.activeSelf);
        Assert.True(first.leftSpinnerConnected || first.rightSpinnerConnected);
        // The opponent began with 7 because you opened, and it has laid one.
        Assert.Equal(6, p.gc.opponentDominoDPS.Count);
        Assert.True(p.gc.yourTurn);
    }

    /// <summary>Lays outlined tiles until the pass panel comes.</summary>
    static void PlayUntilPass(Play p)
    {
        while (!Play.OnScreen(p.uic.passPanel)) p.PlayTile(p.Outlined);
    }

    [Fact]
    public void WithoutAMoveInDrawYouDrawFromTheBoneyardUntilATileFitsAndSoDoesTheOpponent()
    {
        var p = new Play("draw", 3);
        p.Tap("Auto Deal");
        PlayUntilPass(p);
        Assert.Contains("Pass Panel\n  Pass Text \"no move: take a tile from the boneyard\"\n  [", p.Screen);
        // In draw, the pass panel offers Boneyard OK and no Pass button.
        Assert.DoesNotContain("] Pass\n", p.Screen);

        p.Tap("Boneyard OK");
        Assert.True(Play.OnScreen(p.bc.BoneyardPanel));
        int hand = p.gc.yourDominoDPS.Count;
        while (p.Outlined == null) p.Tap(p.bc.boneyardDPS[0]);
        Assert.False(Play.OnScreen(p.bc.BoneyardPanel));
        Assert.Equal(p.Outlined, p.gc.yourDominoDPS.Last());

        int opponentBefore = p.gc.opponentDominoDPS.Count, boneyardBefore = p.bc.boneyardDPS.Count;
        p.PlayTile(p.Outlined);
        int drawn = boneyardBefore - p.bc.boneyardDPS.Count;
        Assert.Equal(2, drawn);
        // Every drawn tile goes into the opponent's hand and one tile leaves it for the table, so
        // for example 6 + 2 - 1 = 7.
        Assert.Equal(opponentBefore + drawn - 1, p.gc.opponentDominoDPS.Count);
        Assert.False(Play.OnScreen(p.uic.opponentPassesPanel));
    }

    [Fact]
    public void InBlockAStuckSidePassesAndTwoPassesInARowEndTheRound()
    {
        var p = new Play("block", 20);
        p.Tap("Auto Deal");
        for (int i = 0; i < 4; i++) p.PlayTile(p.Outlined);
        int opponent = p.gc.opponentDominoDPS.Count;
        p.PlayTile(p.Outlined);
        // An unchanged opponent hand together with the opponentPass flag shows the opponent passed
        // and the turn came straight back to you.
        Assert.Equal(opponent, p.gc.opponentDominoDPS.Count);
        Assert.True(p.gc.opponentPass);
        Assert.True(p.gc.yourTurn);
        p.PlayTile(p.Outlined);

        Assert.True(Play.OnScreen(p.uic.passPanel));
        Assert.Contains("Pass Panel\n  [", p.Screen);
        // In block there is no boneyard: the pass panel has a button, but it is Pass rather than
        // Boneyard OK.
        Assert.DoesNotContain("Boneyard OK", p.Screen);
        opponent = p.gc.opponentDominoDPS.Count;
        p.Tap("Pass");
        // After your first Pass the opponent can still lay a tile, so the round goes on and you
        // are stuck again.
        Assert.Equal(opponent - 1, p.gc.opponentDominoDPS.Count);
        Assert.False(Play.OnScreen(p.sc.gameOverPanel));
        Assert.True(Play.OnScreen(p.uic.passPanel));
        p.Tap("Pass");
        Assert.True(Play.OnScreen(p.sc.gameOverPanel));
    }

    /// <summary>
    /// Adds up every pip still in a hand.
    /// </summary>
    static int Pips(System.Collections.Generic.IEnumerable<DominoPrefabScript> hand) => hand.Sum(d => d.topNumber + d.bottomNumber);

    [Fact]
    public void TheRoundEndsWithTheHandsShownScoredAndStoredAndAtAHundredTheMatchIsLost()
    {
        // The opponent starts 10 short of the 100 that ends the match; the draw key is there to
        // check that a block round leaves it alone.
        var p = new Play("block", 1, Play.Prefs("opponentBlockScore=90\nyourBlockScore=40\nopponentDrawScore=5\n"));
        p.Tap("Auto Deal");
        p.PlayRound();

        int yours = Pips(p.gc.yourDominoDPS), theirs = Pips(p.gc.opponentDominoDPS);
        Assert.True(yours > theirs && theirs > 0);
        Assert.All(p.gc.opponentDominoDPS, d => Assert.True(d.bar.activeSelf && d.bottomNumbers[d.bottomNumber].activeSelf));
        Assert.All(p.gc.yourDominoDPS, d => Assert.False(d.outline.activeSelf));
        // Each side is credited with the pips left in the other's hand, so losing gives the
        // opponent yours. For example, with 17 left to you the opponent reaches 90 + 17 = 107,
        // which ends the match.
        Assert.Contains($"Game Over Panel\n  Game Type \"block dominoes\"\n  Win Text \"you lose!\"\n  Your Round Score \"{theirs}\"\n  Opponent Round Score \"{yours}\"\n"
            + $"  Your Total \"40\"\n  Opponent Total \"{90 + yours}\"\n  Opponent Popup \"+ {yours}\"\n", p.Screen);
        Assert.Equal(90 + yours, PlayerPrefs.GetInt("opponentBlockScore"));
        Assert.Equal(40, PlayerPrefs.GetInt("yourBlockScore"));
        Assert.Equal(5, PlayerPrefs.GetInt("opponentDrawScore"));
        Assert.Contains($"You Win Panel\n  Victory Message \"you were vanquished! you'll get them next time...\"\n  Your Score \"40\"\n  Opponent Score \"{90 + yours}\"\n", p.Screen);
    }

    [Fact]
    public void InAllFivesEachSpaceShowsItsCountAndAMultipleOfFiveFliesToTheTopMenuAndIsStored()
    {
        var p = new Play("fives", 6);
        p.Tap("Auto Deal");
        Assert.Equal((6, 6), (p.gc.playedDPS[0].topNumber, p.gc.playedDPS[0].bottomNumber));
        p.Tap(p.gc.yourDominoDPS.First(d => d.topNumber == 6 && d.bottomNumber == 3));

        // Laying the 6-3 on either side of the 6-6 leaves 3 + 6 + 6 = 15, so both spinner spaces
        // show 15.
        Assert.Equal(new[] { "Spinner Left", "Spinner Right" }, p.Spaces.Select(s => s.name));
        Assert.Contains("] Spinner Left\n      Possible Number(Clone) \"15\"\n", p.Screen);
        Assert.Contains("] Spinner Right\n      Possible Number(Clone) \"15\"\n", p.Screen);
        p.Tap(p.Spaces[0].transform);

        Assert.DoesNotContain("Possible Number", p.Screen);
        Assert.Equal("15", p.sc.yourScoreTopMenu.text);
        Assert.Equal(15, PlayerPrefs.GetInt("yourFivesScore"));
        Assert.Equal(Vector3.zero, p.sc.fivesScorePanelYou.transform.localScale);
        // Once the score has flown to the top menu, the score panel is back at its start position,
        // scaled to nothing.
        Assert.Equal(p.sc.fivesScorePanelStartPos.position, p.sc.fivesScorePanelYou.transform.position);
    }

    [Fact]
    public void AfterARoundPlayAgainAndMainMenuAndAfterAMatchNewGameAndBackToMenu()
    {
        // The same prefs file is used for all three games; the later games rewrite it first
        // because each round stores new totals.
        string prefs = Play.Prefs("opponentBlockScore=60\nyourDrawScore=30\n");
        var p = new Play("block", 1, prefs);
        p.Tap("Auto Deal");
        p.PlayRound();
        int theirs = PlayerPrefs.GetInt("opponentBlockScore");
        Assert.True(theirs > 60 && theirs < 100);
        p.Tap("Play Again");
        // No block key for you is in the file, so your total reads 0, while the opponent keeps its
        // raised total.
        Assert.Contains($"Game Type \"block dominoes\"\n  Your Total \"0\"\n  Opponent Total \"{theirs}\"\n", p.Screen);
        p.Tap("Auto Deal");
        // Block deals 7 each, so the hands and the table together always hold 14 tiles.
        Assert.Equal(14, p.gc.yourDominoDPS.Count + p.gc.opponentDominoDPS.Count + p.gc.playedDPS.Count);
        p.PlayRound();
        p.Tap("Main Menu");
        Assert.True(p.host.InMainMenu);
        p.Command("block");
        Assert.Contains("Game Type \"block dominoes\"", p.Output);

        // Starting the opponent at 95 lets a single round push it past 100, which brings up the
        // win panel even though you lose.
        File.WriteAllText(prefs, "opponentBlockScore=95\nyourDrawScore=30\n");
        p = new Play("block", 1, prefs);
        p.Tap("Auto Deal");
        p.PlayRound();
        Assert.True(Play.OnScreen(p.sc.youWinPanel));
        p.Tap("New Game");
        Assert.Contains("Your Total \"0\"\n  Opponent Total \"0\"\n", p.Screen);
        File.WriteAllText(prefs, "opponentBlockScore=95\nyourDrawScore=30\n");
        p = new Play("block", 1, prefs);
        p.Tap("Auto Deal");
        p.PlayRound();
        p.Tap("Back To Menu");
        Assert.True(p.host.InMainMenu);
        // Back To Menu clears the block total but leaves the draw total alone.
        Assert.Equal(0, PlayerPrefs.GetInt("opponentBlockScore"));
        Assert.Equal(30, PlayerPrefs.GetInt("yourDrawScore"));
    }

    [Fact]
    public void OptionsTurnMusicAndTheTapsVibrationOffAndOnAndQuitAsksFirst()
    {
        var p = new Play("block", 7);
        p.Tap("Options");
        Assert.Contains("Options Panel\n  [", p.Screen);
        // Each label names what a tap will do: "music off" and "vibration off" are shown while
        // both are on.
        Assert.Contains("] Music \"music off\"\n", p.Screen);
        Assert.Contains("] Vibration \"vibration off\"\n", p.Screen);
        p.Tap("Music");
        Assert.StartsWith("screen 1080 x 2280, music volume 0\n", p.Output);
        Assert.Contains("] Music \"music on\"\n", p.Output);
        p.Tap("Music");
        // Turning music back on restores the 0.8 volume that the first screen line reports.
        Assert.Equal(0.8f, p.uic.music.volume);
        p.Tap("Vibration");
        Assert.Contains("] Vibration \"vibration on\"\n", p.Output);
        p.Tap("Back");
        Assert.False(Play.OnScreen(p.uic.optionsPanel));

        p.Tap("Auto Deal");
        p.Tap(p.Outlined);
        // Vibration is now off, so raising a tile gives no buzz.
        Assert.DoesNotContain("vibrates", p.Output);
        p.Tap("Options");
        p.Tap("Vibration");
        p.Tap("Back");
        p.Tap(p.Outlined);
        Assert.Contains("(the phone vibrates for 80 ms)\n", p.Output);

        p.Tap("Options");
        p.Tap("Quit");
        Assert.True(Play.OnScreen(p.uic.areYouSurePanel));
        // Are You Sure replaces the options panel; No brings the options back and Yes leaves for
        // the main menu.
        Assert.False(Play.OnScreen(p.uic.optionsPanel));
        p.Tap("No");
        Assert.True(Play.OnScreen(p.uic.optionsPanel));
        p.Tap("Quit");
        p.Tap("Yes");
        Assert.True(p.host.InMainMenu);
    }

    [Fact]
    public void TheBoneyardButtonSlidesTheBoneyardOnAndOff()
    {
        var p = new Play("draw", 1);
        p.Tap("Auto Deal");
        p.Tap("Boneyard");
        Assert.True(Play.OnScreen(p.bc.BoneyardPanel));
        // Counts the lines indented under the Boneyard Panel heading that end with a tile's name,
        // which gives the 14 tiles left after the deal.
        Assert.Equal(14, p.Screen.Split('\n').SkipWhile(l => l != "Boneyard Panel").TakeWhile(l => l.StartsWith(" ") || l == "Boneyard Panel").Count(l => l.EndsWith("] Domino(Clone)")));
        p.Tap("Boneyard");
        Assert.False(Play.OnScreen(p.bc.BoneyardPanel));
        Assert.DoesNotContain("Boneyard Panel", p.Screen);
    }

    [Fact]
    public void TheTableShrinksAndStaysCentredAndNearABoundaryOffersTheCornerSpaces()
    {
        var p = new Play("draw", 1);
        p.Tap("Auto Deal");
        Transform table = p.gc.dc.playedDominoParent.transform;
        GameObject[] corners = null;
        // Up to 40 tries, stopping as soon as a raised tile is offered the Bottom Left corner
        // space.
        for (int i = 0; i < 40 && corners == null; i++)
        {
            float scale = table.localScale.x;
            if (p.Outlined == null)
            {
                // When no hand tile fits, p.PlayRound(1) is left to move the game on.
                p.PlayRound(1);
                continue;
            }
            DominoPrefabScript tile = p.Outlined;
            p.Tap(tile);
            if (p.Spaces.Any(s => s.name == "Bottom Left"))
            {
                corners = p.Spaces;
                break;
            }
            // Before the first tile is down, a second tap on the tile lays it; after that, the
            // tile goes to the first space offered.
            p.Tap(p.gc.firstDominoPlayed ? p.Spaces[0].transform : tile.transform);
            // Each lay has to shrink the table by more than 0.05 unless the scale was already
            // below 1.05; for example, a scale of 1.3 must drop below 1.25.
            Assert.True(table.localScale.x < scale - 0.05f || scale < 1.05f);
            Assert.True(table.localScale.x > 0.999f);
            float[] xs = table.Cast<Transform>().Select(t => t.position.x).ToArray();
            float[] ys = table.Cast<Transform>().Select(t => t.position.y).ToArray();
            // The midpoint of the tiles' outermost x and y positions stays at (0, 100), checked to
            // whole units.
            Assert.Equal(0, (xs.Min() + xs.Max()) / 2, 0);
            Assert.Equal(100, (ys.Min() + ys.Max()) / 2, 0);
        }

        Assert.Equal(1f, table.localScale.x, 3);
        DominoPrefabScript end = corners.First(s => s.name == "Bottom Left").transform.parent.GetComponent<DominoPrefabScript>();
        Assert.Contains(end.bottomRight, corners);
        Assert.DoesNotContain(end.bottomBottom, corners);
        Vector3 checker = end.bottomBoundaryChecker.position;
        // The end offering the corner spaces has its bottom checker beyond x = ±480, above y = 800
        // or below y = -600, and there bottomRight is offered in place of bottomBottom.
        Assert.True(checker.x < -480 || checker.x > 480 || checker.y > 800 || checker.y < -600);

        // A double at the right edge, top down and right side taken: its free side would leave
        // the table, so you are offered its ends instead.
        p = new Play("draw", 5);
        p.Tap("Auto Deal");
        DominoPrefabScript dbl = p.PlayUntil(d => d.doubleDotsBool && d.topIsDown && d.rightSpinnerConnected && !d.leftSpinnerConnected && p.OutlinedFits(d));
        Assert.True(dbl.spinnerLeft.transform.position.x > 480);
        p.Tap(p.Outlined);
        Assert.Equal(new[] { dbl.topTop, dbl.bottomBottom }, p.Spaces);

        // So is the opponent, with a double at the left edge, top up and right side taken.
        p = new Play("draw", 7);
        p.Tap("Auto Deal");
        dbl = p.PlayUntil(d => d.doubleDotsBool && d.topIsUp && d.rightSpinnerConnected && !d.leftSpinnerConnected && d.spinnerLeft.transform.position.x < -480);
        p.PlayUntil(d => d == dbl && d.leftSpinnerConnected);
        // A connected top shows that the opponent laid on the double's top end rather than its
        // free left side, which lies past the left edge.
        Assert.True(dbl.topConnected);
    }
}
