using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RuleTests
{
    static string Prefs(string lines)
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, lines);
        return path;
    }

    [Fact]
    public void SetupDominoDataMakesTheTwentyEightTilesAllInTheBoneyard()
    {
        Frames.Reset();
        DominoController dc = new GameObject("Controllers").AddComponent<DominoController>();

        dc.SetupDominoData();

        Assert.Equal(28, dc.allDominoes.Select(d => (d.topNo, d.bottomNo)).Distinct().Count());
        Assert.All(dc.allDominoes, d => Assert.InRange(d.bottomNo, 0, d.topNo));
        Assert.Equal(7, dc.allDominoes.Count(d => d.doubleDots));
        Assert.All(dc.allDominoes, d => Assert.Equal(d.topNo == d.bottomNo, d.doubleDots));
        Assert.Equal(dc.allDominoes, dc.boneYard);
    }

    [Fact]
    public void InDrawTheGameOverPanelLeavesTheLosersTotalAndCountsTheWinnersUpToTheStoredOne()
    {
        var p = new Play("draw", 33, Prefs("yourDrawScore=20\nopponentDrawScore=30\n"));
        p.Tap("Auto Deal");
        p.PlayRound();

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
        var p = new Play("block", 6);
        p.Tap("Auto Deal");
        p.PlayRound();

        Assert.Empty(p.gc.opponentDominoDPS);
        Assert.True(Play.OnScreen(p.sc.gameOverPanel));
        Assert.False(Play.OnScreen(p.uic.passPanel));
        Assert.All(p.gc.yourDominoDPS, d => Assert.False(d.outline.activeSelf));
        Assert.Equal(p.gc.yourDominoDPS.Sum(d => d.topNumber + d.bottomNumber), PlayerPrefs.GetInt("opponentBlockScore"));
    }

    [Fact]
    public void WithNoMoveAndAnEmptyBoneyardTheRoundEnds()
    {
        var p = new Play("draw", 40);
        p.Tap("Auto Deal");
        for (int i = 0; i < 60 && !(Play.OnScreen(p.uic.passPanel) && p.bc.boneyardDPS.Count == 0); i++) p.PlayRound(1);
        Assert.False(Play.OnScreen(p.sc.gameOverPanel));

        p.Tap("Boneyard OK");

        Assert.True(Play.OnScreen(p.sc.gameOverPanel));
        Assert.False(Play.OnScreen(p.bc.BoneyardPanel));
        Assert.Equal("you lose!", p.sc.winText.text);
    }
}
