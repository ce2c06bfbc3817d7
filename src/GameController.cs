/*
 * Runs one round of dominoes between the player and a computer opponent. The mode comes from
 * gd.gameType, which the starting panel labels as block (0), draw (1) and all fives (2). Start
 * shows the starting panel after a delay. The automatic deal ends in StartGame, which compares
 * each hand's highest pip total and either gives the player the first move or lays the opponent's
 * tile at once. From then on, NewTurn flips yourTurn: it shows the player's playable tiles or runs
 * AITurn, which picks the opponent's highest playable tile, has SetTargetLocation store an anchor
 * in dc.targetLocation and places the tile. The hands, the played and end lists, the pass flags
 * and highestOpponentDomino are shared state that these steps read and write, and RoundIsOver ends
 * the round by revealing the opponent's hand and calling the scoring controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// dc, sc, bc and uic are never assigned in this class. Start and the deal use dc, sc and bc
    /// from the first frame, so these references must already be set on the component.
    /// </summary>
    public DominoController dc;
    public ScoringController sc;
    public BoneyardController bc;
    /// <summary>
    /// Overwritten in Awake by a lookup on the tag, so any value set on the component is replaced.
    /// </summary>
    public GameData gd;
    public UIController uic;
    /// <summary>
    /// The player's hand. The automatic deal fills it, and FindHighestDominoes reads it.
    /// </summary>
    public List<DominoPrefabScript> yourDominoDPS = new List<DominoPrefabScript>();
    /// <summary>
    /// The opponent's hand. Tiles drawn from the boneyard are appended here, and RoundIsOver turns
    /// face up whatever is left in it.
    /// </summary>
    public List<DominoPrefabScript> opponentDominoDPS = new List<DominoPrefabScript>();
    /// <summary>
    /// Tiles on the table. UpdateEndDominoesList rebuilds endDominoes from this list, using each
    /// tile's endDomino flag.
    /// </summary>
    public List<DominoPrefabScript> playedDPS = new List<DominoPrefabScript>();
    /// <summary>
    /// Rebuilt on each AI turn. A tile is added once for every open end it matches, so the list can
    /// hold the same tile more than once.
    /// </summary>
    public List<DominoPrefabScript> opponentPlayableDominoes = new List<DominoPrefabScript>();
    /// <summary>
    /// The tiles that still have an open side. Every playability check and every target search
    /// scans only this list.
    /// </summary>
    public List<DominoPrefabScript> endDominoes = new List<DominoPrefabScript>();
    /// <summary>
    /// These four fields are set by FindHighestDominoes. They stay at zero and null when no tile in
    /// a hand totals more than 0.
    /// </summary>
    public int yourHighest;
    public DominoPrefabScript yourHighestDomino;
    public int theirHighest;
    public DominoPrefabScript theirHighestDomino;
    /// <summary>
    /// Set once the opening tile lies on the table.
    /// </summary>
    public bool firstDominoPlayed;
    /// <summary>
    /// True while the player is to move. NewTurn toggles it after every play or pass.
    /// </summary>
    public bool yourTurn;
    /// <summary>
    /// Once this is true, StartGame makes no later double the spinner.
    /// </summary>
    public bool spinnerPlayed;
    /// <summary>
    /// The tile the opponent is about to place: either the best playable tile in hand or the
    /// playable tile just drawn from the boneyard. SetTargetLocation matches end numbers against
    /// its pips.
    /// </summary>
    public DominoPrefabScript highestOpponentDomino;
    /// <summary>
    /// Subtracted from each axis of the table's scale on every shrink step.
    /// </summary>
    public float shrinkAmount;
    public RectTransform leftBoundary;
    public RectTransform rightBoundary;
    public RectTransform topBoundary;
    public RectTransform bottomBoundary;
    /// <summary>
    /// Pass flags. CheckIfRoundOver ends the round when both are true and clears both otherwise.
    /// </summary>
    public bool youPass;
    public bool opponentPass;
    public List<GameObject> possibles;
    public GameObject startingPanel;
    public Text gameTypeText;
    public Text yourScore;
    public Text opponentScore;
    public GameObject leftmost;
    public GameObject rightmost;
    public GameObject topmost;
    public GameObject bottommost;

    /// <summary>
    /// The loop condition of OpponentPassDrawDominoes. It is reset to false when drawing starts and
    /// set by OpponentDrawFromBoneyard once a drawn tile can be played.
    /// </summary>
    public bool hasPlayable;

    /// <summary>
    /// Awake runs before Start, so gd is set before BeginStartingPanel reads gd.gameType. If no
    /// object carries the tag, FindGameObjectWithTag returns null and the GetComponent call throws.
    /// </summary>
    public void Awake()
    {
        gd = GameObject.FindGameObjectWithTag("Game Data").GetComponent<GameData>();
    }

    /// <summary>
    /// Sets up the tile data, fades the scene in and, one second later, slides the starting panel
    /// on screen.
    /// </summary>
    void Start()
    {
        dc.SetupDominoData();

        sc.FadeIn();
        StartCoroutine(BeginStartingPanelWithDelay());
    }

    /// <summary>
    /// Runs after the deal. Ties go to the player: a 5-5 (10) against a 6-4 (10) lets the player
    /// lead. When the player leads, nothing is placed here; only their playable tiles are
    /// highlighted. When the opponent's total is higher, its tile is laid at once as the opening,
    /// and the turn returns to the player through NewTurn.
    /// </summary>
    public void StartGame()
    {
        FindHighestDominoes();

        if (yourHighest >= theirHighest)
        {
            yourTurn = true;
            dc.ShowPlayableDominoes();
        }

        if (yourHighest < theirHighest)
        {
            yourTurn = false;

            // Turns the tile face up by switching on the bar and the number objects indexed by its
            // pips, so topNumbers and bottomNumbers need one entry for each pip value.
            theirHighestDomino.bar.SetActive(true);
            theirHighestDomino.topNumbers[theirHighestDomino.topNumber].SetActive(true);
            theirHighestDomino.bottomNumbers[theirHighestDomino.bottomNumber].SetActive(true);
            theirHighestDomino.transform.DOMove(dc.startingPos.position, 0.5f);
            // doubleDotsBool is set from the pips here. A double stays upright, and any other tile
            // turns 90 degrees about z.
            if (theirHighestDomino.topNumber == theirHighestDomino.bottomNumber)
                theirHighestDomino.doubleDotsBool = true;
            if (!theirHighestDomino.doubleDotsBool) theirHighestDomino.transform.DORotate(new Vector3(0, 0, 90), 0.5f);
            if (theirHighestDomino.doubleDotsBool) theirHighestDomino.transform.DORotate(Vector3.zero, 0.5f);
            opponentDominoDPS.Remove(theirHighestDomino);
            playedDPS.Add(theirHighestDomino);
            // The opening tile is its own only end with both sides open, so the next tile is
            // matched against both of its numbers.
            theirHighestDomino.chosenDomino = false;
            theirHighestDomino.transform.SetParent(dc.playedDominoParent.transform);
            theirHighestDomino.endDomino = true;
            theirHighestDomino.topConnected = false;
            theirHighestDomino.bottomConnected = false;
            firstDominoPlayed = true;
            theirHighestDomino.SetDominoOrientation();
            // The first double laid becomes the spinner, and spinnerPlayed stops a second double
            // from taking that role.
            if (theirHighestDomino.doubleDotsBool == true && spinnerPlayed == false)
            {
                spinnerPlayed = true;
                theirHighestDomino.spinner = true;
            }

            endDominoes.Add(theirHighestDomino);

            // If FIVES GAME
            if (gd.gameType == 2)
            {
                // In all fives, an opening total that is a multiple of 5 scores that total. A 3-2
                // scores 5 and a 6-4 scores 10, while a 6-5 (11) scores nothing. A 0-0 totals 0
                // and is excluded by the second test.
                int total = theirHighestDomino.topNumber + theirHighestDomino.bottomNumber;
                if (total % 5 == 0 && total != 0)
                {
                    sc.fivesScoreNo = total;
                    sc.FivesScore(sc.fivesScoreNo, false);
                    StartCoroutine(sc.AnimateFivesNumbers(false));
                    StartCoroutine(sc.ReturnFivesScorePopup(3));
                }
            }

            // yourTurn is false at this point, so the toggle in NewTurn gives the next move to the
            // player after the round-over check and the shrink step.
            NewTurn(false);
        }
    }

    /// <summary>
    /// The strict &gt; keeps the first tile of an equal total, in list order. Totals start at 0, so
    /// a hand whose tiles all total 0 leaves its tile null.
    /// </summary>
    public void FindHighestDominoes()
    {
        yourHighest = 0;
        yourHighestDomino = null;

        theirHighest = 0;
        theirHighestDomino = null;

        foreach (DominoPrefabScript DPS in yourDominoDPS)
        {
            int total = DPS.topNumber + DPS.bottomNumber;

            if (total > yourHighest)
            {
                yourHighest = total;
                yourHighestDomino = DPS;
            }
        }

        foreach (DominoPrefabScript DPS in opponentDominoDPS)
        {
            int total = DPS.topNumber + DPS.bottomNumber;

            if (total > theirHighest)
            {
                theirHighest = total;
                theirHighestDomino = DPS;
            }
        }
    }

    /// <summary>
    /// Clears the list and rebuilds it in playedDPS order. That order matters because
    /// SetTargetLocation stops at the first end that breaks out of its loop.
    /// </summary>
    public void UpdateEndDominoesList()
    {
        endDominoes.Clear();

        foreach (DominoPrefabScript DPS in playedDPS)
        {
            if (DPS.endDomino == true)
            {
                endDominoes.Add(DPS);
            }
        }
    }

    /// <summary>
    /// With pass true, the round-over check, the shrink and the centring are all skipped, and only
    /// the turn changes hands. AITurn is started by its string name, so the name and the string
    /// must stay the same.
    /// </summary>
    public void NewTurn(bool pass)
    {
        if (!pass)
        {
            // A tile was laid, so a pass before it no longer counts towards two in a row.
            CheckIfRoundOver();
            StartCoroutine(ShrinkDominoes());

            // Centring is skipped while only one tile lies on the table.
            if (dc.playedDominoParent.transform.childCount > 1)
            {
                CentreDominoes();
            }
        }

        yourTurn = !yourTurn;
        if (yourTurn) dc.ShowPlayableDominoes();
        if (!yourTurn) StartCoroutine("AITurn");
    }

    /// <summary>
    /// Picks the anchor where highestOpponentDomino will be placed and stores it in
    /// dc.targetLocation. The first end that sets a target and breaks wins. If no direct target is
    /// set, one anchor is drawn at random from targetCluster; if no corner is left in it either, the
    /// tile goes on the straight end that was out of bounds.
    /// </summary>
    public void SetTargetLocation()
    {
        // Cleared first, so the last step can tell whether any end set a direct target.
        dc.targetLocation = null;

        // targetCluster collects corner anchors for an end whose straight spot would cross the
        // table edge. straightEnd keeps the last such straight anchor as the last resort.
        List<Transform> targetCluster = new List<Transform>();
        Transform straightEnd = null;
        foreach (DominoPrefabScript DPS in endDominoes)
        {
            // Check if DD domino is open at ends - by placing on closer one; else, go to middle. Don't need to use outside boundary checker as DD domino placed at middle will reach end of table (certainly play position upwards)
            if (DPS.doubleDotsBool == true)
            {
                // A double has equal top and bottom pips, so testing the opponent tile against
                // DPS.topNumber covers both. Every branch below that sets a target also breaks, so
                // ends later in the list are not examined.
                if ((highestOpponentDomino.topNumber == DPS.topNumber || highestOpponentDomino.bottomNumber == DPS.topNumber))
                {
                    // When both spinner sides are open, the left one is taken with no bounds
                    // check.
                    if(DPS.leftSpinnerConnected == false && DPS.rightSpinnerConnected == false)
                    {
                        dc.targetLocation = DPS.spinnerLeft.transform;
                        break;
                    }

                    // Only the left side is free. Which out flag counts depends on where the
                    // double's top faces: Up reads outLeft, Down reads outRight, Left reads
                    // outBottom and Right reads outTop. If the side would leave the table, the
                    // tile goes on topTop instead.
                    if (DPS.leftSpinnerConnected == false && DPS.rightSpinnerConnected == true)
                    {
                        if (DPS.topIsUp)
                        {
                            DPS.CheckOutOfBounds(DPS.spinnerLeft.transform);

                            if(DPS.outLeft == false)
                            {
                                dc.targetLocation = DPS.spinnerLeft.transform;
                                break;
                            }

                            if(DPS.outLeft == true)
                            {
                                dc.targetLocation = DPS.topTop.transform;
                                break;
                            }
                        }

                        if(DPS.topIsDown)
                        {
                            DPS.CheckOutOfBounds(DPS.spinnerLeft.transform);

                            if(DPS.outRight == false)
                            {
                                dc.targetLocation = DPS.spinnerLeft.transform;
                                break;
                            }

                            if(DPS.outRight)
                            {
                                dc.targetLocation = DPS.topTop.transform;
                                break;
                            }
                        }

                        if(DPS.topIsLeft)
                        {
                            DPS.CheckOutOfBounds(DPS.spinnerLeft.transform);

                            if(DPS.outBottom == false)
                            {
                                dc.targetLocation = DPS.spinnerLeft.transform;
                                break;
                            }

                            if(DPS.outBottom)
                            {
                                dc.targetLocation = DPS.topTop.transform;
                                break;
                            }
                        }

                        if(DPS.topIsRight)
                        {
                            DPS.CheckOutOfBounds(DPS.spinnerLeft.transform);

                            if(DPS.outTop == false)
                            {
                                dc.targetLocation = DPS.spinnerLeft.transform;
                                break;
                            }

                            if(DPS.outTop)
                            {
                                dc.targetLocation = DPS.topTop.transform;
                                break;
                            }
                        }
                    }

                    // This mirrors the case above for the right spinner side. Up reads outRight,
                    // Down reads outLeft, Left reads outTop and Right reads outBottom, and the
                    // fallback is bottomBottom.
                    if (DPS.rightSpinnerConnected == false && DPS.leftSpinnerConnected == true)
                    {
                        if (DPS.topIsUp)
                        {
                            DPS.CheckOutOfBounds(DPS.spinnerRight.transform);

                            if(DPS.outRight == false)
                            {
                                dc.targetLocation = DPS.spinnerRight.transform;
                                break;
                            }

                            if(DPS.outRight == true)
                            {
                                dc.targetLocation = DPS.bottomBottom.transform;
                                break;
                            }
                        }

                        if(DPS.topIsDown)
                        {
                            DPS.CheckOutOfBounds(DPS.spinnerRight.transform);

                            if(DPS.outLeft == false)
                            {
                                dc.targetLocation = DPS.spinnerRight.transform;
                                break;
                            }

                            if(DPS.outLeft)
                            {
                                dc.targetLocation = DPS.bottomBottom.transform;
                                break;
                            }
                        }

                        if (DPS.topIsLeft)
                        {
                            DPS.CheckOutOfBounds(DPS.spinnerRight.transform);

                            if (DPS.outTop == false)
                            {
                                dc.targetLocation = DPS.spinnerRight.transform;
                                break;
                            }

                            if (DPS.outTop)
                            {
                                dc.targetLocation = DPS.bottomBottom.transform;
                                break;
                            }
                        }

                        if (DPS.topIsRight)
                        {
                            DPS.CheckOutOfBounds(DPS.spinnerRight.transform);

                            if (DPS.outBottom == false)
                            {
                                dc.targetLocation = DPS.spinnerRight.transform;
                                break;
                            }

                            if (DPS.outBottom)
                            {
                                dc.targetLocation = DPS.bottomBottom.transform;
                                break;
                            }
                        }
                    }
                    
                    // Reached when no spinner branch above broke out, for example when both
                    // spinner sides are taken. An upright double (sidewaysDouble false) then
                    // offers whichever of its top and bottom is still open.
                    if(DPS.topConnected == false && DPS.bottomConnected == true && DPS.sidewaysDouble == false)
                    {
                        dc.targetLocation = DPS.topTop.transform;
                        break;
                    }

                    if(DPS.bottomConnected == false && DPS.topConnected == true && DPS.sidewaysDouble == false)
                    {
                        dc.targetLocation = DPS.bottomBottom.transform;
                        break;
                    }
                }
            }

            // Regular domino logic
            if (DPS.doubleDotsBool != true)
            {
                // This end's top side is open and one of the opponent tile's numbers matches it.
                if (DPS.topConnected == false)
                {
                    if (highestOpponentDomino.topNumber == DPS.topNumber || highestOpponentDomino.bottomNumber == DPS.topNumber)
                    {
                        // A double played onto this end takes the topSpinner anchor with no bounds
                        // check and ends the search.
                        if (highestOpponentDomino.doubleDotsBool == true)
                        {
                            dc.targetLocation = DPS.topSpinner.transform;
                            break;
                        }

                        if (highestOpponentDomino.doubleDotsBool == false)
                        {
                            // For a non-double, topBoundaryChecker is tested. The flag that counts
                            // follows the end tile's facing: Up pairs with outTop, Left with
                            // outLeft, Right with outRight and Down with outBottom.
                            DPS.CheckOutOfBounds(DPS.topBoundaryChecker);

                            // If domino's top side was not out of bounds for its play position, add this as a single choice
                            if ((DPS.outTop == false && DPS.topIsUp) || (DPS.outLeft == false && DPS.topIsLeft)
                                || (DPS.outRight == false && DPS.topIsRight) || (DPS.outBottom == false && DPS.topIsDown))
                            {
                                // There is no break here, so the loop continues and a later
                                // matching end can replace this target.
                                dc.targetLocation = DPS.topTop.transform;
                            }

                            // If domino's top side would be out of bounds if placed to top domino end, check right and left, and then make one choice of the two
                            if ((DPS.outTop == true && DPS.topIsUp) || (DPS.outLeft == true && DPS.topIsLeft)
                                || (DPS.outRight == true && DPS.topIsRight) || (DPS.outBottom == true && DPS.topIsDown))
                            {
                                // With the straight spot off the table, both top corners join the
                                // cluster and topTop is kept as the fallback.
                                targetCluster.Add(DPS.topRight.transform);
                                targetCluster.Add(DPS.topLeft.transform);
                                straightEnd = DPS.topTop.transform;
                            }

                            // Each side checker then removes the corners that would leave the
                            // table. The Contains guards skip any corner that was never added,
                            // such as bottomRight on this path.
                            DPS.CheckOutOfBounds(DPS.rightBoundaryChecker);
                            if ((DPS.outTop == true && DPS.topIsRight) || (DPS.outBottom == true && DPS.topIsLeft)
                                || (DPS.outRight == true && DPS.topIsUp) || (DPS.outLeft == true && DPS.topIsDown))
                            {
                                if (targetCluster.Contains(DPS.topRight.transform))
                                    targetCluster.Remove(DPS.topRight.transform);
                                if (targetCluster.Contains(DPS.bottomRight.transform))
                                targetCluster.Remove(DPS.bottomRight.transform);
                            }

                            // The same test on the left checker removes the left-hand corners.
                            DPS.CheckOutOfBounds(DPS.leftBoundaryChecker);
                            if ((DPS.outTop == true && DPS.topIsLeft) || (DPS.outBottom == true && DPS.topIsRight)
                                || (DPS.outRight == true && DPS.topIsDown) || (DPS.outLeft == true && DPS.topIsUp))
                            {
                                if (targetCluster.Contains(DPS.topLeft.transform))
                                    targetCluster.Remove(DPS.topLeft.transform);
                                if (targetCluster.Contains(DPS.bottomLeft.transform))
                                targetCluster.Remove(DPS.bottomLeft.transform);
                            }
                        }
                    }
                }

                // The bottom side mirrors the top side, with each facing paired to the opposite
                // out flag.
                if (DPS.bottomConnected == false)
                {
                    if (highestOpponentDomino.topNumber == DPS.bottomNumber || highestOpponentDomino.bottomNumber == DPS.bottomNumber)
                    {
                        // A double on the bottom end takes bottomSpinner, or bottomLeftSpinner
                        // when that spot is out of bounds. Unlike the top branch, this one checks
                        // bounds, and it always ends the search.
                        if (highestOpponentDomino.doubleDotsBool == true)
                        {
                            dc.targetLocation = DPS.bottomSpinner.transform;

                            DPS.CheckOutOfBounds(DPS.bottomSpinner.transform);
                            // Check if it is out of bounds and adjust target location accordingly
                            if ((DPS.outTop == true && DPS.topIsDown) || (DPS.outLeft == true && DPS.topIsRight)
                                || (DPS.outRight == true && DPS.topIsLeft) || (DPS.outBottom == true && DPS.topIsUp))
                            {
                                dc.targetLocation = DPS.bottomLeftSpinner.transform;
                            }
                            break;
                        }

                        else
                        {
                            // Down pairs with outTop, Right with outLeft, Left with outRight and
                            // Up with outBottom.
                            DPS.CheckOutOfBounds(DPS.bottomBoundaryChecker);

                            // If domino's bottom side was not out of bounds for its play position, add this as a single choice
                            if ((DPS.outTop == false && DPS.topIsDown) || (DPS.outLeft == false && DPS.topIsRight)
                                || (DPS.outRight == false && DPS.topIsLeft) || (DPS.outBottom == false && DPS.topIsUp))
                            {
                                // There is no break here either, so a later end can overwrite this
                                // target.
                                dc.targetLocation = DPS.bottomBottom.transform;
                            }

                            // If domino's bottom side would be out of bounds if placed to bottom domino end, check right and left, and then make one choice of the two
                            if ((DPS.outTop == true && DPS.topIsDown) || (DPS.outLeft == true && DPS.topIsRight)
                                || (DPS.outRight == true && DPS.topIsLeft) || (DPS.outBottom == true && DPS.topIsUp))
                            {
                                // Both bottom corners join the cluster, and bottomBottom becomes
                                // the fallback.
                                targetCluster.Add(DPS.bottomRight.transform);
                                targetCluster.Add(DPS.bottomLeft.transform);
                                straightEnd = DPS.bottomBottom.transform;
                            }

                            // The left checker and then the right checker each remove the corners
                            // on their side that would leave the table.
                            DPS.CheckOutOfBounds(DPS.leftBoundaryChecker);
                            if ((DPS.outTop == true && DPS.topIsRight) || (DPS.outBottom == true && DPS.topIsLeft)
                                || (DPS.outRight == true && DPS.topIsDown) || (DPS.outLeft == true && DPS.topIsUp))
                            {
                                if (targetCluster.Contains(DPS.bottomLeft.transform))
                                    targetCluster.Remove(DPS.bottomLeft.transform);
                                if (targetCluster.Contains(DPS.topLeft.transform))
                                    targetCluster.Remove(DPS.topLeft.transform);
                            }

                            DPS.CheckOutOfBounds(DPS.rightBoundaryChecker);
                            if ((DPS.outTop == true && DPS.topIsLeft) || (DPS.outBottom == true && DPS.topIsRight)
                                || (DPS.outRight == true && DPS.topIsUp) || (DPS.outLeft == true && DPS.topIsDown))
                            {
                                if (targetCluster.Contains(DPS.bottomRight.transform))
                                    targetCluster.Remove(DPS.bottomRight.transform);
                                if (targetCluster.Contains(DPS.topRight.transform))
                                    targetCluster.Remove(DPS.topRight.transform);
                            }
                        }
                    }
                }
            }
        }

        // The random choice runs only when no end set a direct target. For example, with two
        // corners left in targetCluster, each is chosen half the time. With none left, the tile
        // goes on the straight end, past the edge as it is.
        if (dc.targetLocation == null)
            dc.targetLocation = targetCluster.Count > 0 ? targetCluster[UnityEngine.Random.Range(0, targetCluster.Count)] : straightEnd;
    }

    /// <summary>
    /// Returns true if any open end matches either pip of the tile, and keeps scanning after a
    /// match. A double counts as open while either spinner side is free, whatever its top and
    /// bottom flags say. An empty endDominoes returns false. For an end 4-2 whose bottom is
    /// connected, a 4-1 is playable but a 2-6 is not.
    /// </summary>
    public bool CheckIfDominoIsPlayable(DominoPrefabScript domino)
    {
        bool playable = false;

        foreach (DominoPrefabScript n in endDominoes)
        {
            if (n.doubleDotsBool == false)
            {
                if (n.topConnected == false)
                {
                    if (domino.bottomNumber == n.topNumber) playable = true;
                    if (domino.topNumber == n.topNumber) playable = true;
                }

                if (n.bottomConnected == false)
                {
                    if (domino.topNumber == n.bottomNumber) playable = true;
                    if (domino.bottomNumber == n.bottomNumber) playable = true;
                }
            }

            if (n.doubleDotsBool == true)
            {
                if (n.leftSpinnerConnected == false || n.rightSpinnerConnected == false)
                {
                    if (domino.topNumber == n.topNumber) playable = true;
                    if (domino.bottomNumber == n.topNumber) playable = true;
                }
            }
        }

        return playable;
    }

    /// <summary>
    /// Applies the same matching rules as CheckIfDominoIsPlayable to every tile in the opponent's
    /// hand. A tile is added once per end it matches, so a 3-5 played against an open 3-5 end is
    /// listed twice.
    /// </summary>
    public void FindOpponentPlayableDominoes()
    {
        opponentPlayableDominoes.Clear();

        foreach (DominoPrefabScript opponentDomino in opponentDominoDPS)
        {
            foreach (DominoPrefabScript e in endDominoes)
            {
                if (e.doubleDotsBool == false)
                {
                    if (e.topConnected == false)
                    {
                        if (opponentDomino.bottomNumber == e.topNumber || opponentDomino.topNumber == e.topNumber) opponentPlayableDominoes.Add(opponentDomino);
                    }

                    if (e.bottomConnected == false)
                    {
                        if (opponentDomino.topNumber == e.bottomNumber || opponentDomino.bottomNumber == e.bottomNumber) opponentPlayableDominoes.Add(opponentDomino);
                    }
                }

                if (e.doubleDotsBool == true)
                {
                    if (e.leftSpinnerConnected == false || e.rightSpinnerConnected == false)
                    {
                        if (opponentDomino.topNumber == e.topNumber || opponentDomino.bottomNumber == e.topNumber) opponentPlayableDominoes.Add(opponentDomino);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The &gt;= means that among equal totals the last tile in the list wins: 6-3 followed by 5-4,
    /// both 9, gives 5-4. Starting from 0 with &gt;= lets even a 0-0 be chosen. An empty list
    /// returns null, which AITurn avoids by passing first.
    /// </summary>
    public DominoPrefabScript HighestOpponentDomino()
    {
        DominoPrefabScript highest = null;
        int total = 0;

        foreach (DominoPrefabScript d in opponentPlayableDominoes)
        {
            int newTotal = d.topNumber + d.bottomNumber;
            if (newTotal >= total)
            {
                total = newTotal;
                highest = d;
            }
        }

        return highest;
    }

    /// <summary>
    /// Pauses two seconds and then plays for the opponent. In block mode (type 0) there is no
    /// drawing, so having no playable tile means a pass. Types 1 and 2 draw instead, and any other
    /// gameType skips both pass branches.
    /// </summary>
    IEnumerator AITurn()
    {
        yield return new WaitForSeconds(2);

        FindOpponentPlayableDominoes();

        // If the player passed last time as well, the round ends. Otherwise the opponent's pass
        // panel is shown.
        if (gd.gameType == 0 && opponentPlayableDominoes.Count == 0)
        {
            opponentPass = true;
            if (youPass) RoundIsOver();
            else StartCoroutine(uic.ShowOpponentPassPanel());
            yield break;
        }

        if ((gd.gameType == 1 || gd.gameType == 2) && opponentPlayableDominoes.Count == 0)
        {
            opponentPass = true;
            if (youPass) RoundIsOver();
            else StartCoroutine(OpponentPassDrawDominoes());
            yield break;
        }

        // A play clears the opponent's pass flag.
        opponentPass = false;
        highestOpponentDomino = HighestOpponentDomino();
        // This must run after highestOpponentDomino is set, because the target search matches
        // against that tile's pips.
        SetTargetLocation();
        // PlaceDominoOnTable takes the tile from the hand and ends the round if it was the last.
        highestOpponentDomino.PlaceDominoOnTable();
    }

    /// <summary>
    /// Draws one tile per second into the opponent's hand until a drawn tile can be played or the
    /// boneyard runs out. An empty boneyard moves it off screen and ends the round. Once a playable
    /// tile is drawn, the pass panel slides away and the tile is placed a second later.
    /// </summary>
    public IEnumerator OpponentPassDrawDominoes()
    {
        hasPlayable = false;

        uic.opponentPassesPanel.transform.DOMove(bc.onScreenPosition.transform.position, 1).SetEase(Ease.InOutExpo);

        while (true)
        {
            if (hasPlayable != true)
            {
                yield return new WaitForSeconds(1);

                // Checked before every draw, with no yield between the check and the call, so
                // OpponentDrawFromBoneyard is not called on an empty list.
                if (bc.boneyardDPS.Count == 0)
                {
                    bc.MoveOffBoneyard();
                    RoundIsOver();
                    yield break;
                }

                OpponentDrawFromBoneyard();
            }

            if (hasPlayable == true)
            {
                uic.opponentPassesPanel.transform.DOMove(bc.offScreenPosition.transform.position, 1).SetEase(Ease.InOutExpo);
                yield return new WaitForSeconds(1);
                opponentPass = false;
                // highestOpponentDomino already holds the playable tile that
                // OpponentDrawFromBoneyard drew.
                SetTargetLocation();
                highestOpponentDomino.PlaceDominoOnTable();
                if (opponentDominoDPS.Count == 0) bc.MoveOffBoneyard();
                break;
            }
        }
    }

    /// <summary>
    /// Random.Range with int bounds excludes the maximum, so the index runs from 0 to Count-1, and
    /// the caller must make sure Count is above 0. The tile joins the opponent's hand whether or
    /// not it can be played, and no numbers are switched on for it. Only a playable tile sets
    /// hasPlayable and highestOpponentDomino.
    /// </summary>
    public void OpponentDrawFromBoneyard()
    {
        int random = UnityEngine.Random.Range(0, bc.boneyardDPS.Count);
        DominoPrefabScript DPS = bc.boneyardDPS[random];
        GameObject currentDomino = DPS.transform.gameObject;

        if (CheckIfDominoIsPlayable(DPS) == true)
        {
            highestOpponentDomino = DPS;
            hasPlayable = true;
        }

        // A pulse: the tile grows by 0.1 on each axis over 0.5 s, and a second tween, delayed 0.5
        // s, returns it to the scale read when this line runs.
        currentDomino.transform.DOScale(new Vector3(currentDomino.transform.localScale.x + 0.1f, currentDomino.transform.localScale.y + 0.1f, currentDomino.transform.localScale.z + 0.1f), 0.5f);
        currentDomino.transform.DOScale(currentDomino.transform.localScale, 0.5f).SetDelay(0.5f);
        currentDomino.transform.SetParent(dc.opponentHandParent.transform, true);
        opponentDominoDPS.Add(DPS);
        bc.boneyardDPS.Remove(DPS);
    }

    /// <summary>
    /// Tweens the table parent's world x and y to half the screen width and half the screen height
    /// over 0.5 s.
    /// </summary>
    public void KeepCentreTest()
    {
        dc.playedDominoParent.transform.DOMoveX(Screen.width / 2f, 0.5f);
        dc.playedDominoParent.transform.DOMoveY(Screen.height / 2f, 0.5f);
    }

    /// <summary>
    /// After 0.7 s, shrinks the table only while its x scale is above 1. A scale of 1.3 with
    /// shrinkAmount 0.1 tweens to 1.2 over 1.5 s. The test happens before the subtraction, so 1.05
    /// can step down to 0.95.
    /// </summary>
    public IEnumerator ShrinkDominoes()
    {
        yield return new WaitForSeconds(0.7f);

        if (dc.playedDominoParent.transform.localScale.x > 1.0f) dc.playedDominoParent.transform.DOScale(new Vector3(dc.playedDominoParent.transform.localScale.x - shrinkAmount, dc.playedDominoParent.transform.localScale.y - shrinkAmount, dc.playedDominoParent.transform.localScale.z - shrinkAmount), 1.5f).SetEase(Ease.InOutQuint);
    }

    /// <summary>
    /// Finds the extreme tiles by their pivot positions, so tile lengths are not counted. Each
    /// new...Pos starts at startingPos and is used as it stands if the parent has no children.
    /// Every tile is then shifted so that the midpoint of the extremes lands on startingPos.
    /// </summary>
    public void CentreDominoes()
    {
        Vector3 newLeftPos = dc.startingPos.position;
        Vector3 newRightPos = dc.startingPos.position;
        Vector3 newTopPos = dc.startingPos.position;
        Vector3 newBottomPos = dc.startingPos.position;

        // The largest and smallest floats are sentinels, so the first tile always replaces them,
        // wherever the tiles lie.
        Vector3 left = new Vector3(float.MaxValue,0,0);
        Vector3 right = new Vector3(float.MinValue,0,0);
        Vector3 top = new Vector3(0,float.MinValue,0);
        Vector3 bottom = new Vector3(0,float.MaxValue,0);

        // Find leftmost, rightmost, topmost and bottommost dominoes in play
        foreach (Transform domino in dc.playedDominoParent.transform)
        {
            if (domino.position.x < left.x)
            {
                left = domino.position;
                leftmost = domino.gameObject;
                newLeftPos = left;
            }

            if (domino.position.x > right.x)
            {
                right = domino.position;
                rightmost = domino.gameObject;
                newRightPos = right;
            }

            if (domino.position.y > top.y)
            {
                top = domino.position;
                topmost = domino.gameObject;
                newTopPos = top;
            }

            if (domino.position.y < bottom.y)
            {
                bottom = domino.position;
                bottommost = domino.gameObject;
                newBottomPos = bottom;
            }
        }

        // Find centre of those dominoes, and move the rest of the dominoes accordingly
        Vector3 centre = new Vector3(((newLeftPos.x + newRightPos.x) / 2), (newTopPos.y + newBottomPos.y) / 2, 0);

        // With the leftmost tile at x 100 and the rightmost at 500, the centre is 300. If
        // startingPos is at x 400, dif is -100, so each tile tweens 100 units right over 1 s. The
        // y axis is handled the same way.
        foreach (Transform d in dc.playedDominoParent.transform)
        {
            Vector3 dif = centre - dc.startingPos.transform.position;
            Vector3 newPos = d.transform.position - dif;
            d.DOMove(newPos, 1).SetEase(Ease.OutQuint);
        }
    }

    #region CHECK ROUND OVER

    /// <summary>
    /// When both pass flags are true the round ends and the flags stay set. In every other case
    /// both flags are cleared.
    /// </summary>
    public void CheckIfRoundOver()
    {
        if (youPass == true && opponentPass == true) RoundIsOver();
        if (youPass == false || opponentPass == false)
        {
            youPass = false;
            opponentPass = false;
        }
    }

    /// <summary>
    /// Reached from CheckIfRoundOver, from AITurn when both sides pass, and from an empty boneyard.
    /// It turns off the outlines, turns the opponent's remaining tiles face up and then calls
    /// sc.GameOver.
    /// </summary>
    public void RoundIsOver()
    {
        dc.TurnOffOutlines();

        foreach(DominoPrefabScript DPS in opponentDominoDPS)
        {
            DPS.bar.SetActive(true);
            DPS.topNumbers[DPS.topNumber].SetActive(true);
            DPS.bottomNumbers[DPS.bottomNumber].SetActive(true);
        }
        
        sc.GameOver();
    }

    #endregion

    #region START GAME

    /// <summary>
    /// Gives the scene one second before the starting panel appears.
    /// </summary>
    public IEnumerator BeginStartingPanelWithDelay()
    {
        yield return new WaitForSeconds(1);
        BeginStartingPanel();
    }

    /// <summary>
    /// Shows the stored totals under the PlayerPrefs keys for the current mode, with "0" when a key
    /// is missing. An unknown gameType leaves the title and both texts unchanged. The panel then
    /// slides to bc.onScreenPosition over 1.5 s.
    /// </summary>
    public void BeginStartingPanel()
    {
        switch (gd.gameType)
        {
            case 0:
                gameTypeText.text = "block dominoes";
                if (PlayerPrefs.HasKey("yourBlockScore")) yourScore.text = PlayerPrefs.GetInt("yourBlockScore").ToString();
                if (!PlayerPrefs.HasKey("yourBlockScore")) yourScore.text = "0";
                if (PlayerPrefs.HasKey("opponentBlockScore")) opponentScore.text = PlayerPrefs.GetInt("opponentBlockScore").ToString();
                if (!PlayerPrefs.HasKey("opponentBlockScore")) opponentScore.text = "0";
                break;
            case 1:
                gameTypeText.text = "draw dominoes";
                if (PlayerPrefs.HasKey("yourDrawScore")) yourScore.text = PlayerPrefs.GetInt("yourDrawScore").ToString();
                if (!PlayerPrefs.HasKey("yourDrawScore")) yourScore.text = "0";
                if (PlayerPrefs.HasKey("opponentDrawScore")) opponentScore.text = PlayerPrefs.GetInt("opponentDrawScore").ToString();
                if (!PlayerPrefs.HasKey("opponentDrawScore")) opponentScore.text = "0";
                break;
            case 2:
                gameTypeText.text = "all fives dominoes";
                if (PlayerPrefs.HasKey("yourFivesScore")) yourScore.text = PlayerPrefs.GetInt("yourFivesScore").ToString();
                if (!PlayerPrefs.HasKey("yourFivesScore")) yourScore.text = "0";
                if (PlayerPrefs.HasKey("opponentFivesScore")) opponentScore.text = PlayerPrefs.GetInt("opponentFivesScore").ToString();
                if (!PlayerPrefs.HasKey("opponentFivesScore")) opponentScore.text = "0";
                break;
            default:
                break;
        }

        startingPanel.transform.DOMove(bc.onScreenPosition.transform.position, 1.5f).SetEase(Ease.InOutExpo);
    }

    /// <summary>
    /// Slides the panel away and sets up the boneyard with true. StartGame is not called from this
    /// path.
    /// </summary>
    public void ChooseOwnDominoesButton()
    {
        startingPanel.transform.DOMove(bc.offScreenPosition.transform.position, 1.5f).SetEase(Ease.InOutExpo);
        bc.SetUpBoneyard(true);
    }

    /// <summary>
    /// Starts the panel slide, waits 1 s and then runs AutoDealDominoesButton, which starts the
    /// same slide again and waits another second. That makes two seconds before the boneyard is set
    /// up.
    /// </summary>
    public IEnumerator AutoDealDominoesButtonWithDelay()
    {
        startingPanel.transform.DOMove(bc.offScreenPosition.transform.position, 1.5f).SetEase(Ease.InOutExpo);
        yield return new WaitForSeconds(1f);
        StartCoroutine(AutoDealDominoesButton());
    }

    /// <summary>
    /// Starts the deal directly, without the extra second.
    /// </summary>
    public void AutoDealButton()
    {
        StartCoroutine(AutoDealDominoesButton());
    }

    /// <summary>
    /// Sets up the boneyard with false and deals 7 random tiles to each side, so the boneyard needs
    /// at least 14 tiles. The player's tiles are turned face up and the opponent's stay face down.
    /// After 1.5 s, StartGame compares the two hands.
    /// </summary>
    public IEnumerator AutoDealDominoesButton()
    {
        startingPanel.transform.DOMove(bc.offScreenPosition.transform.position, 1.5f).SetEase(Ease.InOutExpo);
        yield return new WaitForSeconds(1f);

        bc.SetUpBoneyard(false);

        for (int i = 0; i < 7; i++)
        {
            // Each dealt tile is removed from the boneyard, so no tile can be dealt twice.
            int random = UnityEngine.Random.Range(0, bc.boneyardDPS.Count);
            DominoPrefabScript DPS = bc.boneyardDPS[random];
            GameObject currentDomino = DPS.transform.gameObject;
            currentDomino.transform.SetParent(dc.yourHandParent.transform);
            DPS.topNumbers[DPS.topNumber].SetActive(true);
            DPS.bottomNumbers[DPS.bottomNumber].SetActive(true);
            DPS.bar.SetActive(true);
            currentDomino.transform.DOScale(new Vector3(currentDomino.transform.localScale.x + 0.1f, currentDomino.transform.localScale.y + 0.1f, currentDomino.transform.localScale.z + 0.1f), 0.5f).SetEase(Ease.InOutExpo);
            currentDomino.transform.DOScale(currentDomino.transform.localScale, 0.5f).SetDelay(0.5f).SetEase(Ease.InOutExpo);
            yourDominoDPS.Add(DPS);
            bc.boneyardDPS.Remove(DPS);
        }

        // Staggers the pulses: the settling tween of tile i waits 0.1·i s, so the hand settles one
        // tile after another in list order.
        for (int i = 0; i < yourDominoDPS.Count; i++)
        {
            GameObject currentDomino = yourDominoDPS[i].transform.gameObject;
            float delay = 0.1f * i;
            currentDomino.transform.DOScale(new Vector3(currentDomino.transform.localScale.x + 0.1f, currentDomino.transform.localScale.y + 0.1f, currentDomino.transform.localScale.z + 0.1f), 0.5f).SetEase(Ease.InOutExpo).SetDelay(delay - 1);
            currentDomino.transform.DOScale(currentDomino.transform.localScale, 0.5f).SetEase(Ease.InOutExpo).SetDelay(delay);
        }

        // The opponent's tiles are moved into its hand with no numbers switched on.
        for (int i = 0; i < 7; i++)
        {
            int random = UnityEngine.Random.Range(0, bc.boneyardDPS.Count);
            DominoPrefabScript DPS = bc.boneyardDPS[random];
            GameObject currentDomino = DPS.transform.gameObject;
            currentDomino.transform.SetParent(dc.opponentHandParent.transform);
            opponentDominoDPS.Add(DPS);
            bc.boneyardDPS.Remove(DPS);
        }

        for (int i = 0; i < opponentDominoDPS.Count; i++)
        {
            GameObject currentDomino = opponentDominoDPS[i].transform.gameObject;
            float delay = 0.1f * i;
            currentDomino.transform.DOScale(new Vector3(currentDomino.transform.localScale.x + 0.1f, currentDomino.transform.localScale.y + 0.1f, currentDomino.transform.localScale.z + 0.1f), 0.5f).SetEase(Ease.InOutExpo).SetDelay(delay - 1);
            currentDomino.transform.DOScale(currentDomino.transform.localScale, 0.5f).SetEase(Ease.InOutExpo).SetDelay(delay);
        }

        // The last tile's settling tween starts at 0.6 s and ends by 1.1 s, so the pulses have
        // finished by the time StartGame runs.
        yield return new WaitForSeconds(1.5f);
        StartGame();
    }

    #endregion
}
