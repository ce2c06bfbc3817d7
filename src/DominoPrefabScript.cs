using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DominoPrefabScript : MonoBehaviour
{
    //This is the script that is on each empty domino block prefab including the ones on the boneyard

    /// <summary>
    /// REFERRENCES TO OTHER SCRIPTS
    /// </summary>
    public GameController gc;
    public DominoController dc;
    public BoneyardController bc;

    public GameObject bar;
    public Transform top;
    public Transform bottom;
    public List<GameObject> topNumbers = new List<GameObject>();
    public List<GameObject> bottomNumbers = new List<GameObject>();
    public List<GameObject> spaces = new List<GameObject>();
    public List<bool> connectors = new List<bool>();

    /// <summary>
    /// This is which number it will show on screen based on the random number generator in the game controller. this is seperate for the top and bottom number of the domino 
    /// <summary>
    public int topNumber;

    public int bottomNumber;

    /// <summary>
    /// This is to start finding out the orientation location of the top number of the domino once it has been played onto the table
    /// <summary>
    public bool topIsUp;
    public bool topIsDown;
    public bool topIsLeft;
    public bool topIsRight;


    /// <summary>
    /// These are the game objects for the top number images 
    /// <summary>
    public GameObject topSix;
    public GameObject topFive;
    public GameObject topFour;
    public GameObject topThree;
    public GameObject topTwo;
    public GameObject topOne;
    public GameObject topNone;
    /// <summary>
    /// These are the game objects for the bottom number images
    /// <summary>
    public GameObject bottomSix;
    public GameObject bottomFive;
    public GameObject bottomFour;
    public GameObject bottomThree;
    public GameObject bottomTwo;
    public GameObject bottomOne;
    public GameObject bottomNone;

    /// <summary>
    /// These are the game objects of the dominoe's connector positions which are where they attach to other dominoes left right top bottom
    /// <summary>
    public GameObject topTop;
    public GameObject topLeft;
    public GameObject topRight;
    public GameObject bottomBottom;
    public GameObject bottomLeft;
    public GameObject bottomRight;
    public GameObject topSpinner;
    public GameObject bottomSpinner;
    public GameObject spinnerLeft;
    public GameObject spinnerRight;
    public GameObject topLeftSpinner;
    public GameObject bottomLeftSpinner;
    public GameObject topRightSpinner;
    public GameObject bottomRightSpinner;

    public GameObject outline;

    public bool chosenDomino;

    public bool doubleDotsBool;
    public bool spinner;
    public bool topConnected;
    public bool bottomConnected;
    public bool leftSpinnerConnected;
    public bool rightSpinnerConnected;

    public Transform topBoundaryChecker;
    public Transform bottomBoundaryChecker;
    public Transform leftBoundaryChecker;
    public Transform rightBoundaryChecker;

    public bool endDomino;
    public bool outLeft;
    public bool outRight;
    public bool outTop;
    public bool outBottom;

    public bool sidewaysDouble;

    public GameObject possibleNumberPrefab;

    public int DominoOrientationNo;

    public List<DominoPrefabScript> ends;

    /// <summary>
    /// The three controllers must sit on one object tagged "Controllers"; FindGameObjectWithTag
    /// returns the first match, and each GetComponent call expects that object to carry the
    /// component.
    /// </summary>
    private void Awake()
    {
        /// <summary>
        /// This finds the controllers for other scripts
        /// <summary>
        gc = GameObject.FindGameObjectWithTag("Controllers").GetComponent<GameController>();
        dc = GameObject.FindGameObjectWithTag("Controllers").GetComponent<DominoController>();
        bc = GameObject.FindGameObjectWithTag("Controllers").GetComponent<BoneyardController>();

        // The images are added from none to six so that the list index equals the pip count.
        // topNumber and bottomNumber are used directly as indexes, so they must stay within 0 to
        // 6.
        topNumbers.Add(topNone);
        topNumbers.Add(topOne);
        topNumbers.Add(topTwo);
        topNumbers.Add(topThree);
        topNumbers.Add(topFour);
        topNumbers.Add(topFive);
        topNumbers.Add(topSix);

        bottomNumbers.Add(bottomNone);
        bottomNumbers.Add(bottomOne);
        bottomNumbers.Add(bottomTwo);
        bottomNumbers.Add(bottomThree);
        bottomNumbers.Add(bottomFour);
        bottomNumbers.Add(bottomFive);
        bottomNumbers.Add(bottomSix);

        // The order here follows the connector objects declared above. Nothing in this script
        // indexes spaces by position; ShowPossibleNumbers only loops over it.
        spaces.Add(topTop);
        spaces.Add(topLeft);
        spaces.Add(topRight);
        spaces.Add(bottomBottom);
        spaces.Add(bottomLeft);
        spaces.Add(bottomRight);
        spaces.Add(topSpinner);
        spaces.Add(bottomSpinner);
        spaces.Add(spinnerLeft);
        spaces.Add(spinnerRight);
        spaces.Add(topLeftSpinner);
        spaces.Add(bottomLeftSpinner);
        spaces.Add(topRightSpinner);
        spaces.Add(bottomRightSpinner);

        // A bool is a value type, so this list holds copies of the four flags as they are at
        // Awake. Later changes to topConnected and the other flags do not appear here.
        connectors.Add(topConnected);
        connectors.Add(bottomConnected);
        connectors.Add(leftSpinnerConnected);
        connectors.Add(rightSpinnerConnected);
    }

    public void ClickedOn() //This happens when the domino is tapped on
    {
        if (gc.gd.vibrationsOn) //If the vibrations are turned on then it will vibrate the phone for 80 milliseconds
        {
            Vibration.Vibrate(80);
        }

        // The outline marks a tile the player may act on right now: a hand tile with a legal move,
        // or the first tile before anything is on the table.
        if (outline.activeSelf) //If the outline is enabled and etherr the hands are teh ends are highlighted for possible moves
        {
            gc.youPass = false; //You have a move so you dont pass

            if (!chosenDomino) //If the domino has not been chosen to play
            {
                // Only one hand tile may be raised at a time. Any tile already chosen is lowered
                // by the same 20 units it was raised, so its resting height stays the same.
                foreach (var d in gc.yourDominoDPS) //This is for all the dominoes that have been chosen to be played. e.g if you chose one and then chose another it will remove your selection of the originsl one
                {
                    if (d.chosenDomino) //if this domino was already chosen
                    {
                        dc.TurnOffAvailableSpaces(); //move it back down (deselect the outline)
                        d.transform.DOMove(new Vector3(d.transform.position.x, d.transform.position.y - 20, d.transform.position.z), 0.1f);
                        d.chosenDomino = false;
                    }
                }
                transform.DOMove(new Vector3(transform.position.x, transform.position.y + 20, transform.position.z), 0.1f); //Move the domino up slightly
                chosenDomino = true;

                dc.ShowAvailableSpaces();       //If this domino is picked to play then it shows possible places it can play on the table 

                if (gc.gd.gameType == 2)
                {
                    ShowPossibleNumbers(); // If its the fives game type then it will find all the end dominoes that can be played on and add up a score for each
                }

                return;
            }
            else if (chosenDomino)
            {
                // Once the first tile is down, a second tap on a raised tile only cancels the
                // selection. The tile is actually placed through PlaceDominoOnTable.
                if (gc.firstDominoPlayed) //If its just a normal domino not the first domino being played then move the domino back down and turn off the highlighted spaces where it can be played
                {
                    transform.DOMove(new Vector3(transform.position.x, transform.position.y -20, transform.position.z), 0.1f);
                    chosenDomino = false;
                    dc.TurnOffAvailableSpaces();
                }
                // On the very first play there is no end to attach to, so the tile goes straight
                // to the starting position with no target space.
                if (!gc.firstDominoPlayed) //if its the first domino being played
                {
                    dc.TurnOffOutlines();
                    transform.DOMove(dc.startingPos.position, 0.5f); //Move it up to the middle of the table 
                    if (!doubleDotsBool)
                    {
                        // A non-double is turned a quarter turn to lie across the table; a double
                        // keeps its rotation.
                        transform.DORotate(new Vector3(0, 0, 90), 0.5f); //Rotate it if its not the doubles version of the dominoe because this will lay flat already 
                    }
                    gc.yourDominoDPS.Remove(this); //Remove this domino from your hand scripts
                    
                    gc.playedDPS.Add(this);
                    chosenDomino = false;
                    transform.SetParent(dc.playedDominoParent.transform); //Make it a child of the played domino parent gameobject for all the dominoes that get placed on the table
                    // The orientation is read one second later by SetDominoOrientation, after the
                    // 0.5 second move and rotate tweens have finished.
                    SetDominoOrientation(); //The domino now has no other dominoes that it has connectors with so this works out exctly how the domino is placed on the table (up,down,left,right) This is used to figure out its position on the table relative to other dominoes
                    gc.endDominoes.Add(this); //Adds this domino to a list of ends that are present on the table which are the ones that can be played on
                    // An opening double is the spinner, as when the opponent opens.
                    if (doubleDotsBool && gc.spinnerPlayed == false)
                    {
                        gc.spinnerPlayed = true;
                        spinner = true;
                    }
                    gc.firstDominoPlayed = true; //Update which state the game is in. If its the first domino moved nad layed or not.
                    dc.TurnOffAvailableSpaces(); //Turn off all the highlighting of other empty spaces

                    if (gc.gd.gameType == 2) 
                    {
                        // For example, a 5-5 opening scores 10 and a 4-1 opening scores 5. A 0-0
                        // sums to 0, which is a multiple of 5, but it is excluded so a blank
                        // double scores nothing.
                        int fiveCheck = topNumber + bottomNumber; //Works out the score of the first domino if the sum is a multiple of 5 then it will update the score and show indicator
                        if (fiveCheck % 5 == 0 && fiveCheck != 0)
                        {
                            gc.sc.fivesScoreNo = fiveCheck;
                            gc.sc.FivesScore(fiveCheck, true);
                        }
                    }
                    gc.NewTurn(false); //Start the new turn which is the opponent's
                    return;
                }
            }
        }

        // Boneyard tiles sit under a parent tagged "Placeholder", with their numbers hidden until
        // drawn. Tiles in a hand or on the table skip this branch.
        if (transform.parent.tag == "Placeholder") //If the dominoe is a blank model of itself on an empty boneyard slot it will set the numbers visible and move it to the player hand and now it is usable
        {
            bar.SetActive(true);
            topNumbers[topNumber].SetActive(true);
            bottomNumbers[bottomNumber].SetActive(true);

            // The first tween scales up by 0.1; the second, delayed 0.5 seconds, returns to the
            // scale read here before any tween runs, so the tile ends where it started.
            transform.DOScale(new Vector3(transform.localScale.x + 0.1f, transform.localScale.y + 0.1f, transform.localScale.z + 0.1f), 0.5f); //Make the domino momentarily bigger before setting it back down for a scale effect 
            transform.DOScale(transform.localScale, 0.5f).SetDelay(0.5f);

            Vector3 endPoint = Vector3.zero;
            // Each drawn tile goes 30 units to the right of the last child of the hand, so hand
            // tiles are laid out in the order they were drawn.
            if (dc.yourHandParent.transform.childCount > 0) //If there is already dominoes within your hand the position it will go is next to the last domino in your hand (x axis + 30)
            {
                endPoint = new Vector3(dc.yourHandParent.transform.GetChild(dc.yourHandParent.transform.childCount - 1).position.x + 30, dc.yourHandParent.transform.GetChild(dc.yourHandParent.transform.childCount - 1).position.y, dc.yourHandParent.transform.GetChild(dc.yourHandParent.transform.childCount - 1).position.z); 
            }
            if (dc.yourHandParent.transform.childCount == 0)//If its the first domino being moved to your hand it will be placed at the start of your hand (middle of the table slightly to the left)
            {
                endPoint = dc.yourHandParent.transform.position;
            }
            transform.DOMove(endPoint, 0.5f).SetDelay(0.5f).SetEase(Ease.OutBack, 0.5f); //Move the domino to position with ease out back and overshoot
            
            // The parent changes only after the 0.5 second delay plus the 0.5 second move.
            // Re-parenting during the tween would change the world position and scale the tween is
            // driving.
            StartCoroutine("WaitAndSetParent"); //Set the domino's parent to be your hand only after a second so that there is not weird moving and changing of size before hand

            /// <summary>
            /// These are checkers with the game controller to figure out what type of game it is and what to do if the player doesnt have a viable domino to play or solitaire is happening where the other hand is also empty if you play again
            /// <summary>
            gc.yourDominoDPS.Add(this);
            

            bc.boneyardDPS.Remove(this);

            // Seven tiles drawn before any tile has been played means the opening deal is
            // complete. The blocking panel stops further taps while the opponent's seven are
            // dealt.
            if (!gc.firstDominoPlayed && gc.yourDominoDPS.Count >= 7)
            {
                /// <summary>
                /// This is for when the game is the first domino of the game and you have taken 7 dominoes which means that the game will be solitaire which means that theres a few things it needs to do such as make your opponent take 7 dominoes and add in the green ticks
                /// <summary>
                bc.blockingPanel.SetActive(true);
                StartCoroutine("SetUpOpponent");
            }

            // youPass is cleared as soon as any outlined tile is tapped, so this branch runs only
            // while the player is drawing because no move was available.
            if (gc.youPass) //If you dont have a domino that is viable to play
            {
                // An empty boneyard with still no playable tile ends the round. Otherwise the hand
                // is checked again, since the new tile may fit.
                if (bc.boneyardDPS.Count == 0)
                {
                    bc.MoveOffBoneyard(); //Shows that the domino is not realy in the boneyard because there are no more dominoes to play
                    gc.RoundIsOver(); //Make it so that the player cannot play any cards anymore and go to the next round
                }
                else
                {
                    dc.ShowPlayableDominoes(); //Show to the player that the domino that you just moved is playable on the table
                }
            }
        }
    }

    /// <summary>
    /// This shows the fives score each open space would produce and stores it on the space's
    /// AvailableSpaceScript. The text objects are tracked in dc.numbers so they can be removed
    /// later.
    /// </summary>
    public void ShowPossibleNumbers()
    {
        foreach (var ed in gc.endDominoes) //Goes through all the ends and works out the score that the play is going to have by adding up the top and bottom numbers and displays it on screen until its moved off
        {
            foreach (var sp in ed.spaces)
            {
                if (sp.activeSelf)
                {
                    int spinnerValue = 0;
                    GameObject number = Instantiate(possibleNumberPrefab, sp.transform.position, Quaternion.identity, sp.transform);
                    dc.numbers.Add(number);
                    // The end being played on is left out when other ends exist, because its open
                    // number is covered by the new tile and the new tile's far number is added
                    // instead. When it is the only end it stays in the list, and the cases below
                    // subtract the covered number.
                    ends = new List<DominoPrefabScript>(gc.endDominoes);
                    if (ends.Count > 1)
                    {
                        ends.Remove(ed);
                    }
                    int value = 0;
                    foreach (var e in ends)
                    {
                        // A non-double counts only its unjoined halves. A double counts both
                        // halves until both its sides are joined (the spinner stays an end then
                        // for its top and bottom alone), and spinnerValue keeps the sum of the
                        // last double seen, for the subtraction further down.
                        if (!e.doubleDotsBool)
                        {
                            if (!e.topConnected)
                            {
                                value += e.topNumber;
                            }
                            if (!e.bottomConnected)
                            {
                                value += e.bottomNumber;
                            }
                        }
                        if (e.doubleDotsBool && !(e.leftSpinnerConnected && e.rightSpinnerConnected))
                        {
                            spinnerValue = (e.bottomNumber + e.topNumber);
                            value += (e.bottomNumber + e.topNumber);
                        }
                    }
                    // Both halves of a double are equal, so comparing with ed.topNumber alone is
                    // enough. Half of spinnerValue is taken back off once more than one tile has
                    // been played.
                    if (ed.doubleDotsBool)
                    {
                        if (dc.playedDominoes.Count > 1)
                        {
                            value -= (spinnerValue / 2);
                        }
                        if (topNumber == ed.topNumber)
                        {
                            value += bottomNumber;
                        }
                        if (bottomNumber == ed.topNumber)
                        {
                            value += topNumber;
                        }
                        
                    }
                    // Worked example: another end has its bottom 4 open, and ed is a 2-6. Playing
                    // a 2-5 matches ed.topNumber, so 5 is added, giving 4 + 5 = 9.
                    if (!ed.doubleDotsBool)
                    {
                        if (topNumber == ed.topNumber)
                        {
                            value += bottomNumber;
                        }
                        if (bottomNumber == ed.topNumber)
                        {
                            value += topNumber;
                        }
                        if (topNumber == ed.bottomNumber)
                        {
                            value += bottomNumber;
                        }
                        if (bottomNumber == ed.bottomNumber)
                        {
                            value += topNumber;
                        }
                    }
                    // With only the first tile down, both of its numbers were counted above, so the
                    // one the new tile covers comes off, whether it is laid in line or, as a
                    // double, across. For example, with a first tile of 3-2 and a 3-5 played on
                    // "Top Top", the value is 3 + 2 + 5 - 3 = 7.
                    if (gc.playedDPS.Count == 1)
                    {
                        switch (sp.tag)
                        {
                            case "Top Top":
                            case "Top Spinner":
                                value -= ed.topNumber;
                                break;
                            case "Bottom Bottom":
                            case "Bottom Spinner":
                                value -= ed.bottomNumber;
                                break;
                        }
                    }
                    number.GetComponent<Text>().text = value.ToString();
                    sp.GetComponent<AvailableSpaceScript>().fivesSpaceScore = value;

                }
            }

            

        }
    }

    public int AddEndNumbers(List<DominoPrefabScript> end)
    {
        int fivesNo = 0;
        foreach (var e in end)
        {
            if (!e.doubleDotsBool)
            {
                if (e.topConnected)
                {
                    fivesNo += e.bottomNumber;
                }
                if (e.bottomConnected)
                {
                    fivesNo += e.topNumber;
                }
            }
        }
        return fivesNo;
    }

    /// <summary>
    /// The one second pauses let each group of tween animations finish before the boneyard moves
    /// and the game starts.
    /// </summary>
    public IEnumerator SetUpOpponent()
    {
        yield return new WaitForSeconds(1f);
        for (int i = 0; i < 7; i++) //Move dominoes to opponent
        {
            bc.OpponentTakeFromBoneyard();
        }
        yield return new WaitForSeconds(1f);
        bc.MoveBoneyard(); //Move boneyard back
        yield return new WaitForSeconds(1f);
        gc.StartGame();
    }

    public IEnumerator WaitAndSetParent()
    {
        yield return new WaitForSeconds(1f);
        transform.SetParent(dc.yourHandParent.transform, true);
    }

    public void SetDominoOrientation()
    {
        // The delay of one second is longer than the 0.5 second move and rotate tweens, so top and
        // bottom are read at their final positions.
        Invoke("DetermineOrientation", 1f); //Delay the determining of the orientation which is how the domino is placed on the table attached to other dominoes so it knows what the number values are of other dominoes
    }

    /// <summary>
    /// The later checks win: a horizontal result overrides a vertical one. If top and bottom share
    /// a position on both axes, the flags and DominoOrientationNo keep their old values. The
    /// numbers are 0 for up, 1 for down, 2 for left and 3 for right.
    /// </summary>
    public void DetermineOrientation() //Determines the location of the top number of the dominoes which is how it compares this domino with other dominoes and the locations of them
    {
        if (top.position.y > bottom.position.y)
        {
            topIsUp = true;
            topIsDown = false;
            topIsLeft = false;
            topIsRight = false;
            DominoOrientationNo = 0;
        }
        if (top.position.y < bottom.position.y)
        {
            topIsUp = false;
            topIsDown = true;
            topIsLeft = false;
            topIsRight = false;
            DominoOrientationNo = 1;
        }
        if (top.position.x > bottom.position.x)
        {
            topIsUp = false;
            topIsDown = false;
            topIsLeft = false;
            topIsRight = true;
            DominoOrientationNo = 3;
        }
        if (top.position.x < bottom.position.x)
        {
            topIsUp = false;
            topIsDown = false;
            topIsLeft = true;
            topIsRight = false;
            DominoOrientationNo = 2;
        }
    }

    public void PlaceDominoOnTable()
    {
        dc.TurnOffOutlines(); //If an outline is on it will now turn off 
        
        // targetLocation is the highlighted space; its parent is the table tile being played on.
        // The orientation of that tile is refreshed now, because the spinner cases below read its
        // topIs flags.
        DominoPrefabScript script = dc.targetLocation.parent.GetComponent<DominoPrefabScript>(); //get the script of the domino it will now move onto. This works out what its connectors are
        script.DetermineOrientation();

        if (gc.opponentDominoDPS.Contains(this)) //If this is an opponent domino movimg onto the table
        {
            bar.SetActive(true); //Activate the numbers that were previously blank
            topNumbers[topNumber].SetActive(true);
            bottomNumbers[bottomNumber].SetActive(true);
        }

        // The space's tag says which side of the target tile is used. Each case marks the joined
        // half on both tiles, and endDominoes later depends on these flags.
        switch (dc.targetLocation.tag) //This will figure out what end the domino its being placed on is, and for both ends it works out what its connectors are so that its easier and consistent throughout all different directions the domino can be placed on the table
        {
            case "Top Top": //If the end is the top of the domino
                //First check is the orientations of both dominoes, which number is on what end and then from the ends it will find the ends that are sitting together and will set those connectors as filled/connected
                if (!doubleDotsBool)
                {
                    if (topNumber == script.topNumber)
                    {
                        script.topConnected = true;
                        topConnected = true;
                    }
                    if (bottomNumber == script.topNumber)
                    {
                        script.topConnected = true;
                        bottomConnected = true;
                    }
                }
                // A non-spinner double that already has one side joined gets the opposite side
                // marked as well, so once it takes a tile on one end both its side flags end up
                // set.
                if (script.doubleDotsBool)
                {
                    
                        if (!script.spinner)
                        {
                            if (script.rightSpinnerConnected)
                            {
                                script.topConnected = true;
                                script.leftSpinnerConnected = true;

                            }
                            if (script.leftSpinnerConnected)
                            {
                                script.topConnected = true;
                                script.rightSpinnerConnected = true;

                            }
                        }
                    
                }
                break;
            case "Top Left":
                if (script.topNumber == topNumber)
                {
                    script.topConnected = true;
                    topConnected = true;
                }
                if (script.topNumber == bottomNumber)
                {
                    script.topConnected = true;
                    bottomConnected = true;
                }
                break;
            case "Top Right":
                if (script.topNumber == topNumber)
                {
                    script.topConnected = true;
                    topConnected = true;
                }
                if (script.topNumber == bottomNumber)
                {
                    script.topConnected = true;
                    bottomConnected = true;
                }

                break;
            case "Top Spinner":
                if (script.topIsLeft)
                {
                    rightSpinnerConnected = true;
                }
                if (script.topIsRight)
                {
                    rightSpinnerConnected = true;
                }
                if (script.topIsUp)
                {
                    rightSpinnerConnected = true;
                }
                if (script.topIsDown)
                {
                    rightSpinnerConnected = true;
                }
                script.topConnected = true;
                break;
            case "Spinner Left":
                if (topNumber == script.topNumber)
                {
                    if (script.topIsLeft)
                    {
                        script.leftSpinnerConnected = true;
                    }
                    if (script.topIsRight)
                    {
                        script.leftSpinnerConnected = true;
                    }
                    if (script.topIsUp)
                    {
                        script.leftSpinnerConnected = true;
                    }
                    if (script.topIsDown)
                    {
                        script.leftSpinnerConnected = true;
                    }
                    topConnected = true;
                }
                if (script.topNumber == bottomNumber)
                {
                    if (script.topIsLeft)
                    {
                        script.leftSpinnerConnected = true;
                    }
                    if (script.topIsRight)
                    {
                        script.leftSpinnerConnected = true;
                    }
                    if (script.topIsUp)
                    {
                        script.leftSpinnerConnected = true;
                    }
                    if (script.topIsDown)
                    {
                        script.leftSpinnerConnected = true;
                    }
                    bottomConnected = true;
                }
                // A double that was placed sideways stops being an end once a tile is added on its
                // spinner side.
                if (script.sidewaysDouble)
                {
                    gc.endDominoes.Remove(script);
                }
                break;
            case "Spinner Right":
                if (script.topNumber == topNumber)
                {
                    if (script.topIsLeft)
                    {
                        script.rightSpinnerConnected = true;
                    }
                    if (script.topIsRight)
                    {
                        script.rightSpinnerConnected = true;
                    }
                    if (script.topIsUp)
                    {
                        script.rightSpinnerConnected = true;
                    }
                    if (script.topIsDown)
                    {
                        script.rightSpinnerConnected = true;
                    }
                    topConnected = true;
                }
                if (script.topNumber == bottomNumber)
                {
                    if (script.topIsLeft)
                    {
                        script.rightSpinnerConnected = true;
                    }
                    if (script.topIsRight)
                    {
                        script.rightSpinnerConnected = true;
                    }
                    if (script.topIsUp)
                    {
                        script.rightSpinnerConnected = true;
                    }
                    if (script.topIsDown)
                    {
                        script.rightSpinnerConnected = true;
                    }
                    bottomConnected = true;
                }
                if (script.sidewaysDouble)
                {
                    gc.endDominoes.Remove(script);
                }
                break;
            case "Bottom Bottom":
                if (script.bottomNumber == bottomNumber)
                {
                    bottomConnected = true;
                    script.bottomConnected = true;
                }
                if (script.bottomNumber == topNumber)
                {
                    script.bottomConnected = true;
                    topConnected = true;
                }
                if (script.doubleDotsBool)
                {
                    if (!script.spinner)
                    {
                        if (script.rightSpinnerConnected)
                        {
                            script.leftSpinnerConnected = true;

                        }
                        if (script.leftSpinnerConnected)
                        {
                            script.rightSpinnerConnected = true;

                        }
                    }
                }
                break;
            case "Bottom Left":
                if (script.bottomNumber == bottomNumber)
                {
                    script.bottomConnected = true;
                    bottomConnected = true;
                }
                if (script.bottomNumber == topNumber)
                {
                    script.bottomConnected = true;
                    topConnected = true;
                }
                break;
            case "Bottom Right":
                if (script.bottomNumber == bottomNumber)
                {
                    script.bottomConnected = true;
                    bottomConnected = true;
                }
                if (script.bottomNumber == topNumber)
                {
                    script.bottomConnected = true;
                    topConnected = true;
                }
                break;
            case "Bottom Spinner":
                if (script.topIsLeft)
                {
                    leftSpinnerConnected = true;
                }
                if (script.topIsRight)
                {
                    leftSpinnerConnected = true;
                }
                if (script.topIsUp)
                {
                    rightSpinnerConnected = true;
                }
                if (script.topIsDown)
                {
                    rightSpinnerConnected = true;
                }
                script.bottomConnected = true;
                break;
            case "Bottom Left Spinner":
                if (script.topIsLeft)
                {
                    script.leftSpinnerConnected = true;
                }
                if (script.topIsRight)
                {
                    script.rightSpinnerConnected = true;
                }
                if (script.topIsUp)
                {
                    script.rightSpinnerConnected = true;
                }
                if (script.topIsDown)
                {
                    script.leftSpinnerConnected = true;
                }
                // The diagonal spinner spaces lay this tile sideways against a double. Its
                // sideways flag and one side flag are set so that only the other side stays open.
                sidewaysDouble = true;
                script.bottomConnected = true;
                bottomConnected = true;
                rightSpinnerConnected = true;
                break;
            case "Bottom Right Spinner":
                if (script.topIsLeft)
                {
                    script.leftSpinnerConnected = true;
                }
                if (script.topIsRight)
                {
                    script.rightSpinnerConnected = true;
                }
                if (script.topIsUp)
                {
                    script.rightSpinnerConnected = true;
                }
                if (script.topIsDown)
                {
                    script.leftSpinnerConnected = true;
                }
                sidewaysDouble = true;
                script.bottomConnected = true;
                leftSpinnerConnected = true;
                bottomConnected = true;
                break;
            case "Top Left Spinner":
                if (script.topIsLeft)
                {
                    script.leftSpinnerConnected = true;
                }
                if (script.topIsRight)
                {
                    script.rightSpinnerConnected = true;
                }
                if (script.topIsUp)
                {
                    script.rightSpinnerConnected = true;
                }
                if (script.topIsDown)
                {
                    script.rightSpinnerConnected = true;
                }
                sidewaysDouble = true;
                script.topConnected = true;
                topConnected = true;
                rightSpinnerConnected = true;
                break;
            case "Top Right Spinner":
                if (script.topIsLeft)
                {
                    script.rightSpinnerConnected = true;
                }
                if (script.topIsRight)
                {
                    script.leftSpinnerConnected = true;
                }
                if (script.topIsUp)
                {
                    script.leftSpinnerConnected = true;
                }
                if (script.topIsDown)
                {
                    script.leftSpinnerConnected = true;
                }
                sidewaysDouble = true;
                script.topConnected = true;
                topConnected = true;
                leftSpinnerConnected = true;
                break;
        }

        transform.DOMove(dc.targetLocation.position, 0.5f); //Move the domino to the new position being the empty space with the desired outline

        int angle = 0;
        bool topMatched = false;
        // A match on the top number decides the rotation. The bottom rotation is used only when
        // the top does not match, and the angle stays at 0 if neither matches.
        // DominoOrientationNo, from 0 to 3, indexes the rotation tables.
        if (topNumber == script.topNumber || topNumber == script.bottomNumber)
        {
            angle = dc.targetLocation.GetComponent<AvailableSpaceScript>().thisSpaceScript.topRotations[script.DominoOrientationNo]; //This is to work out the rotation of the domino so to check what the orientation of this domino is relative the the other moe exactly and how its connected or where its position is relative to it
            topMatched = true;
        }
        if (bottomNumber == script.bottomNumber || bottomNumber == script.topNumber)
        {
            if (!topMatched)
            {
                angle = dc.targetLocation.GetComponent<AvailableSpaceScript>().thisSpaceScript.bottomRotations[script.DominoOrientationNo];
            }
            
        }
        transform.DORotate(new Vector3(0, 0, angle), 0.5f);


        gc.yourDominoDPS.Remove(this);
        gc.opponentDominoDPS.Remove(this);
        gc.playedDPS.Add(this);

        transform.SetParent(dc.playedDominoParent.transform);
        // This copies the scale of the first played tile. It relies on playedDPS holding at least
        // this tile, which the Add just above ensures.
        UpdateDominoScale();

        chosenDomino = false;

        endDomino = true;
        gc.endDominoes.Add(this);


        // A double stops being an end once both of its sides are joined. The spinner keeps its
        // flag and is added back below while its top or bottom is open.
        if (script.doubleDotsBool) //if its the first domino to be played so therefore a spinner in itself then there will be slightly different locations off ends because the spinner is the only one can have a domino played on all sides whereas double dots dominoes that are not the first one to be played cannot be played on all sides
        {
            bool allConnected = script.topConnected && script.bottomConnected && script.leftSpinnerConnected && script.rightSpinnerConnected;
            if (allConnected)
            {
                gc.endDominoes.Remove(script);
                script.endDomino = false;
            }
            if (!allConnected && script.leftSpinnerConnected && script.rightSpinnerConnected)
            {
                gc.endDominoes.Remove(script);
                script.endDomino = false;
            }
        }
        

        // A non-double stops being an end once both of its halves are joined.
        if (!script.doubleDotsBool && script.topConnected && script.bottomConnected)
        {
            gc.endDominoes.Remove(script);
            script.endDomino = false;
        }

        

        SetDominoOrientation();

        if (!gc.yourTurn && gc.gd.gameType == 2)
        {
            gc.sc.CheckOppScoresFives();
        }

        // A spinner with both sides joined is added back as an end until its top and bottom are
        // joined too, so it can still take tiles above and below.
        if (script.spinner && script.leftSpinnerConnected && script.rightSpinnerConnected)
        {
            if (!gc.endDominoes.Contains(script))
            {
                gc.endDominoes.Add(script);
            }
            if (script.topConnected && script.bottomConnected)
            {
                gc.endDominoes.Remove(script);
            }
        }

        // An empty hand on either side ends the round at once. Otherwise the next turn waits 0.6
        // seconds, just longer than the 0.5 second placement tweens.
        if (gc.yourDominoDPS.Count == 0 || gc.opponentDominoDPS.Count == 0)
        {
            gc.RoundIsOver();
        }
        else
        {
            StartCoroutine("WaitAndNewTurn");
        }
    }

    IEnumerator WaitAndNewTurn()
    {
        yield return new WaitForSeconds(0.6f);
        gc.NewTurn(false);
    }

    public void UpdateDominoScale()
    {
        transform.DOScale(gc.playedDPS[0].transform.localScale, 0.5f);
    }

    /// <summary>
    /// This only ever sets the out flags to true and never clears them. CheckOutOfBounds clears
    /// them first.
    /// </summary>
    public void CheckBoundary()
    {
        if (gc.playedDPS.Contains(this))
        {
            if (transform.position.x < gc.leftBoundary.transform.position.x) //Checks if the domino is ovcerlapping the boundary
            {
                outLeft = true;
            }
            if (transform.position.x > gc.rightBoundary.transform.position.x)
            {
                outRight = true;
            }
            if (transform.position.y > gc.topBoundary.transform.position.y)
            {
                outTop = true;
            }
            if (transform.position.y < gc.bottomBoundary.transform.position.y)
            {
                outBottom = true;
            }
        }
    }

    /// <summary>
    /// This tests a marker position instead of the tile's own position. All four flags are reset
    /// first, so each call reflects only the given marker. Tiles that have not been played keep all
    /// flags false.
    /// </summary>
    public void CheckOutOfBounds(Transform marker) //This was to check if the domino would be able to turn or not because if it was doing a double dot rotation thing, so basic logic to check if it would be viable
    {
        outLeft = false;
        outRight = false;
        outTop = false;
        outBottom = false;
        if (gc.playedDPS.Contains(this))
        {
            if (marker.position.x < gc.leftBoundary.transform.position.x)
            {
                outLeft = true;
            }
            if (marker.position.x > gc.rightBoundary.transform.position.x)
            {
                outRight = true;
            }
            if (marker.position.y > gc.topBoundary.transform.position.y)
            {
                outTop = true;
            }
            if (marker.position.y < gc.bottomBoundary.transform.position.y)
            {
                outBottom = true;
            }
        }
    }
}
