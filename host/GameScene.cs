/*
 * Creates the whole play scene in code each time GameHost's sceneLoaded handler sees the scene
 * named Game. Build makes an inactive root and adds the camera, the four controllers and the
 * canvas, then cross-wires every controller field and lays out the panels, labels and buttons
 * before activating the root. Every helper rests on Node, which makes a RectTransform child at a
 * local position; Panel, Hidden, Label, Tap, Space and FivesPopup each add one component or state
 * on top of it. Positions are set against the 1080 by 1920 screen that GameHost tests, so anything
 * parked at y -3000 is left out of the printed screen.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the scene "Game" as the Unity editor's scene would hold it: the camera, the controllers,
/// the canvas with its panels, and the Domino and Possible Number prefabs, every field wired and
/// every button wired to its handler. World units are pixels of the 1080-wide screen, origin at
/// its centre.
/// </summary>
public static class GameScene
{
    public static void Build()
    {
        // Everything is built under an inactive root and then activated, so that Awake runs in
        // hierarchy order: the controllers before the canvas.
        var scene = new GameObject("Game");
        scene.SetActive(false);
        // Prefabs are kept outside the scene under an inactive holder, so that they never wake.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        Node("Main Camera", scene, 0, 0).AddComponent<AspectRatioCorrection>();

        GameObject controllers = Node("Controllers", scene, 0, 0);
        // GameHost's Ui property finds the game through this tag and reads GameController.uic from
        // it, so both the tag and the uic field below must stay set.
        controllers.tag = "Controllers";
        var gc = controllers.AddComponent<GameController>();
        var dc = controllers.AddComponent<DominoController>();
        var bc = controllers.AddComponent<BoneyardController>();
        var sc = controllers.AddComponent<ScoringController>();

        GameObject canvas = Node("Canvas", scene, 0, 0);
        var uic = canvas.AddComponent<UIController>();
        uic.music = canvas.AddComponent<AudioSource>();

        // All cross-references are assigned here, before the root is activated at the end of
        // Build, so each controller's Awake already finds its partners set.
        gc.dc = dc; gc.sc = sc; gc.bc = bc; gc.uic = uic;
        dc.gc = gc; dc.uic = uic; dc.bc = bc;
        bc.dc = dc; bc.gc = gc;
        sc.gc = gc; sc.dc = dc; sc.bc = bc;
        uic.gc = gc; uic.sc = sc; uic.dc = dc; uic.bc = bc;

        // The starting position and the Table that holds played tiles share the point (0, 100);
        // GameHost prints the position and turn of each Table child.
        dc.startingPos = Node("Starting Pos", canvas, 0, 100).transform;
        dc.playedDominoParent = Node("Table", canvas, 0, 100);
        dc.playedDominoParent.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        gc.shrinkAmount = 0.1f;
        // The playing area runs from -480 to 480 across, inside the half width of 540, and from
        // -600 up to 800.
        gc.leftBoundary = (RectTransform)Node("Left", canvas, -480, 100).transform;
        gc.rightBoundary = (RectTransform)Node("Right", canvas, 480, 100).transform;
        gc.topBoundary = (RectTransform)Node("Top", canvas, 0, 800).transform;
        gc.bottomBoundary = (RectTransform)Node("Bottom", canvas, 0, -600).transform;
        // GameHost skips any canvas child lying more than half the screen from the centre, so with
        // the 1920 height the opponent's hand at y 1000 (past 960) is never printed, while your
        // hand at -900 is.
        dc.yourHandParent = Node("Your Hand", canvas, -270, -900);
        dc.opponentHandParent = Node("Opponent Hand", canvas, -270, 1000);

        // Top Menu sits at the centre, so it is printed even though its children lie at y 1050;
        // only direct children of the canvas are tested against the screen.
        GameObject topMenu = Node("Top Menu", canvas, 0, 0);
        sc.yourScoreTopMenu = Label("Your Score", topMenu, -300, 1050, "0");
        sc.opponentScoreTopMenu = Label("Opponent Score", topMenu, 300, 1050, "0");
        Tap("Options", topMenu, 450, 1050, uic.OptionsButton);
        Tap("Boneyard", topMenu, -450, 1050, bc.MoveBoneyard);
        sc.fivesScorePanelStartPos = Node("Fives Popup Start", topMenu, 0, 300).transform;
        // The out argument stores each popup's label straight into its ScoringController field.
        sc.fivesScorePanelYou = FivesPopup("Your Fives Popup", topMenu, out sc.fivesScorePanelYouText);
        sc.fivesScorePanelOpp = FivesPopup("Opponent Fives Popup", topMenu, out sc.fivesScorePanelOppText);

        // The off-screen position uses the same y of -3000 where Panel parks every panel.
        bc.onScreenPosition = Node("On Screen Position", canvas, 0, 0);
        bc.offScreenPosition = Node("Off Screen Position", canvas, 0, -3000);

        GameObject starting = Panel("Starting Panel", canvas);
        gc.startingPanel = starting;
        gc.gameTypeText = Label("Game Type", starting, 0, 300, "");
        gc.yourScore = Label("Your Total", starting, -200, 100, "");
        gc.opponentScore = Label("Opponent Total", starting, 200, 100, "");
        Tap("Auto Deal", starting, 0, -100, gc.AutoDealButton);
        Tap("Choose Own", starting, 0, -300, gc.ChooseOwnDominoesButton);

        bc.BoneyardPanel = Panel("Boneyard Panel", canvas);
        bc.GridParent = Node("Grid", bc.BoneyardPanel, 0, 0);
        // Twenty-eight placeholders fill a 7 by 4 grid, 120 apart and centred: i = 0 lands at
        // (-360, 180) and i = 27 at (360, -180), since i / 7 is integer division.
        for (int i = 0; i < 28; i++)
            Node("Placeholder", bc.GridParent, (i % 7 - 3) * 120, (1.5f - i / 7) * 120).tag = "Placeholder";
        // Added last, the blocking panel is the final child of the Boneyard Panel, so while it is
        // active GameHost treats it as covering the Grid before it: the grid's buttons are printed
        // without ids and cannot be tapped.
        bc.blockingPanel = Hidden("Blocking Panel", bc.BoneyardPanel, 0, 0);

        uic.passPanel = Panel("Pass Panel", canvas);
        uic.passPanelText = Label("Pass Text", uic.passPanel, 0, 200, "no move: take a tile from the boneyard").gameObject;
        uic.passButton = Tap("Pass", uic.passPanel, 0, 0, uic.Pass);
        uic.passBoneyardButton = Tap("Boneyard OK", uic.passPanel, 0, -200, uic.PassOKButton);

        uic.opponentPassesPanel = Panel("Opponent Passes Panel", canvas);
        Label("Opponent Passes Text", uic.opponentPassesPanel, 0, 0, "opponent passes");

        uic.optionsPanel = Panel("Options Panel", canvas);
        uic.optionsMusicButton = Tap("Music", uic.optionsPanel, 0, 300, uic.OptionsMusic).transform;
        // The music label is a Text on the button's own object, so the screen prints it beside
        // that button's id; the vibration button works the same way.
        uic.musicButtonText = uic.optionsMusicButton.gameObject.AddComponent<Text>();
        uic.optionsVibrationsButton = Tap("Vibration", uic.optionsPanel, 0, 100, uic.OptionsVibration).transform;
        uic.vibrationButtonText = uic.optionsVibrationsButton.gameObject.AddComponent<Text>();
        uic.optionsBackButton = Tap("Back", uic.optionsPanel, 0, -100, uic.OptionsBack).transform;
        uic.optionsQuitButton = Tap("Quit", uic.optionsPanel, 0, -300, uic.OptionsQuit).transform;

        uic.areYouSurePanel = Panel("Are You Sure Panel", canvas);
        Tap("Yes", uic.areYouSurePanel, -200, 0, uic.AreYouSureYes);
        Tap("No", uic.areYouSurePanel, 200, 0, uic.AreYouSureNo);

        sc.gameOverPanel = Panel("Game Over Panel", canvas);
        sc.gameTypeText = Label("Game Type", sc.gameOverPanel, 0, 500, "");
        sc.winText = Label("Win Text", sc.gameOverPanel, 0, 350, "");
        sc.yourScoreThisRoundNumber = Label("Your Round Score", sc.gameOverPanel, -200, 200, "");
        sc.opponentScoreThisRoundNumber = Label("Opponent Round Score", sc.gameOverPanel, 200, 200, "");
        sc.yourScoreTotal = Label("Your Total", sc.gameOverPanel, -200, 0, "");
        sc.opponentScoreTotal = Label("Opponent Total", sc.gameOverPanel, 200, 0, "");
        sc.yourPopupNo = Label("Your Popup", sc.gameOverPanel, -200, 100, "");
        // The popup objects are the label objects themselves, so activating or deactivating one
        // also shows or hides its number.
        sc.yourScorePopup = sc.yourPopupNo.gameObject;
        sc.opponentPopupNo = Label("Opponent Popup", sc.gameOverPanel, 200, 100, "");
        sc.opponentScorePopup = sc.opponentPopupNo.gameObject;
        Tap("Main Menu", sc.gameOverPanel, -200, -300, sc.MainMenuButton);
        Tap("Play Again", sc.gameOverPanel, 200, -300, sc.PlayAgainButton);

        sc.youWinPanel = Panel("You Win Panel", canvas);
        sc.victoryMessage = Label("Victory Message", sc.youWinPanel, 0, 300, "");
        sc.ywpYourScore = Label("Your Score", sc.youWinPanel, -200, 100, "");
        sc.ywpOpponentScore = Label("Opponent Score", sc.youWinPanel, 200, 100, "");
        Tap("New Game", sc.youWinPanel, -200, -300, sc.StartNewGameButton);
        Tap("Back To Menu", sc.youWinPanel, 200, -300, sc.GameOverBackToMenuButton);

        // The fade panel stays at the centre in opaque black, and as the last child of the canvas
        // it is drawn over every panel before it.
        sc.fadePanel = Node("Fade Panel", canvas, 0, 0).AddComponent<Image>();
        sc.fadePanel.color = new Color(0, 0, 0, 1);

        dc.dominoPrefab = DominoPrefab(prefabs);

        scene.SetActive(true);
    }

    /// <summary>
    /// The tile, 50 by 100 with its top half up: a button that calls ClickedOn, the hidden bar,
    /// outline and number images, the top and bottom points, the fourteen spaces and the four
    /// boundary checkers.
    /// </summary>
    static GameObject DominoPrefab(GameObject prefabs)
    {
        GameObject domino = Node("Domino", prefabs, 0, 0);
        var dps = domino.AddComponent<DominoPrefabScript>();
        // Tapping the tile itself calls the tile script's ClickedOn.
        domino.AddComponent<Button>().onClick.AddListener(dps.ClickedOn);

        dps.bar = Hidden("bar", domino, 0, 0);
        dps.outline = Hidden("outline", domino, 0, 0);
        GameObject[] tops = new GameObject[7];
        GameObject[] bottoms = new GameObject[7];
        // The arrays are indexed by pip count, so tops[3] is the three image at the top half's
        // centre, 25 above the middle; all fourteen start hidden.
        for (int i = 0; i < 7; i++) tops[i] = Hidden("top " + i, domino, 0, 25);
        for (int i = 0; i < 7; i++) bottoms[i] = Hidden("bottom " + i, domino, 0, -25);
        dps.topNone = tops[0]; dps.topOne = tops[1]; dps.topTwo = tops[2]; dps.topThree = tops[3];
        dps.topFour = tops[4]; dps.topFive = tops[5]; dps.topSix = tops[6];
        dps.bottomNone = bottoms[0]; dps.bottomOne = bottoms[1]; dps.bottomTwo = bottoms[2]; dps.bottomThree = bottoms[3];
        dps.bottomFour = bottoms[4]; dps.bottomFive = bottoms[5]; dps.bottomSix = bottoms[6];
        dps.top = Node("top", domino, 0, 25).transform;
        dps.bottom = Node("bottom", domino, 0, -25).transform;

        // Offsets follow the 50 by 100 tile: Top Top is one tile length (100) above the centre,
        // and Spinner Left at -75 is half this tile's width (25) plus half a tile's length (50) to
        // the side.
        dps.topTop = Space("Top Top", domino, 0, 100);
        dps.bottomBottom = Space("Bottom Bottom", domino, 0, -100);
        dps.topLeft = Space("Top Left", domino, -25, 75);
        dps.topRight = Space("Top Right", domino, 25, 75);
        dps.bottomLeft = Space("Bottom Left", domino, -25, -75);
        dps.bottomRight = Space("Bottom Right", domino, 25, -75);
        dps.spinnerLeft = Space("Spinner Left", domino, -75, 0);
        dps.spinnerRight = Space("Spinner Right", domino, 75, 0);
        dps.topSpinner = Space("Top Spinner", domino, 0, 75);
        dps.bottomSpinner = Space("Bottom Spinner", domino, 0, -75);
        dps.topLeftSpinner = Space("Top Left Spinner", domino, -50, 75);
        dps.topRightSpinner = Space("Top Right Spinner", domino, 50, 75);
        dps.bottomLeftSpinner = Space("Bottom Left Spinner", domino, -50, -75);
        dps.bottomRightSpinner = Space("Bottom Right Spinner", domino, 50, -75);

        // The checkers stand beyond the tile's edges: 150 above and below is one and a half
        // lengths, and 100 to each side is two widths.
        dps.topBoundaryChecker = Node("Top Checker", domino, 0, 150).transform;
        dps.bottomBoundaryChecker = Node("Bottom Checker", domino, 0, -150).transform;
        dps.leftBoundaryChecker = Node("Left Checker", domino, -100, 0).transform;
        dps.rightBoundaryChecker = Node("Right Checker", domino, 100, 0).transform;

        // Possible Number is a second prefab, a bare Text kept under the same holder and reached
        // through the tile script.
        GameObject possibleNumber = Node("Possible Number", prefabs, 0, 0);
        possibleNumber.AddComponent<Text>();
        dps.possibleNumberPrefab = possibleNumber;
        return domino;
    }

    /// <summary>A space where a chosen tile can be laid; it is tagged with its name.</summary>
    static GameObject Space(string name, GameObject domino, float x, float y)
    {
        GameObject space = Node(name, domino, x, y);
        // Each space's tag is its own name, such as "Top Left Spinner", and its button calls the
        // space script's SpaceClickedOn.
        space.tag = name;
        var script = space.AddComponent<AvailableSpaceScript>();
        space.AddComponent<Button>().onClick.AddListener(script.SpaceClickedOn);
        return space;
    }

    static GameObject FivesPopup(string name, GameObject parent, out Text text)
    {
        GameObject popup = Node(name, parent, 0, 300);
        popup.AddComponent<Image>();
        // A zero scale hides the popup from GameHost, whose Visit skips any object with an x scale
        // of 0.
        popup.transform.localScale = Vector3.zero;
        text = Label(name + " Text", popup, 0, 0, "");
        return popup;
    }

    /// <summary>A panel waits at the off-screen position until it is slid in.</summary>
    static GameObject Panel(string name, GameObject canvas)
    {
        // Parked at y -3000, far past the screen's half height of 960, the panel is left out by
        // GameHost until it is moved in; its Image lets it be printed once it is there.
        GameObject panel = Node(name, canvas, 0, -3000);
        panel.AddComponent<Image>();
        return panel;
    }

    static GameObject Node(string name, GameObject parent, float x, float y)
    {
        var node = new GameObject(name, typeof(RectTransform));
        // Parenting with worldPositionStays false keeps the local values, so the position set next
        // is relative to the parent.
        node.transform.SetParent(parent.transform, false);
        node.transform.localPosition = new Vector3(x, y, 0);
        return node;
    }

    /// <summary>A hidden image; the art is a blank placeholder.</summary>
    static GameObject Hidden(string name, GameObject parent, float x, float y)
    {
        GameObject node = Node(name, parent, x, y);
        node.AddComponent<Image>();
        // The object is deactivated only after its image is added; GameHost skips inactive objects
        // and everything under them.
        node.SetActive(false);
        return node;
    }

    static Text Label(string name, GameObject parent, float x, float y, string text)
    {
        // Text is a Graphic, so GameHost prints a label even when its text is empty.
        Text label = Node(name, parent, x, y).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static GameObject Tap(string name, GameObject parent, float x, float y, UnityAction onClick)
    {
        GameObject node = Node(name, parent, x, y);
        // A tap target has a Button but no image; GameHost still prints it because it has a
        // button.
        node.AddComponent<Button>().onClick.AddListener(onClick);
        return node;
    }
}
