/*
 * Attaches to a tappable placement marker and maps the marker's GameObject tag to a table of
 * z-rotations for a tile placed there. On Awake it finds the DominoController and
 * ScoringController on the object tagged Controllers and hides itself. It then builds a dictionary
 * of fourteen spaceScript instances keyed by tag. When tapped, it records its own transform as the
 * DominoController's target. Then, for each chosen tile in the player's hand, it scores the stored
 * fives count, places the tile, starts the score animations, and hides every space marker. The
 * spaceScript subclasses hold only data: paired top and bottom rotation lists, plus connection
 * lists that only TopTop fills.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AvailableSpaceScript : MonoBehaviour
{

    public DominoController dc;
    public ScoringController sc;

    public List<spaceScript> SpaceScripts = new List<spaceScript>();
    public Dictionary<string, spaceScript> availableSpaces = new Dictionary<string, spaceScript>();
    /// <summary>
    /// Stays null when this object's tag is not one of the dictionary keys.
    /// </summary>
    public spaceScript thisSpaceScript;
    public int fivesSpaceScore;

    public void Awake()
    {
        // Both controllers come from the one object tagged Controllers; if no object has that tag
        // the lookup returns null and GetComponent throws.
        dc = GameObject.FindGameObjectWithTag("Controllers").GetComponent<DominoController>();
        sc = GameObject.FindGameObjectWithTag("Controllers").GetComponent<ScoringController>();
        // Awake keeps running after this line, so SetupSpaceScripts still runs even though the
        // marker is now hidden.
        this.gameObject.SetActive(false);

        SetupSpaceScripts();
    }

    public void SetupSpaceScripts()
    {
        // Dictionary.Add throws on a repeated key, so this method can run only once per component;
        // Awake makes that single call.
        availableSpaces.Add("Spinner Left", new LeftSpinner());

        availableSpaces.Add("Spinner Right", new RightSpinner());

        availableSpaces.Add("Top Spinner", new TopSpinner());

        availableSpaces.Add("Bottom Spinner", new BottomSpinner());

        availableSpaces.Add("Top Top", new TopTop());
        availableSpaces.Add("Bottom Bottom", new BottomBottom());

        availableSpaces.Add("Top Left", new TopLeft());
        availableSpaces.Add("Bottom Left", new BottomLeft());

        availableSpaces.Add("Top Right", new TopRight());
        availableSpaces.Add("Bottom Right", new BottomRight());

        // All four corner-spinner keys map to classes whose rotation tables are identical, so each
        // resolves to the same orientations.
        availableSpaces.Add("Top Right Spinner", new TopRightSpinner());

        availableSpaces.Add("Top Left Spinner", new TopLeftSpinner());

        availableSpaces.Add("Bottom Right Spinner", new TopRightSpinner());

        availableSpaces.Add("Bottom Left Spinner", new TopLeftSpinner());

        // With an unknown tag nothing below runs: thisSpaceScript stays null and every table in
        // the dictionary stays empty.
        if (availableSpaces.ContainsKey(this.transform.tag))
        {
            thisSpaceScript = availableSpaces[this.transform.tag];
            // Every entry is filled, not only the one matching this tag; each ends up with four
            // rotations per end.
            foreach (KeyValuePair<string, spaceScript> kvp in availableSpaces)
            {
                kvp.Value.SetupRotationLists();
            }
        }
    }

        /// <summary>
        /// The player taps this space while a tile is chosen. The tile is scored, placed here, and
        /// all space markers are hidden.
        /// </summary>
        public void SpaceClickedOn()
    {
        // Recorded before any tile is placed, so it is already set when PlaceDominoOnTable runs.
        dc.targetLocation = this.transform;

        // ToList iterates a copy, so the hand list may change during placement without breaking
        // the loop; if several tiles were chosen, each would be scored and placed at this same
        // space.
        foreach (DominoPrefabScript playerDomino in dc.gc.yourDominoDPS.ToList())
        {
            if (playerDomino.chosenDomino)
            {
                // Scoring runs before placement, which may end the round, using the count that
                // ShowPossibleNumbers left in fivesSpaceScore.
                CheckAndAddScore();
                playerDomino.PlaceDominoOnTable();
                StartCoroutine(sc.AnimateFivesNumbers(true));
                StartCoroutine(sc.ReturnFivesScorePopup(3f));
                // Hides every marker on every tile in allDominoesDPS and destroys the spawned
                // number objects.
                dc.TurnOffAvailableSpaces();
            }
        }
    }

    /// <summary>
    /// Only a nonzero multiple of five scores: 15 is stored in fivesScoreNo and passed to
    /// FivesScore, while 12 or 0 do nothing.
    /// </summary>
    public void CheckAndAddScore()
    {
        if(fivesSpaceScore % 5 == 0 && fivesSpaceScore != 0 )
        {
            // Written before the call so the scorer's field holds the same value that is passed to
            // FivesScore.
            sc.fivesScoreNo = fivesSpaceScore;
            sc.FivesScore(sc.fivesScoreNo, true);
        }
    }
}
/// <summary>
/// Base for per-space orientation tables. Values are z-axis rotations in degrees: left 90, right
/// -90, up 0 (default), down 180.
/// </summary>
public class spaceScript
{
    /// <summary>
    /// The base version adds nothing, so a space without an override keeps empty rotation lists.
    /// </summary>
    public virtual void SetupRotationLists()
    { }

    /// <summary>
    /// SetupSpaceScripts calls only SetupRotationLists, never this method.
    /// </summary>
    public virtual void SetupConnectionLists()
    { }

    public int pointLeft = 90; // in rotation, z axis
    public int pointRight = -90; // in rotation, z axis

    /// <summary>
    /// Left unassigned, so it holds 0, the default up orientation.
    /// </summary>
    public int pointUp;
    public int pointDown = 180; // in rotation, z axis
    
    /// <summary>
    /// Subclasses add four entries to each list; for the edge spaces the bottom entry at each index
    /// faces opposite the top entry, for example top -90 pairs with bottom 90.
    /// </summary>
    public List<int> topRotations = new List<int>();

    public List<int> bottomRotations = new List<int>();


    /// <summary>
    /// Only TopTop fills these, with four entries each.
    /// </summary>
    public List<int> topThisConnections = new List<int>();
    public List<int> bottomThisConnections = new List<int>();

    public List<int> topTargetConnections = new List<int>();
    public List<int> bottomTargetConnections = new List<int>();


}
/// <summary>
/// Top is [-90, 90, 0, 180] and bottom [90, -90, 180, 0]; TopSpinner, TopLeft and BottomLeft build
/// the same tables.
/// </summary>
public class LeftSpinner :spaceScript
{
    public override void SetupRotationLists()
    {
        topRotations.Add(pointRight);
        topRotations.Add(pointLeft);
        topRotations.Add(pointUp);
        topRotations.Add(pointDown);

        bottomRotations.Add(pointLeft);
        bottomRotations.Add(pointRight);
        bottomRotations.Add(pointDown);
        bottomRotations.Add(pointUp);
    }
}
/// <summary>
/// Mirror of LeftSpinner: top [90, -90, 180, 0], bottom [-90, 90, 0, 180]; TopRight and BottomRight
/// match it.
/// </summary>
public class RightSpinner : spaceScript
{
    public override void SetupRotationLists()
    {
        topRotations.Add(pointLeft);
        topRotations.Add(pointRight);
        topRotations.Add(pointDown);
        topRotations.Add(pointUp);

        bottomRotations.Add(pointRight);
        bottomRotations.Add(pointLeft);
        bottomRotations.Add(pointUp);
        bottomRotations.Add(pointDown);
    }
 
}
public class TopSpinner : spaceScript
{
    public override void SetupRotationLists()
    {
        topRotations.Add(pointRight);
        topRotations.Add(pointLeft);
        topRotations.Add(pointUp);
        topRotations.Add(pointDown);

        bottomRotations.Add(pointLeft);
        bottomRotations.Add(pointRight);
        bottomRotations.Add(pointDown);
        bottomRotations.Add(pointUp);
    }

}
/// <summary>
/// Top is [90, -90, 0, 180]: the first two entries follow RightSpinner and the last two follow
/// LeftSpinner; bottom again opposes each top entry.
/// </summary>
public class BottomSpinner : spaceScript
{
    public override void SetupRotationLists()
    {
        topRotations.Add(pointLeft);
        topRotations.Add(pointRight);
        topRotations.Add(pointUp);
        topRotations.Add(pointDown);

        bottomRotations.Add(pointRight);
        bottomRotations.Add(pointLeft);
        bottomRotations.Add(pointDown);
        bottomRotations.Add(pointUp);
    }

}
/// <summary>
/// Top is [180, 0, -90, 90] and bottom [0, 180, 90, -90]; BottomBottom swaps the two lists.
/// </summary>
public class TopTop : spaceScript
{
    public override void SetupRotationLists()
    {
        topRotations.Add(pointDown);
        topRotations.Add(pointUp);
        topRotations.Add(pointRight);
        topRotations.Add(pointLeft);

        bottomRotations.Add(pointUp);
        bottomRotations.Add(pointDown);
        bottomRotations.Add(pointLeft);
        bottomRotations.Add(pointRight);
    }

    /// <summary>
    /// Four entries per list, all zero except bottomThisConnections, which holds four ones.
    /// </summary>
    public override void SetupConnectionLists()
    {
        topTargetConnections.Add(0);
        topTargetConnections.Add(0);
        topTargetConnections.Add(0);
        topTargetConnections.Add(0);

        topThisConnections.Add(0);
        topThisConnections.Add(0);
        topThisConnections.Add(0);
        topThisConnections.Add(0);

        bottomTargetConnections.Add(0);
        bottomTargetConnections.Add(0);
        bottomTargetConnections.Add(0);
        bottomTargetConnections.Add(0);

        bottomThisConnections.Add(1);
        bottomThisConnections.Add(1);
        bottomThisConnections.Add(1);
        bottomThisConnections.Add(1);

    }
}
public class BottomBottom : spaceScript
{
    public override void SetupRotationLists()
    {
        topRotations.Add(pointUp);
        topRotations.Add(pointDown);
        topRotations.Add(pointLeft);
        topRotations.Add(pointRight);

        bottomRotations.Add(pointDown);
        bottomRotations.Add(pointUp);
        bottomRotations.Add(pointRight);
        bottomRotations.Add(pointLeft);
    }

}
public class TopLeft : spaceScript
{
    public override void SetupRotationLists()
    {
        topRotations.Add(pointRight);
        topRotations.Add(pointLeft);
        topRotations.Add(pointUp);
        topRotations.Add(pointDown);

        bottomRotations.Add(pointLeft);
        bottomRotations.Add(pointRight);
        bottomRotations.Add(pointDown);
        bottomRotations.Add(pointUp);
    }

}
public class BottomLeft : spaceScript
{
    public override void SetupRotationLists()
    {
        topRotations.Add(pointRight);
        topRotations.Add(pointLeft);
        topRotations.Add(pointUp);
        topRotations.Add(pointDown);

        bottomRotations.Add(pointLeft);
        bottomRotations.Add(pointRight);
        bottomRotations.Add(pointDown);
        bottomRotations.Add(pointUp);
    }

}
public class TopRight : spaceScript
{
    public override void SetupRotationLists()
    {
        topRotations.Add(pointLeft);
        topRotations.Add(pointRight);
        topRotations.Add(pointDown);
        topRotations.Add(pointUp);

        bottomRotations.Add(pointRight);
        bottomRotations.Add(pointLeft);
        bottomRotations.Add(pointUp);
        bottomRotations.Add(pointDown);
    }

}
public class BottomRight : spaceScript
{
    public override void SetupRotationLists()
    {
        topRotations.Add(pointLeft);
        topRotations.Add(pointRight);
        topRotations.Add(pointDown);
        topRotations.Add(pointUp);

        bottomRotations.Add(pointRight);
        bottomRotations.Add(pointLeft);
        bottomRotations.Add(pointUp);
        bottomRotations.Add(pointDown);
    }

}
/// <summary>
/// Unlike the edge spaces, both ends get the same list, [0, 180, 90, -90], so top and bottom agree
/// at every index; the other three corner-spinner classes build identical tables.
/// </summary>
public class TopRightSpinner : spaceScript
{
    public override void SetupRotationLists()
    {
        topRotations.Add(pointUp);
        topRotations.Add(pointDown);
        topRotations.Add(pointLeft);
        topRotations.Add(pointRight);

        bottomRotations.Add(pointUp);
        bottomRotations.Add(pointDown);
        bottomRotations.Add(pointLeft);
        bottomRotations.Add(pointRight);
    }

}
public class TopLeftSpinner : spaceScript
{
    public override void SetupRotationLists()
    {
        topRotations.Add(pointUp);
        topRotations.Add(pointDown);
        topRotations.Add(pointLeft);
        topRotations.Add(pointRight);

        bottomRotations.Add(pointUp);
        bottomRotations.Add(pointDown);
        bottomRotations.Add(pointLeft);
        bottomRotations.Add(pointRight);
    }

}
public class BottomLeftSpinner : spaceScript
{
    public override void SetupRotationLists()
    {
        topRotations.Add(pointUp);
        topRotations.Add(pointDown);
        topRotations.Add(pointLeft);
        topRotations.Add(pointRight);

        bottomRotations.Add(pointUp);
        bottomRotations.Add(pointDown);
        bottomRotations.Add(pointLeft);
        bottomRotations.Add(pointRight);
    }

}
/// <summary>
/// Same [0, 180, 90, -90] table for both ends as TopRightSpinner.
/// </summary>
public class BottomRightSpinner : spaceScript
{
    public override void SetupRotationLists()
    {
        topRotations.Add(pointUp);
        topRotations.Add(pointDown);
        topRotations.Add(pointLeft);
        topRotations.Add(pointRight);

        bottomRotations.Add(pointUp);
        bottomRotations.Add(pointDown);
        bottomRotations.Add(pointLeft);
        bottomRotations.Add(pointRight);
    }

}
