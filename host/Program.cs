using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: dotnet run --project host -- &lt;block|draw|fives&gt; [seed]. Then one command a line:
/// tap &lt;id or name&gt;, quit; in the main menu block, draw or fives.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int gameType = args.Length > 0 ? Array.IndexOf(GameHost.variants, args[0]) : -1;
        if (gameType < 0 || (args.Length > 1 && !int.TryParse(args[1], out _)))
        {
            Console.Error.WriteLine("usage: dotnet run --project host -- <block|draw|fives> [seed]");
            return 2;
        }
        if (args.Length > 1) UnityEngine.Random.InitState(int.Parse(args[1]));
        PlayerPrefs.path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "dominoes", "playerprefs.txt");

        var host = new GameHost(Console.Out);
        host.Start(gameType);
        string line;
        while ((line = Console.ReadLine()) != null && host.Execute(line)) { }
        return 0;
    }
}
