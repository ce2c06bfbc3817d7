/*
 * Creates the double-six set, shuffles and deals it, builds tile objects for both hands, and
 * decides which placement markers to show around the open ends of the line. SetupDominoData must
 * run before SetupDominoHands, which takes the first fourteen shuffled tiles alternately for the
 * player and the opponent and removes them from boneYard. DealDominoHand and DealOpponentHand then
 * instantiate a prefab for each dealt tile and register it in GameController's hand lists and in
 * allDominoesDPS. For the tile the player has chosen, ShowAvailableSpaces activates markers on
 * each tile in gc.endDominoes, using boundary checks to swap straight markers for corner ones near
 * the screen edge; TurnOffAvailableSpaces hides them all. ShowPlayableDominoes outlines hand tiles
 * that match an open end and offers a pass when none do.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class DominoController : MonoBehaviour
{
    public GameController gc;
    public UIController uic;
    public BoneyardController bc;
    public Transform startingPos;
    public GameObject yourHandParent;
    public GameObject opponentHandParent;
    public GameObject playedDominoParent;

    public GameObject dominoPrefab;
    public GameObject noDotsPrefab;
    public GameObject oneDotPrefab;
    public GameObject twoDotPrefab;
    public GameObject threeDotPrefab;
    public GameObject fourDotPrefab;
    public GameObject fiveDotPrefab;
    public GameObject sixDotPrefab;
    /// <summary>
    /// Set by a tapped placement marker before its tile is placed.
    /// </summary>
    public Transform targetLocation;
    public GameObject passButton;

    public List<DominoData> allDominoes = new List<DominoData>();
    public List<DominoPrefabScript> allDominoesDPS = new List<DominoPrefabScript>();
    public List<DominoData> yourDominoes = new List<DominoData>();
    public List<DominoData> opponentDominoes = new List<DominoData>();
    /// <summary>
    /// Filled in Awake in pip order, so dots[n] is the prefab for n pips, 0 to 6.
    /// </summary>
    public List<GameObject> dots = new List<GameObject>();
    /// <summary>
    /// Starts as a copy of the shuffled set; SetupDominoHands removes the 14 dealt tiles, leaving
    /// 14.
    /// </summary>
    public List<DominoData> boneYard = new List<DominoData>();
    public List<DominoData> playedDominoes = new List<DominoData>();
    public List<GameObject> numbers = new List<GameObject>();

    void Awake()
    {
        dots.Add(noDotsPrefab);
        dots.Add(oneDotPrefab);
        dots.Add(twoDotPrefab);
        dots.Add(threeDotPrefab);
        dots.Add(fourDotPrefab);
        dots.Add(fiveDotPrefab);
        dots.Add(sixDotPrefab);
    }

    public void SetupDominoData()
    {
        // The inner loop runs j from 0 to i, so every tile has topNo ≥ bottomNo and the pairs
        // total 1+2+…+7 = 28, of which the 7 with i == j are doubles. allDominoes is not cleared
        // first, so a second call would add another 28.
        for (int i = 0; i < 7; i++)
        {
            for (int j = 0; j < i + 1; j++)
            {
                DominoData dD = new DominoData();
                dD.topNo = i;
                dD.bottomNo = j;
                allDominoes.Add(dD);

                if (i == j)
                {
                    // Set after Add, but the list holds this same object, so it sees the change.
                    dD.doubleDots = true;
                }
            }
        }
        // boneYard is a separate list over the same objects, so removing from it leaves
        // allDominoes in shuffled order for SetupDominoHands.
        allDominoes = Shuffle(allDominoes);
        boneYard = new List<DominoData>(allDominoes);
    }

    /// <summary>
    /// Builds a new list by repeatedly taking a random remaining element from a copy; the argument
    /// is left unchanged. With 28 tiles the pick range shrinks from 28 to 1 over 28 passes.
    /// </summary>
    public List<DominoData> Shuffle(List<DominoData> dominoes)
    {
        List<DominoData> dominoListCopy = new List<DominoData>(dominoes);
        List<DominoData> newShuffledList = new List<DominoData>();
        for (int i = 0; i < dominoes.Count; i++)
        {
            // Integer Random.Range excludes the maximum, so randD is always a valid index into the
            // shrinking copy.
            var randD = UnityEngine.Random.Range(0, dominoListCopy.Count);
            newShuffledList.Add(dominoListCopy[randD]);
            dominoListCopy.Remove(dominoListCopy[randD]);
        }
        return newShuffledList;
    }

    public void SetupDominoHands()
    {
        // Requires at least 14 tiles in allDominoes. Even indices 0, 2, …, 12 go to the player and
        // odd indices 1, …, 13 to the opponent, seven each.
        for (int i = 0; i < 14; i++)
        {
            if (i % 2 == 0)
            {
                yourDominoes.Add(allDominoes[i]);
                boneYard.Remove(allDominoes[i]);
            }
            else
            {
                opponentDominoes.Add(allDominoes[i]);
                boneYard.Remove(allDominoes[i]);
            }
        }
    }

    public void DealDominoHand()
    {
        //Create physical dominoes for your hand and attach DPS
        foreach (DominoData element in yourDominoes)
        {
            // worldPositionStays false keeps the prefab's local layout under the hand parent.
            GameObject prefab = Instantiate(dominoPrefab, yourHandParent.transform, false);

            // Only the player's tiles get visible numbers; the values are also copied to the
            // script below so matching logic can read them.
            SetUpDominoNumbers(prefab, element);

            DominoPrefabScript prefab_dps = prefab.GetComponent<DominoPrefabScript>();
            prefab_dps.topNumber = element.topNo;
            prefab_dps.bottomNumber = element.bottomNo;
            prefab_dps.doubleDotsBool = element.doubleDots;

            gc.yourDominoDPS.Add(prefab_dps);
            allDominoesDPS.Add(prefab_dps);
        }

    }

    public void SetUpDominoNumbers(GameObject domino, DominoData dd)
    {
        DominoPrefabScript prefab_dps = domino.GetComponent<DominoPrefabScript>();
        prefab_dps.bar.SetActive(true);
        // Indexed by pip value, so topNumbers and bottomNumbers each need at least seven entries.
        prefab_dps.topNumbers[dd.topNo].SetActive(true);
        prefab_dps.bottomNumbers[dd.bottomNo].SetActive(true);
    }


    public void DealOpponentHand()
    {
        //Create physical dominoes for Opponent's hand and attach DPS but don't show the numbers
        foreach (DominoData element in opponentDominoes)
        {
            // Values are copied even though no faces are activated, so each opponent tile still
            // carries its numbers.
            DominoPrefabScript op_prefab = Instantiate(dominoPrefab, opponentHandParent.transform, false).GetComponent<DominoPrefabScript>();
            op_prefab.topNumber = element.topNo;
            op_prefab.bottomNumber = element.bottomNo;
            op_prefab.doubleDotsBool = element.doubleDots;

            gc.opponentDominoDPS.Add(op_prefab);
            allDominoesDPS.Add(op_prefab);
        };
    }

    /// <summary>
    /// Only ever activates or swaps markers; anything left active from an earlier call stays on
    /// until TurnOffAvailableSpaces runs. Each CheckOutOfBounds call is followed by reads of the
    /// out flags, so every test uses the checker passed most recently, and the order of these calls
    /// matters.
    /// </summary>
    public void ShowAvailableSpaces()
    {
        foreach (DominoPrefabScript pds in gc.endDominoes)
        {
            // A non-double end tile can take a tile at each unconnected end; the top and bottom
            // ends are handled separately.
            if (!pds.doubleDotsBool)
            {
                if (!pds.topConnected)
                {
                    foreach (DominoPrefabScript dps in gc.yourDominoDPS)
                    {
                        if (dps.chosenDomino)
                        {
                            // A chosen double that matches this end gets a spinner marker instead
                            // of a straight one; the straight branch below skips doubles.
                            if (dps.doubleDotsBool && dps.topNumber == pds.topNumber)
                            {
                                pds.topSpinner.SetActive(true);
                                //Check whether Spinner would be off screen
                                pds.CheckOutOfBounds(pds.topBoundaryChecker);
                                // Each term pairs the direction the top faces with the screen edge
                                // it points at, for example the top facing left with outLeft set.
                                // If the top end is past that edge, the single spinner is replaced
                                // by two corner spinners.
                                if (pds.outTop && pds.topIsUp || pds.outLeft && pds.topIsLeft || pds.outRight && pds.topIsRight || pds.outBottom && pds.topIsDown)
                                {
                                    pds.topSpinner.SetActive(false);
                                    pds.topLeftSpinner.SetActive(true);
                                    pds.topRightSpinner.SetActive(true);
                                }
                            }

                            if (pds.topNumber == dps.topNumber || pds.topNumber == dps.bottomNumber)
                            {
                                if (!dps.doubleDotsBool)
                                {

                                    //Check whether top is available
                                    pds.CheckOutOfBounds(pds.topBoundaryChecker);
                                        // The straight marker shows only when the top is not past
                                        // the edge it faces.
                                        if (!pds.outTop && pds.topIsUp || !pds.outLeft && pds.topIsLeft || !pds.outRight && pds.topIsRight || !pds.outBottom && pds.topIsDown)
                                    {
                                        pds.topTop.SetActive(true);
                                    }

                                    //Check whether corners available
                                    if (pds.outTop && pds.topIsUp || pds.outLeft && pds.topIsLeft || pds.outRight && pds.topIsRight || pds.outBottom && pds.topIsDown)
                                    {
                                        // This is the inverse of the test above: when the top
                                        // reaches the edge it faces, two corner markers are shown
                                        // instead of the straight one.
                                        pds.topRight.SetActive(true);
                                        pds.topLeft.SetActive(true);
                                    }
                                    //Check whether right top, bottom reduced
                                    pds.CheckOutOfBounds(pds.rightBoundaryChecker);
                                    // The right checker is tested against both edges across the
                                    // tile's width: left and right when the top faces up or down,
                                    // top and bottom when it faces left or right. If either is
                                    // out, both right-side corners are hidden.
                                    if (pds.outTop && pds.topIsRight || pds.outBottom && pds.topIsLeft || pds.outRight && pds.topIsUp || pds.outLeft && pds.topIsDown || pds.outTop && pds.topIsLeft || pds.outBottom && pds.topIsRight || pds.outRight && pds.topIsDown || pds.outLeft && pds.topIsUp)
                                    {
                                        pds.topRight.SetActive(false);
                                        pds.bottomRight.SetActive(false);
                                    }
                                    //Check whether left top, bottom reduced
                                    pds.CheckOutOfBounds(pds.leftBoundaryChecker);
                                    // Same test with the left checker, hiding both left-side
                                    // corners.
                                    if (pds.outTop && pds.topIsLeft || pds.outBottom && pds.topIsRight || pds.outRight && pds.topIsDown || pds.outLeft && pds.topIsUp || pds.outTop && pds.topIsRight || pds.outBottom && pds.topIsLeft || pds.outRight && pds.topIsUp || pds.outLeft && pds.topIsDown)
                                    {
                                        pds.topLeft.SetActive(false);
                                        pds.bottomLeft.SetActive(false);
                                    }
                                }
                            }
                        }
                    }
                }
                // The bottom end mirrors the top: it faces opposite the top, so topIsDown means
                // the bottom faces up.
                if (!pds.bottomConnected)
                {
                    foreach (DominoPrefabScript dps in gc.yourDominoDPS)
                    {
                        if (dps.chosenDomino)
                        {
                            if (dps.doubleDotsBool && dps.bottomNumber == pds.bottomNumber)
                            {
                                pds.bottomSpinner.SetActive(true);

                                //Check if Bottom Spinner is off screen
                                pds.CheckOutOfBounds(pds.bottomBoundaryChecker);
                                // Swapped for corner spinners when the bottom end is past the edge
                                // it faces, for example the top facing up with outBottom set.
                                if (pds.outTop && pds.topIsDown || pds.outLeft && pds.topIsRight || pds.outRight && pds.topIsLeft || pds.outBottom && pds.topIsUp)
                                {
                                    pds.bottomSpinner.SetActive(false);
                                    pds.bottomLeftSpinner.SetActive(true);
                                    pds.bottomRightSpinner.SetActive(true);
                                }

                            }
                            if (pds.bottomNumber == dps.topNumber || pds.bottomNumber == dps.bottomNumber)
                            {
                                if (!dps.doubleDotsBool)
                                {
                                    //Check if bottom is available
                                    pds.CheckOutOfBounds(pds.bottomBoundaryChecker);
                                    // The straight bottom marker shows only when the bottom is not
                                    // past the edge it faces.
                                    if (!pds.outTop && pds.topIsDown || !pds.outLeft && pds.topIsRight || !pds.outRight && pds.topIsLeft || !pds.outBottom && pds.topIsUp)
                                    {
                                        pds.bottomBottom.SetActive(true);
                                    }

                                    //Check whether corners available
                                    if (pds.outTop && pds.topIsDown || pds.outLeft && pds.topIsRight || pds.outRight && pds.topIsLeft || pds.outBottom && pds.topIsUp)
                                    {
                                        // Corner markers are shown instead when the bottom reaches
                                        // that edge.
                                        pds.bottomRight.SetActive(true);
                                        pds.bottomLeft.SetActive(true);
                                    };
                                    //Check whether left bottom, top reduced
                                    pds.CheckOutOfBounds(pds.leftBoundaryChecker);
                                    // Hides the left corners when the left checker is out on the
                                    // edge listed for the current facing, for example outLeft with
                                    // the top facing up.
                                    if (pds.outTop && pds.topIsRight || pds.outBottom && pds.topIsLeft || pds.outRight && pds.topIsDown || pds.outLeft && pds.topIsUp)
                                    {
                                        pds.bottomLeft.SetActive(false);
                                        pds.topLeft.SetActive(false);
                                    }
                                    //Check whether right bottom, top reduced
                                    pds.CheckOutOfBounds(pds.rightBoundaryChecker);
                                    // Right-side counterpart: for example, outRight with the top
                                    // facing up hides both right corners.
                                    if (pds.outTop && pds.topIsLeft || pds.outBottom && pds.topIsRight || pds.outRight && pds.topIsUp || pds.outLeft && pds.topIsDown)
                                    {
                                        pds.bottomRight.SetActive(false);
                                        pds.topRight.SetActive(false);
                                    }
                                };
                            }
                        };
                    };
                }
            }
            // A double end is played off its sides first, and off its top and bottom only once it
            // is a spinner with both sides taken.
            if (pds.doubleDotsBool)
            {
                foreach (DominoPrefabScript dps in gc.yourDominoDPS)
                {
                    if (dps.chosenDomino)
                    {
                        // Both ends of a double carry the same number, so only topNumber is
                        // compared.
                        if (dps.topNumber == pds.topNumber || dps.bottomNumber == pds.topNumber)
                        {
                            //Check if Spinners are available
                            if (!pds.leftSpinnerConnected && !pds.rightSpinnerConnected)
                            {
                                // With neither side taken, both side markers show without any
                                // boundary check.
                                pds.spinnerLeft.SetActive(true);
                                pds.spinnerRight.SetActive(true);
                            }

                            if (!pds.leftSpinnerConnected && pds.rightSpinnerConnected)
                            {
                                // With only the right side taken, the left spinner is shown and
                                // then swapped for top and bottom markers if it would pass the
                                // screen edge that the tile's left side faces.
                                if (pds.topIsUp)
                                {
                                    pds.spinnerLeft.SetActive(true);
                                    //check whether spinner is off screen
                                    pds.CheckOutOfBounds(pds.leftBoundaryChecker);
                                    if (pds.outLeft)
                                    {
                                        pds.spinnerLeft.SetActive(false);
                                        pds.topTop.SetActive(true);
                                        pds.bottomBottom.SetActive(true);
                                    }
                                }
                                // With the top facing down, the tile's left side faces right, so
                                // outRight is tested.
                                if (pds.topIsDown)
                                {
                                    pds.spinnerLeft.SetActive(true);
                                    pds.CheckOutOfBounds(pds.leftBoundaryChecker);
                                    if (pds.outRight)
                                    {
                                        pds.spinnerLeft.SetActive(false);
                                        pds.topTop.SetActive(true);
                                        pds.bottomBottom.SetActive(true);
                                    }
                                }
                                if (pds.topIsLeft)
                                {
                                    pds.spinnerLeft.SetActive(true);
                                    // With the top facing left, the tile's left side faces down
                                    // under a +90 z rotation, so outBottom is tested. Here the
                                    // marker's own transform is checked, not a boundary checker.
                                    pds.CheckOutOfBounds(pds.spinnerLeft.transform);
                                    if (pds.outBottom)
                                    {
                                        pds.spinnerLeft.SetActive(false);
                                        pds.topTop.SetActive(true);
                                        pds.bottomBottom.SetActive(true);
                                    }
                                }
                                if (pds.topIsRight)
                                {
                                    pds.spinnerLeft.SetActive(true);
                                    // With the top facing right, the left side faces up, so outTop
                                    // is tested.
                                    pds.CheckOutOfBounds(pds.spinnerLeft.transform);
                                    if (pds.outTop)
                                    {
                                        pds.spinnerLeft.SetActive(false);
                                        pds.topTop.SetActive(true);
                                        pds.bottomBottom.SetActive(true);
                                    }
                                }
                            }
                            // Mirror case for the right spinner, each checked against
                            // spinnerRight's transform: topIsUp tests outRight, topIsDown tests
                            // outLeft, topIsLeft tests outTop, and topIsRight tests outBottom.
                            if (!pds.rightSpinnerConnected && pds.leftSpinnerConnected)
                            {
                                if (pds.topIsUp)
                                {
                                    pds.spinnerRight.SetActive(true);
                                    pds.CheckOutOfBounds(pds.spinnerRight.transform);
                                    if (pds.outRight)
                                    {
                                        pds.spinnerRight.SetActive(false);
                                        pds.topTop.SetActive(true);
                                        pds.bottomBottom.SetActive(true);
                                    }
                                }
                                if (pds.topIsDown)
                                {
                                    pds.spinnerRight.SetActive(true);
                                    pds.CheckOutOfBounds(pds.spinnerRight.transform);
                                    if (pds.outLeft)
                                    {
                                        pds.spinnerRight.SetActive(false);
                                        pds.topTop.SetActive(true);
                                        pds.bottomBottom.SetActive(true);
                                    }

                                }
                                if (pds.topIsLeft)
                                {
                                    pds.spinnerRight.SetActive(true);
                                    pds.CheckOutOfBounds(pds.spinnerRight.transform);
                                    if (pds.outTop)
                                    {
                                        pds.spinnerRight.SetActive(false);
                                        pds.topTop.SetActive(true);
                                        pds.bottomBottom.SetActive(true);
                                    }
                                }
                                if (pds.topIsRight)
                                {
                                    pds.spinnerRight.SetActive(true);
                                    pds.CheckOutOfBounds(pds.spinnerRight.transform);
                                    if (pds.outBottom)
                                    {
                                        pds.spinnerRight.SetActive(false);
                                        pds.topTop.SetActive(true);
                                        pds.bottomBottom.SetActive(true);
                                    }
                                }
                            }

                            // Once both sides are taken, a spinner double opens its top and
                            // bottom, each only while it is unconnected.
                            if (pds.spinner)
                            {
                                if (!pds.topConnected && pds.rightSpinnerConnected && pds.leftSpinnerConnected)
                                {
                                    pds.topTop.SetActive(true);
                                }
                                if (!pds.bottomConnected && pds.rightSpinnerConnected && pds.leftSpinnerConnected)
                                {
                                    pds.bottomBottom.SetActive(true);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    public void TurnOffAvailableSpaces()
    {
        // Covers every tile in allDominoesDPS, including opponent and boneyard tiles, so no marker
        // stays on anywhere.
        foreach (DominoPrefabScript pds in allDominoesDPS)
        {
            pds.topTop.SetActive(false);
            pds.topLeft.SetActive(false);
            pds.topRight.SetActive(false);
            pds.topSpinner.SetActive(false);
            pds.bottomBottom.SetActive(false);
            pds.bottomLeft.SetActive(false);
            pds.bottomRight.SetActive(false);
            pds.bottomSpinner.SetActive(false);
            pds.spinnerLeft.SetActive(false);
            pds.spinnerRight.SetActive(false);
            pds.topLeftSpinner.SetActive(false);
            pds.topRightSpinner.SetActive(false);
            pds.bottomLeftSpinner.SetActive(false);
            pds.bottomRightSpinner.SetActive(false);
        }
        // Number objects are destroyed but not removed from the list.
        foreach (GameObject num in numbers)
        {
            Destroy(num);
        }
    }

    /// <summary>
    /// Outlines every hand tile that matches an open end and counts the matches. A tile matching
    /// several ends is counted once per match, but the count is only compared with zero. Outlines
    /// are not cleared first; TurnOffOutlines does that.
    /// </summary>
    public void ShowPlayableDominoes()
    {
        int possibleMoves = 0;
        foreach (DominoPrefabScript endDom in gc.endDominoes)
        {
            foreach (DominoPrefabScript playerDomino in gc.yourDominoDPS)
            {
                if (endDom.topConnected)
                {
                    // A topConnected end is open at its bottom, so only bottomNumber is matched:
                    // an end 6|3 with its top taken outlines a hand tile 3|1.
                    if (endDom.bottomNumber == playerDomino.bottomNumber || endDom.bottomNumber == playerDomino.topNumber)
                    {
                        playerDomino.outline.SetActive(true);
                        possibleMoves++;
                    }
                }
                if (endDom.bottomConnected)
                {
                    if (endDom.topNumber == playerDomino.topNumber || endDom.topNumber == playerDomino.bottomNumber)
                    {
                        playerDomino.outline.SetActive(true);
                        possibleMoves++;
                    }
                }
                if (!endDom.bottomConnected && !endDom.topConnected)
                {
                    // With neither end connected, either value on the hand tile may match either
                    // end.
                    if (playerDomino.topNumber == endDom.topNumber || playerDomino.bottomNumber == endDom.bottomNumber || playerDomino.topNumber == endDom.bottomNumber || playerDomino.bottomNumber == endDom.topNumber)
                    {
                        playerDomino.outline.SetActive(true);
                        possibleMoves++;
                    }
                }
            }
        }
        // On an empty table every hand tile is playable, so each is outlined.
        if (gc.playedDPS.Count == 0)
        {
            foreach (DominoPrefabScript playerDomino in gc.yourDominoDPS)
            {
                playerDomino.outline.SetActive(true);
                possibleMoves++;
            }
        }
        // No moves on a turn not yet passed shows the pass panel. If the player has already passed
        // and now has a move, the boneyard slides away. Already passed with still no move does
        // nothing here.
        if (possibleMoves == 0 && gc.youPass == false)
        {
            uic.ShowYouPassPanel();
        }
        else if (gc.youPass == true && possibleMoves > 0)
        {
            bc.MoveOffBoneyard();
        };
    }

    public void TurnOffOutlines()
    {
        // Clears only hand tiles, the same set ShowPlayableDominoes outlines.
        foreach (DominoPrefabScript dps in gc.yourDominoDPS)
        {
            dps.outline.SetActive(false);
        }
    }

    public void CheckForOverlap()
    {
        foreach (Transform obj in playedDominoParent.transform)
        {
            DominoPrefabScript dPS = obj.gameObject.GetComponent<DominoPrefabScript>();
            foreach (GameObject space in dPS.spaces)
            {
                if (space.activeSelf)
                {
                }
            }
        }
    }
}

/// <summary>
/// Serializable so Unity can show and store these entries in the inspector lists above. As built by
/// SetupDominoData, topNo ≥ bottomNo, and doubleDots is true only when the two are equal.
/// </summary>
[System.Serializable]
public class DominoData
{
    public bool doubleDots;
    public int topNo;
    public int bottomNo;


}
