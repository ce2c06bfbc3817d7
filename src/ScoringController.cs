/*
 * Tracks and shows the scores of a domino game between you and an opponent in three variants,
 * chosen by gd.gameType. Running totals are kept in PlayerPrefs under one pair of keys per
 * variant. At the end of a round, GameOver sums each hand's pips with CalculateWinner, then
 * UpdateAndStoreScores adds the winner's gain to the stored total and opens the final panel once a
 * total reaches its target; AnimateNumbers counts the on-screen total up afterwards. In the fives
 * variant, CheckOppScoresFives scores the opponent's plays during the round through FivesScore,
 * which writes the total at once and animates a popup and the top-menu number.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScoringController : MonoBehaviour
{
    public GameController gc;

    public DominoController dc;

    public BoneyardController bc;

    public GameData gd;

    public GameObject gameOverPanel;

    public Text gameTypeText;

    public Text winText;

    public Text yourScoreThisRoundNumber;
    public Text opponentScoreThisRoundNumber;

    /// <summary>
    /// Pip total of your own hand at round end. It is what the opponent gains if you lose, so a
    /// lower value is better for you.
    /// </summary>
    public int yourScoreThisRound;
    public int opponentScoreThisRound;

    public Text yourScoreTotal;

    public Text opponentScoreTotal;

    /// <summary>
    /// Stored total that UpdateAndStoreScores reads before this round's gain is added;
    /// AnimateNumbers counts up from it.
    /// </summary>
    public int yourTotalScore;

    public int opponentTotalScore;

    public int yourCount = 0;

    public int opponentCount = 0;

    /// <summary>
    /// Set by CalculateWinner and read by UpdateAndStoreScores. It is false both on a loss and on a
    /// tie.
    /// </summary>
    public bool youWin = false;

    public bool draw = false;

    public GameObject yourScorePopup;

    public Text yourPopupNo;

    public GameObject opponentScorePopup;

    public Text opponentPopupNo;

    public GameObject youWinPanel;

    public Text victoryMessage;

    public Text ywpYourScore;

    public Text ywpOpponentScore;

    public Image fadePanel;

    public Text yourScoreTopMenu;

    /// <summary>
    /// Value last shown in the top menu. AnimateFivesNumbers counts on from here and updates it as
    /// it goes, so it follows the display rather than PlayerPrefs.
    /// </summary>
    public int yourScoreTopMenuInt;

    public Text opponentScoreTopMenu;

    public int opponentScoreTopMenuInt;

    /// <summary>
    /// FivesScore rebinds this to the You or Opp panel, so ReturnFivesScorePopup resets whichever
    /// panel was used last.
    /// </summary>
    public GameObject fivesScorePanel;

    public Text fivesScorePanelText;

    public Transform fivesScorePanelStartPos;

    public GameObject fivesScorePanelYou;

    public GameObject fivesScorePanelOpp;

    public Text fivesScorePanelYouText;

    public Text fivesScorePanelOppText;

    /// <summary>
    /// Points that AnimateFivesNumbers counts up by. It must be set before FivesScore's count
    /// begins.
    /// </summary>
    public int fivesScoreNo;

    public void Awake()
    {
        gd = GameObject.FindGameObjectWithTag("Game Data").GetComponent<GameData>();
        yourScorePopup.SetActive(false);
        opponentScorePopup.SetActive(false);

        yourScoreTopMenu.text = "0";
        opponentScoreTopMenu.text = "0";

        // PlayerPrefs.GetInt gives 0 for a missing key, so a first game shows 0 here. Type 0 is
        // block, 1 is draw and 2 is all fives, matching the titles set in UpdateAndStoreScores;
        // any other value leaves both numbers at the "0" set above.
        switch (gd.gameType)
        {
            case (0):
                yourScoreTopMenuInt = PlayerPrefs.GetInt("yourBlockScore");
                yourScoreTopMenu.text = yourScoreTopMenuInt.ToString();
                opponentScoreTopMenuInt = PlayerPrefs.GetInt("opponentBlockScore");
                opponentScoreTopMenu.text = opponentScoreTopMenuInt.ToString();
                break;
            case (1):
                yourScoreTopMenuInt = PlayerPrefs.GetInt("yourDrawScore");
                yourScoreTopMenu.text = yourScoreTopMenuInt.ToString();
                opponentScoreTopMenuInt = PlayerPrefs.GetInt("opponentDrawScore");
                opponentScoreTopMenu.text = opponentScoreTopMenuInt.ToString();
                break;
            case (2):
                yourScoreTopMenuInt = PlayerPrefs.GetInt("yourFivesScore");
                yourScoreTopMenu.text = yourScoreTopMenuInt.ToString();
                opponentScoreTopMenuInt = PlayerPrefs.GetInt("opponentFivesScore");
                opponentScoreTopMenu.text = opponentScoreTopMenuInt.ToString();
                break;
        }
    }

    public void CalculateWinner()
    {
        // Resetting first keeps a second call from adding onto the sums of the first.
        yourCount = 0;
        opponentCount = 0;

        yourScoreThisRound = 0;
        opponentScoreThisRound = 0;

        // Each tile adds both halves: a hand of 6|4 and 2|1 gives 13.
        foreach (DominoPrefabScript dps in gc.yourDominoDPS)
        {
            yourCount += dps.topNumber;
            yourCount += dps.bottomNumber;
        }

        foreach (DominoPrefabScript dps in gc.opponentDominoDPS)
        {
            opponentCount += dps.topNumber;
            opponentCount += dps.bottomNumber;
        }

        yourScoreThisRound = yourCount;

        // Each side's label shows the other hand's pip count, which is what that side gains if it
        // wins.
        opponentScoreThisRoundNumber.text = yourScoreThisRound.ToString();
        opponentScoreThisRound = opponentCount;
        yourScoreThisRoundNumber.text = opponentScoreThisRound.ToString();

        // The lower pip count wins, and the winner gains the loser's count.
        if (yourCount < opponentCount)
        {
            winText.text = "you win!";
            youWin = true;

            if (gd.gameType == 0 || gd.gameType == 1)
            {
                yourPopupNo.text = "+ " + opponentScoreThisRound.ToString();

                yourScorePopup.SetActive(true);
                // The popup scales to 1.1 over 0.25 s after a 1.5 s delay, then back to 1 over 0.2
                // s from 1.75 s, so the second tween begins as the first ends.
                yourScorePopup.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.25f).SetDelay(1.5f);
                yourScorePopup.transform.DOScale(Vector3.one, 0.2f).SetDelay(1.75f);
                // AnimateNumbers reaches its 2 s wait at once. The totals it reads are therefore
                // the ones UpdateAndStoreScores sets right after this method returns in GameOver.
                StartCoroutine(AnimateNumbers());
            }

            if (gd.gameType == 2)
            {
                // Integer division floors before RoundToInt, so the gain is rounded down to a
                // multiple of 5: 23 gives 4, then 20.
                yourPopupNo.text = "+ " + (Mathf.RoundToInt(opponentScoreThisRound / 5) * 5).ToString();

                yourScorePopup.SetActive(true);
                yourScorePopup.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.25f).SetDelay(1.5f);
                yourScorePopup.transform.DOScale(Vector3.one, 0.2f).SetDelay(1.75f);
                StartCoroutine(AnimateNumbers());
            }
        }

        if (yourCount > opponentCount)
        {
            winText.text = "you lose!";
            youWin = false;

            if (gd.gameType == 0 || gd.gameType == 1)
            {
                opponentPopupNo.text = "+ " + yourScoreThisRound.ToString();

                opponentScorePopup.SetActive(true);
                opponentScorePopup.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.25f).SetDelay(1.5f);
                opponentScorePopup.transform.DOScale(Vector3.one, 0.2f).SetDelay(1.75f);
                StartCoroutine(AnimateNumbers());
            }

            if (gd.gameType == 2)
            {
                opponentPopupNo.text = "+ " + (Mathf.RoundToInt(yourScoreThisRound / 5) * 5).ToString();

                opponentScorePopup.SetActive(true);
                opponentScorePopup.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.25f).SetDelay(1.5f);
                opponentScorePopup.transform.DOScale(Vector3.one, 0.2f).SetDelay(1.75f);
                StartCoroutine(AnimateNumbers());
            }
        }

        // A tie shows both popups without animation and starts no count-up. youWin stays false, so
        // UpdateAndStoreScores adds your count to the opponent's total.
        if (yourCount == opponentCount)
        {
            winText.text = "draw";
            draw = true;
            youWin = false;

            yourPopupNo.text = "+ " + opponentScoreThisRound.ToString();

            yourScorePopup.SetActive(true);

            opponentPopupNo.text = "+ " + yourScoreThisRound.ToString();

            opponentScorePopup.SetActive(true);
        }
    }

    public void GameOver()
    {
        // CalculateWinner must run before UpdateAndStoreScores, which reads youWin and both round
        // scores that it sets.
        dc.TurnOffOutlines();
        CalculateWinner();
        UpdateAndStoreScores();

        gameOverPanel.transform.DOMove(bc.onScreenPosition.transform.position, 1.5f, false).SetEase(Ease.InOutExpo);
    }

    public void UpdateAndStoreScores()
    {
        yourTotalScore = 0;
        opponentTotalScore = 0;

        switch (gd.gameType)
        {
            case (0):
                gameTypeText.text = "block dominoes";

                // The stored total is shown unchanged here. The round gain is written only to
                // PlayerPrefs, and AnimateNumbers later counts the display up to it.
                if (PlayerPrefs.HasKey("yourBlockScore"))
                {
                    yourTotalScore = PlayerPrefs.GetInt("yourBlockScore");
                    yourScoreTotal.text = yourTotalScore.ToString();
                }

                if (!PlayerPrefs.HasKey("yourBlockScore"))
                {
                    yourScoreTotal.text = "0";
                    yourTotalScore = 0;
                }

                if (PlayerPrefs.HasKey("opponentBlockScore"))
                {
                    opponentTotalScore = PlayerPrefs.GetInt("opponentBlockScore");
                    opponentScoreTotal.text = opponentTotalScore.ToString();
                }

                if (!PlayerPrefs.HasKey("opponentBlockScore"))
                {
                    opponentScoreTotal.text = "0";
                    opponentTotalScore = 0;
                }

                // The target test reads back the value just written: with 92 stored and a gain of
                // 11, 103 is saved and the final panel opens.
                if (youWin)
                {
                    PlayerPrefs.SetInt("yourBlockScore", yourTotalScore + opponentScoreThisRound);

                    if (PlayerPrefs.GetInt("yourBlockScore") >= 100)        //you win
                    {
                        YouWinLosePanel(true);
                    }
                }

                if (!youWin)
                {
                    PlayerPrefs.SetInt("opponentBlockScore", opponentTotalScore + yourScoreThisRound);

                    if (PlayerPrefs.GetInt("opponentBlockScore") >= 100)      //you lose
                    {
                        YouWinLosePanel(false);
                    }
                }
                break;
            case (1):
                gameTypeText.text = "draw dominoes";

                if (PlayerPrefs.HasKey("yourDrawScore"))
                {
                    yourTotalScore = PlayerPrefs.GetInt("yourDrawScore");
                    yourScoreTotal.text = yourTotalScore.ToString();
                }

                if (!PlayerPrefs.HasKey("yourDrawScore"))
                {
                    yourScoreTotal.text = "0";
                    yourTotalScore = 0;
                }

                if (PlayerPrefs.HasKey("opponentDrawScore"))
                {
                    opponentTotalScore = PlayerPrefs.GetInt("opponentDrawScore");
                    opponentScoreTotal.text = opponentTotalScore.ToString();
                }

                if (!PlayerPrefs.HasKey("opponentDrawScore"))
                {
                    opponentScoreTotal.text = "0";
                    opponentTotalScore = 0;
                }

                if (youWin)
                {
                    PlayerPrefs.SetInt("yourDrawScore", yourTotalScore + opponentScoreThisRound);

                    if (PlayerPrefs.GetInt("yourDrawScore") >= 100)        //you win
                    {
                        YouWinLosePanel(true);
                    }
                }

                if (!youWin)
                {
                    PlayerPrefs.SetInt("opponentDrawScore", opponentTotalScore + yourScoreThisRound);

                    if (PlayerPrefs.GetInt("opponentDrawScore") >= 100)      //you lose
                    {
                        YouWinLosePanel(false);
                    }
                }
                break;
            case (2):
                gameTypeText.text = "all fives dominoes";

                if (PlayerPrefs.HasKey("yourFivesScore"))
                {
                    yourTotalScore = PlayerPrefs.GetInt("yourFivesScore");
                    yourScoreTotal.text = yourTotalScore.ToString();
                }

                if (!PlayerPrefs.HasKey("yourFivesScore"))
                {
                    yourScoreTotal.text = "0";
                    yourTotalScore = 0;
                }

                if (PlayerPrefs.HasKey("opponentFivesScore"))
                {
                    opponentTotalScore = PlayerPrefs.GetInt("opponentFivesScore");
                    opponentScoreTotal.text = opponentTotalScore.ToString();
                }

                if (!PlayerPrefs.HasKey("opponentFivesScore"))
                {
                    opponentScoreTotal.text = "0";
                    opponentTotalScore = 0;
                }

                if (youWin)
                {
                    // Fives adds the loser's count rounded down to 5 on top of any points
                    // FivesScore already stored during the round. The target here is 250, against
                    // 100 for the other two variants.
                    PlayerPrefs.SetInt("yourFivesScore", yourTotalScore + (Mathf.RoundToInt(opponentScoreThisRound / 5) * 5));

                    if (PlayerPrefs.GetInt("yourFivesScore") >= 250)        //you win
                    {
                        YouWinLosePanel(true);
                    }
                }

                if (!youWin)
                {
                    PlayerPrefs.SetInt("opponentFivesScore", opponentTotalScore + (Mathf.RoundToInt(yourScoreThisRound / 5) * 5));

                    if (PlayerPrefs.GetInt("opponentFivesScore") >= 250)      //you lose
                    {
                        YouWinLosePanel(false);
                    }
                }
                break;
        }
    }

    public IEnumerator AnimateNumbers()
    {
        // The wait lets the popup tweens started in CalculateWinner finish first.
        yield return new WaitForSeconds(2.0f);

        int yourStart = yourTotalScore;
        int oppscore = 0;
        int yourscore = 0;

        switch (gd.gameType)
        {
            case (0):
                yourscore = yourScoreThisRound;
                oppscore = opponentScoreThisRound;
                break;
            case (1):
                yourscore = yourScoreThisRound;
                oppscore = opponentScoreThisRound;
                break;
            case (2):
                yourscore = (Mathf.RoundToInt(yourScoreThisRound / 5) * 5);
                oppscore = (Mathf.RoundToInt(opponentScoreThisRound / 5) * 5);
                break;
        }

        // The bound adds 1 so the last number shown equals start plus gain. With 40 stored and 12
        // gained it shows 40 through 52, yielding between steps.
        if (youWin)
        {
            for (int i = yourStart; i < yourStart + oppscore + 1; i++)
            {
                yourScoreTotal.text = i.ToString();
                yield return new WaitForSeconds(0.001f);
            }
        }

        int oppStart = opponentTotalScore;
        // On a tie this condition also holds, but CalculateWinner starts no coroutine then.
        if (!youWin)
        {
            for (int i = oppStart; i < oppStart + yourscore + 1; i++)
            {
                opponentScoreTotal.text = i.ToString();
                yield return new WaitForSeconds(0.001f);
            }
        }
    }

    public void MainMenuButton()
    {
        // Unlike GameOverBackToMenuButton, this leaves the stored totals as they are, so the match
        // carries on when play resumes.
        gameOverPanel.transform.DOMove(bc.offScreenPosition.transform.position, 1.5f, false).SetEase(Ease.InOutExpo);
        StartCoroutine(LoadMainMenuWithDelay());
    }

    public void PlayAgainButton()
    {
        // Reloading the scene starts the next round, and Awake then shows the totals already
        // stored.
        gameOverPanel.transform.DOMove(bc.offScreenPosition.transform.position, 1.5f, false).SetEase(Ease.InOutExpo);
        StartCoroutine(LoadThisSceneWithDelay());
    }

    /// <summary>
    /// The youWin parameter hides the field of the same name. The scores shown are the stored ones,
    /// which already include this round's gain.
    /// </summary>
    public void YouWinLosePanel(bool youWin)
    {
        switch (gd.gameType)
        {
            case (0):
                ywpYourScore.text = PlayerPrefs.GetInt("yourBlockScore").ToString();
                ywpOpponentScore.text = PlayerPrefs.GetInt("opponentBlockScore").ToString();
                break;
            case (1):
                ywpYourScore.text = PlayerPrefs.GetInt("yourDrawScore").ToString();
                ywpOpponentScore.text = PlayerPrefs.GetInt("opponentDrawScore").ToString();
                break;
            case (2):
                ywpYourScore.text = PlayerPrefs.GetInt("yourFivesScore").ToString();
                ywpOpponentScore.text = PlayerPrefs.GetInt("opponentFivesScore").ToString();
                break;
        }

        youWinPanel.transform.DOMove(bc.onScreenPosition.transform.position, 1.5f, false).SetEase(Ease.InOutExpo);

        if (youWin == true)
        {
            victoryMessage.text = "victory is yours!\ncongratualtions!";
        }

        if (youWin == false)
        {
            victoryMessage.text = "you were vanquished!\nyou'll get them next time...";
        }
    }

    public void StartNewGameButton()
    {
        // Only the current variant's pair of totals is zeroed, then the scene reloads at once
        // without the fade.
        switch (gd.gameType)
        {
            case (0):
                PlayerPrefs.SetInt("yourBlockScore", 0);
                PlayerPrefs.SetInt("opponentBlockScore", 0);
                break;
            case (1):
                PlayerPrefs.SetInt("yourDrawScore", 0);
                PlayerPrefs.SetInt("opponentDrawScore", 0);
                break;
            case (2):
                PlayerPrefs.SetInt("yourFivesScore", 0);
                PlayerPrefs.SetInt("opponentFivesScore", 0);
                break;
        }

        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void GameOverBackToMenuButton()
    {
        switch (gd.gameType)
        {
            case (0):
                PlayerPrefs.SetInt("yourBlockScore", 0);
                PlayerPrefs.SetInt("opponentBlockScore", 0);
                break;
            case (1):
                PlayerPrefs.SetInt("yourDrawScore", 0);
                PlayerPrefs.SetInt("opponentDrawScore", 0);
                break;
            case (2):
                PlayerPrefs.SetInt("yourFivesScore", 0);
                PlayerPrefs.SetInt("opponentFivesScore", 0);
                break;
        }

        // Same reset as StartNewGameButton, but the exit goes through the fade.
        StartCoroutine(LoadMainMenuWithDelay());
    }

    public IEnumerator LoadMainMenuWithDelay()
    {
        // The fade and the wait both take 1.5 s, so the panel is fully opaque when the new scene
        // loads.
        fadePanel.DOFade(1, 1.5f);
        yield return new WaitForSeconds(1.5f);
        SceneManager.LoadScene("Main menu");
    }

    public IEnumerator LoadThisSceneWithDelay()
    {
        fadePanel.DOFade(1, 1.5f);
        yield return new WaitForSeconds(1.5f);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void FadeIn()
    {
        // Alpha is forced to 1 first so the fade always starts from a covered screen.
        fadePanel.color = new Color(fadePanel.color.r, fadePanel.color.g, fadePanel.color.b, 1);
        fadePanel.DOFade(0, 2);
    }

    /// <summary>
    /// Stores the scoring side's new fives total at once, so that a round ending straight after
    /// the play adds its points to it; then shows a "+ score" panel that flies to that side's top
    /// menu number and fades out, and counts that number up.
    /// </summary>
    public void FivesScore(int score, bool you)
    {
        Vector3 topMenuPosition = new Vector3();

        if (you)
        {
            topMenuPosition = yourScoreTopMenu.transform.position;
            // Writing PlayerPrefs now means UpdateAndStoreScores reads a total that already
            // includes these points.
            PlayerPrefs.SetInt("yourFivesScore", PlayerPrefs.GetInt("yourFivesScore") + score);
            fivesScorePanel = fivesScorePanelYou;
            fivesScorePanelText = fivesScorePanelYouText;
        }
        if (!you)
        {
            topMenuPosition = opponentScoreTopMenu.transform.position;
            PlayerPrefs.SetInt("opponentFivesScore", PlayerPrefs.GetInt("opponentFivesScore") + score);
            fivesScorePanel = fivesScorePanelOpp;
            fivesScorePanelText = fivesScorePanelOppText;
        }

        fivesScorePanelText.text = "+ " + score.ToString();

        fivesScorePanel.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.5f).SetEase(Ease.InOutExpo);
        fivesScorePanel.transform.DOScale(Vector3.one, 0.2f).SetDelay(0.25f).SetEase(Ease.InOutExpo);
        fivesScorePanel.transform.DOMove(topMenuPosition, 2f).SetEase(Ease.InOutExpo);

        // Panel and text fade out from 1 s to 2.5 s. ReturnFivesScorePopup at 3 s restores their
        // alpha, shrinks the panel to zero scale and puts it back at its start, so the next call
        // grows it from nothing.
        fivesScorePanel.GetComponent<Image>().DOFade(0, 1.5f).SetDelay(1f);
        fivesScorePanelText.DOFade(0, 1.5f).SetDelay(1f);

        // The count uses the fivesScoreNo field, not the score argument.
        StartCoroutine(AnimateFivesNumbers(you));

        StartCoroutine(ReturnFivesScorePopup(3.0f));
    }

    public IEnumerator ReturnFivesScorePopup(float delay)
    {
        yield return new WaitForSeconds(delay);

        // This uses the shared panel fields as they stand when the wait ends, not as they were at
        // the call.
        Image im = fivesScorePanel.GetComponent<Image>();
        im.color = new Color(im.color.r, im.color.g, im.color.b, 1);

        fivesScorePanelText.color = new Color(fivesScorePanelText.color.r, fivesScorePanelText.color.g, fivesScorePanelText.color.b, 1);

        fivesScorePanel.transform.localScale = Vector3.zero;
        fivesScorePanel.transform.position = fivesScorePanelStartPos.position;
    }

    public IEnumerator AnimateFivesNumbers(bool you)
    {
        yield return new WaitForSeconds(1.5f);

        // Counts from the last displayed value to that value plus fivesScoreNo, inclusive. With 15
        // shown and fivesScoreNo 10 it shows 15 through 25 and leaves yourScoreTopMenuInt at 25.
        int yourStart = yourScoreTopMenuInt;
        int i;
        if (you)
        {
            for (i = yourStart; i < yourStart + fivesScoreNo + 1; i++)
            {
                yourScoreTopMenu.text = i.ToString();
                yield return new WaitForSeconds(0.001f);

                // Stored after each step so that a later count starts where this one stopped.
                yourScoreTopMenuInt = i;
            }
        }

        int oppStart = opponentScoreTopMenuInt;
        if (!you)
        {
            for (i = oppStart; i < oppStart + fivesScoreNo + 1; i++)
            {
                opponentScoreTopMenu.text = i.ToString();
                yield return new WaitForSeconds(0.001f);

                opponentScoreTopMenuInt = i;
            }
        }
    }

    public void CheckOppScoresFives()
    {
        int score = 0;
        int spinnerValue = 0;

        // The tile being played against is the parent of dc.targetLocation.
        DominoPrefabScript targetDomPS = dc.targetLocation.parent.GetComponent<DominoPrefabScript>();

        // Sums the open ends of the line, where a plain tile adds each unjoined half.
        foreach (DominoPrefabScript dps in gc.endDominoes)
        {
            if (!dps.doubleDotsBool)
            {
                if (!dps.topConnected)
                {
                    score += dps.topNumber;
                }

                if (!dps.bottomConnected)
                {
                    score += dps.bottomNumber;
                }
            }

            if (dps.doubleDotsBool && !(dps.leftSpinnerConnected && dps.rightSpinnerConnected))
            {
                // A double counts both halves until both its sides are joined. spinnerValue keeps
                // only the last double met in the loop.
                spinnerValue = dps.bottomNumber + dps.topNumber;
                score += spinnerValue;
            }
        }

        // When the target is a double and more than one domino has been played, half of
        // spinnerValue is taken off: a 4|4 gives 8 and removes 4.
        if (targetDomPS.doubleDotsBool && dc.playedDominoes.Count > 1)
        {
            score -= spinnerValue / 2;
        }

        if (!targetDomPS.doubleDotsBool)
        {
            if (!targetDomPS.topConnected)
            {
                // When the open half of the tile played on matches highestOpponentDomino, the
                // other half of that domino is added.
                if (gc.highestOpponentDomino.topNumber == targetDomPS.topNumber)
                {
                    score += gc.highestOpponentDomino.bottomNumber;
                }
                else if (gc.highestOpponentDomino.bottomNumber == targetDomPS.topNumber)
                {
                    score += gc.highestOpponentDomino.topNumber;
                }
            }

            // This is the same test for the bottom half: an open bottom 3 with a 3|5 adds 5. When
            // both halves of the domino match, the top comparison wins through the else.
            if (!targetDomPS.bottomConnected)
            {
                if (gc.highestOpponentDomino.topNumber == targetDomPS.bottomNumber)
                {
                    score += gc.highestOpponentDomino.bottomNumber;
                }
                else if (gc.highestOpponentDomino.bottomNumber == targetDomPS.bottomNumber)
                {
                    score += gc.highestOpponentDomino.topNumber;
                }
            }
        }

        // Only a nonzero multiple of 5 scores for the opponent. For example, open ends 4 and 6
        // give 10, which sets fivesScoreNo and calls FivesScore; a sum of 0 or one not divisible
        // by 5 scores nothing.
        if (score % 5 == 0 && score != 0)
        {
            fivesScoreNo = score;
            FivesScore(score, false);
        }
    }
}
