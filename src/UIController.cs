/*
 * Drives the in-round panels of a dominoes game by sliding them between the boneyard controller's
 * on-screen and off-screen markers with DOTween. It also passes pass outcomes on to the game
 * controller. Music and vibration settings live in gc.gd: the toggles flip those flags, and
 * SetButtonText rewrites the labels and the music volume from them. Pass ends the round if the
 * opponent has already passed, and otherwise starts a new turn.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    public List<Transform> OptionsButtons = new List<Transform>();

    public GameController gc;
    public ScoringController sc;
    public DominoController dc;
    public BoneyardController bc;
    public GameObject passPanel;
    public GameObject opponentPassesPanel;
    public GameObject passPanelText;
    public GameObject passButton;
    public GameObject passBoneyardButton;
    public GameObject optionsPanel;
    public Transform optionsMusicButton;
    public Transform optionsVibrationsButton;
    public Transform optionsBackButton;
    public Transform optionsQuitButton;
    public GameObject areYouSurePanel;

    public Text musicButtonText;
    public Text vibrationButtonText;
    public AudioSource music;

    private void Awake()
    {
        OptionsButtons.Add(optionsMusicButton);
        OptionsButtons.Add(optionsVibrationsButton);
        OptionsButtons.Add(optionsBackButton);
        OptionsButtons.Add(optionsQuitButton);

        // Starting volume follows the saved flag, using the same 0.8 and 0 values that
        // SetButtonText applies later.
        if (gc.gd.musicOn) music.volume = .8f;
        if (!gc.gd.musicOn) music.volume = 0f;

    }

    /// <summary>
    /// Both branches are identical, so types 0, 1 and 2 behave alike; any other gameType leaves the
    /// panel in place and changes no state.
    /// </summary>
    public void Pass()
    {
        // block game
        if (gc.gd.gameType == 0)
        {
            passPanel.transform.DOMove(bc.offScreenPosition.transform.position, 1.5f).SetEase(Ease.InOutExpo);
            gc.youPass = true;
            if (gc.opponentPass) gc.RoundIsOver();
            else gc.NewTurn(true);
        }

        // draw and all fives games
        if (gc.gd.gameType == 1 || gc.gd.gameType == 2)
        {
            passPanel.transform.DOMove(bc.offScreenPosition.transform.position, 1.5f).SetEase(Ease.InOutExpo);
            gc.youPass = true;
            if (gc.opponentPass) gc.RoundIsOver();
            else gc.NewTurn(true);
        }
    }

    /// <summary>
    /// For gameType 0 only the plain pass button is shown. For types 1 and 2, youPass is set as
    /// soon as the panel appears, and the boneyard button and its text are shown instead.
    /// </summary>
    public void ShowYouPassPanel()
    {
        passPanel.transform.DOMove(bc.onScreenPosition.transform.position, 1.5f).SetEase(Ease.InOutExpo);

        if (gc.gd.gameType == 0)
        {
            passButton.SetActive(true);
            passBoneyardButton.SetActive(false);
            passPanelText.SetActive(false);

        }
        if (gc.gd.gameType == 1 || gc.gd.gameType == 2)
        {
            gc.youPass = true;
            passButton.SetActive(false);
            passBoneyardButton.SetActive(true);
            passPanelText.SetActive(true);
        }

    }

    /// <summary>
    /// Must be run with StartCoroutine. The panel slides in over 1s, and a second tween delayed by
    /// 2s slides it out between 2s and 3s. NewTurn therefore fires at 2.5s, while the panel is
    /// still leaving.
    /// </summary>
    public IEnumerator ShowOpponentPassPanel()
    {
        opponentPassesPanel.transform.DOMove(bc.onScreenPosition.transform.position, 1f).SetEase(Ease.InOutExpo);
        opponentPassesPanel.transform.DOMove(bc.offScreenPosition.transform.position, 1f).SetEase(Ease.InOutExpo).SetDelay(2f);

        yield return new WaitForSeconds(2.5f);
        gc.NewTurn(true);
    }

    public void PassOKButton()
    {
        // The panel is dismissed whether or not the boneyard still has tiles.
        passPanel.transform.DOMove(bc.offScreenPosition.transform.position, 1.5f).SetEase(Ease.InOutExpo);
        // An empty boneyard with still no playable tile ends the round: there is nothing to draw.
        if (bc.boneyardDPS.Count == 0)
        {
            gc.RoundIsOver();
        }
        else
        {
            bc.MoveOnBoneyard();
        }
    }

    public void OptionsButton()
    {
        SetButtonText();
        optionsPanel.transform.DOMove(bc.onScreenPosition.transform.position, 1.5f).SetEase(Ease.InOutExpo);
    }

    public void OptionsMusic()
    {
        MusicButton();
    }

    public void OptionsVibration()
    {
        VibrateButton();
    }

    public void OptionsQuit()
    {
        // Swaps the options panel for the confirmation panel; AreYouSureNo reverses both moves.
        areYouSurePanel.transform.DOMove(bc.onScreenPosition.transform.position, 1.5f).SetEase(Ease.InOutExpo);
        optionsPanel.transform.DOMove(bc.offScreenPosition.transform.position, 1.5f).SetEase(Ease.InOutExpo);
    }

    public void OptionsBack()
    {
        optionsPanel.transform.DOMove(bc.offScreenPosition.transform.position, 1.5f).SetEase(Ease.InOutExpo);

    }

    public void AreYouSureYes()
    {
        optionsPanel.transform.DOMove(bc.offScreenPosition.transform.position, 1.5f).SetEase(Ease.InOutExpo);
        areYouSurePanel.transform.DOMove(bc.offScreenPosition.transform.position, 1.5f).SetEase(Ease.InOutExpo);
        // Both panels start sliding away before the scoring controller's delayed main-menu load
        // runs.
        StartCoroutine(sc.LoadMainMenuWithDelay());
    }

    public void AreYouSureNo()
    {
        areYouSurePanel.transform.DOMove(bc.offScreenPosition.transform.position, 1.5f).SetEase(Ease.InOutExpo);
        optionsPanel.transform.DOMove(bc.onScreenPosition.transform.position, 1.5f).SetEase(Ease.InOutExpo);
    }

    public void MusicButton()
    {
        // Only flips the flag; the volume change happens inside SetButtonText.
        gc.gd.musicOn = !gc.gd.musicOn;
        SetButtonText();
    }

    public void VibrateButton()
    {
        gc.gd.vibrationsOn = !gc.gd.vibrationsOn;
        SetButtonText();
    }

    public void SetButtonText()
    {
        // Each label names the action the button would take, so "off" is shown while the setting
        // is on.
        if (gc.gd.vibrationsOn) vibrationButtonText.text = "vibration off";
        if (!gc.gd.vibrationsOn) vibrationButtonText.text = "vibration on";

        if (gc.gd.musicOn)
        {
            musicButtonText.text = "music off";
            music.volume = .8f;
        }

        if (!gc.gd.musicOn)
        {
            musicButtonText.text = "music on";
            music.volume = 0;
        }

    }

}
