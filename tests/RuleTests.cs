using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RuleTests
{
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
}
