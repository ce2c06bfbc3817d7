using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A game started the way the README starts it, through the host, with its own PlayerPrefs file
/// and a seeded deal; taps go through the host as a player's would.
/// </summary>
public class Play
{
    public readonly GameHost host;
    public readonly string prefs;
    readonly StringWriter output = new StringWriter();

    public Play(string variant, int seed, string prefs = null)
    {
        this.prefs = prefs ?? Path.Combine(Path.GetTempPath(), "dominoes-test-" + Guid.NewGuid() + ".txt");
        PlayerPrefs.path = this.prefs;
        UnityEngine.Random.InitState(seed);
        Console.SetOut(output);
        host = new GameHost(output);
        host.Start(Array.IndexOf(GameHost.variants, variant));
    }

    /// <summary>A PlayerPrefs file holding the given totals, as an earlier session left them.</summary>
    public static string Prefs(string lines)
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, lines);
        return path;
    }

    public GameController gc => GameObject.FindGameObjectWithTag("Controllers").GetComponent<GameController>();
    public ScoringController sc => gc.sc;
    public BoneyardController bc => gc.bc;
    public UIController uic => gc.uic;

    /// <summary>What the host printed for the last command, vibration lines included.</summary>
    public string Output { get; private set; }

    public string Screen => host.Screen();

    public void Command(string command)
    {
        output.GetStringBuilder().Clear();
        host.Execute(command);
        Output = output.ToString();
        Assert.Empty(Frames.errors);
    }

    public void Tap(string what)
    {
        Command("tap " + what);
        Assert.DoesNotContain("can be tapped", Output);
    }

    public void Tap(Component c) => Tap(c.GetComponent<Button>().GetInstanceID().ToString());

    public static bool OnScreen(GameObject panel) => panel.transform.position.y == 0;

    public DominoPrefabScript Outlined => gc.yourDominoDPS.FirstOrDefault(d => d.outline.activeSelf);

    public GameObject[] Spaces => gc.playedDPS.SelectMany(d => d.spaces).Where(s => s.activeSelf).ToArray();

    /// <summary>Lays an outlined tile on the first space offered, or at the centre if it is the first.</summary>
    public void PlayTile(DominoPrefabScript tile)
    {
        Tap(tile);
        if (gc.firstDominoPlayed) Tap(Spaces[0].transform);
        else Tap(tile);
    }

    /// <summary>Plays on a step at a time until a tile on the table meets the condition; returns it.</summary>
    public DominoPrefabScript PlayUntil(Func<DominoPrefabScript, bool> condition)
    {
        DominoPrefabScript found = null;
        for (int i = 0; i < 40 && found == null; i++)
        {
            PlayRound(1);
            found = gc.playedDPS.FirstOrDefault(condition);
        }
        return found;
    }

    /// <summary>Whether the outlined tile has the double's number.</summary>
    public bool OutlinedFits(DominoPrefabScript end) => Outlined != null && (Outlined.topNumber == end.topNumber || Outlined.bottomNumber == end.topNumber);

    /// <summary>Plays on as a player would until the game over panel comes or the steps run out.</summary>
    public void PlayRound(int steps = 80)
    {
        for (int i = 0; i < steps && !OnScreen(sc.gameOverPanel); i++)
        {
            if (OnScreen(uic.passPanel)) Tap(uic.passButton.activeSelf ? "Pass" : "Boneyard OK");
            else if (OnScreen(bc.BoneyardPanel)) Tap(bc.boneyardDPS[0]);
            else if (Outlined != null) PlayTile(Outlined);
            else return;
        }
    }
}
