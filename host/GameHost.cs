using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the Unity player's part for the console: keeps the Game Data object, loads the scene
/// "Game" and builds it, runs the frames until nothing is pending, prints the screen and turns
/// taps into button clicks. The main menu, a scene of the wider game, is answered here by
/// choosing the variant.
/// </summary>
public class GameHost
{
    public static readonly string[] variants = { "block", "draw", "fives" };

    readonly TextWriter output;
    GameData data;

    public GameHost(TextWriter output)
    {
        this.output = output;
    }

    public bool InMainMenu => SceneManager.GetActiveScene().name == "Main menu";

    /// <summary>Starts the game in the variant given by its code: 0 block, 1 draw, 2 all fives.</summary>
    public void Start(int gameType)
    {
        Frames.Reset();
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == "Game") GameScene.Build();
        };
        var gameData = new GameObject("Game Data") { tag = "Game Data" };
        data = gameData.AddComponent<GameData>();
        data.musicOn = true;
        data.vibrationsOn = true;
        data.gameType = gameType;
        UnityEngine.Object.DontDestroyOnLoad(gameData);
        Load();
    }

    /// <summary>Carries out one command and prints the screen; false when the player quits.</summary>
    public bool Execute(string command)
    {
        command = command.Trim();
        if (command == "quit") return false;
        if (command.Length == 0) return true;

        int variant = Array.IndexOf(variants, command);
        if (InMainMenu && variant >= 0)
        {
            data.gameType = variant;
            Load();
            return true;
        }
        if (InMainMenu || !command.StartsWith("tap "))
        {
            output.WriteLine(InMainMenu ? "in the main menu: block, draw, fives or quit" : "commands: tap <id or name>, quit");
            return true;
        }

        string what = command.Substring(4).Trim();
        Button button = OnScreen().Select(o => o.button).FirstOrDefault(b => b != null
            && (b.GetInstanceID().ToString(CultureInfo.InvariantCulture) == what || b.name == what));
        if (button == null)
        {
            output.WriteLine($"nothing called '{what}' can be tapped on the screen");
            return true;
        }
        button.onClick.Invoke();
        Settle();
        return true;
    }

    void Load()
    {
        SceneManager.LoadScene("Game");
        Settle();
    }

    void Settle()
    {
        if (!Frames.RunUntilIdle())
            output.WriteLine("(the game was still busy after 600 s of game time: frames stopped)");
        output.Write(Screen());
    }

    /// <summary>The canvas's UIController, or null when no game scene is loaded.</summary>
    static UIController Ui => GameObject.FindGameObjectWithTag("Controllers")?.GetComponent<GameController>().uic;

    /// <summary>The screen as text: one line per object seen under the canvas.</summary>
    public string Screen()
    {
        if (InMainMenu)
            return "main menu (a scene of the wider game): block, draw or fives?\n";

        var text = new StringBuilder();
        UIController ui = Ui;
        text.AppendLine(string.Format(CultureInfo.InvariantCulture, "screen {0} x {1}, music volume {2:0.#}",
            UnityEngine.Screen.width, UnityEngine.Screen.height, ui.music.volume));
        foreach ((GameObject go, int depth, Button button) in OnScreen())
        {
            text.Append(' ', depth * 2);
            if (button != null) text.Append('[').Append(button.GetInstanceID()).Append("] ");
            text.Append(go.name);
            Text label = go.GetComponent<Text>();
            if (label != null) text.Append(" \"").Append(label.text.Replace("\n", " ")).Append('"');
            if (go.transform.parent == ui.dc.playedDominoParent.transform)
                text.Append(string.Format(CultureInfo.InvariantCulture, " at ({0:0.#}, {1:0.#}) turn {2:0.#}",
                    go.transform.position.x, go.transform.position.y, go.transform.eulerAngles.z));
            text.AppendLine();
        }
        return text.ToString();
    }

    /// <summary>
    /// The active objects under the canvas in drawing order, with the button of each one that can
    /// be tapped. Panels lying outside the screen and objects scaled to nothing are not seen; an
    /// active blocking panel covers what lies before it.
    /// </summary>
    IEnumerable<(GameObject go, int depth, Button button)> OnScreen()
    {
        UIController canvas = Ui;
        if (canvas == null) yield break;
        foreach (Transform panel in canvas.transform)
        {
            Vector3 p = panel.position;
            if (Math.Abs(p.x) > UnityEngine.Screen.width / 2f || Math.Abs(p.y) > UnityEngine.Screen.height / 2f) continue;
            foreach (var seen in Visit(panel.gameObject, 0, false)) yield return seen;
        }
    }

    /// <summary>
    /// An object is seen where it draws something or can be tapped, or holds something seen;
    /// empty markers are not drawn.
    /// </summary>
    static IEnumerable<(GameObject go, int depth, Button button)> Visit(GameObject go, int depth, bool covered)
    {
        if (!go.activeSelf || go.transform.localScale.x == 0) return Enumerable.Empty<(GameObject, int, Button)>();
        Transform[] children = go.transform.Cast<Transform>().ToArray();
        int blocking = Array.FindLastIndex(children, c => c.name == "Blocking Panel" && c.gameObject.activeSelf);
        var seen = children.SelectMany((c, i) => Visit(c.gameObject, depth + 1, covered || i < blocking)).ToList();
        Button button = go.GetComponent<Button>();
        if (seen.Count == 0 && button == null && go.GetComponent<Graphic>() == null) return seen;
        seen.Insert(0, (go, depth, covered ? null : button));
        return seen;
    }
}
