using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start of the program for each test (new PlayerPrefs file, settings, engine and the game's
/// static state), then the player's commands through host/, returning what they print.
/// </summary>
public sealed class Play
{
    static readonly Dictionary<FieldInfo, object> initialStatics = new Dictionary<FieldInfo, object>();
    readonly StringWriter output = new StringWriter();

    /// <summary>The game's static state as a fresh program has it, put back before each test.</summary>
    static Play()
    {
        foreach (Type type in typeof(Player).Assembly.GetTypes())
        {
            if (type.IsGenericTypeDefinition)
                continue;
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!f.IsLiteral && !f.IsInitOnly)
                    initialStatics[f] = f.GetValue(null);
            }
        }
    }

    public Play(string cohort = null, string gdpr = null, string rewardedAvailable = null, string rewardedWatched = null, string prefs = null)
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefs ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs"));
        Environment.SetEnvironmentVariable("VOODOO_COHORT", cohort);
        Environment.SetEnvironmentVariable("VOODOO_GDPR", gdpr);
        Environment.SetEnvironmentVariable("VOODOO_REWARDED_AVAILABLE", rewardedAvailable);
        Environment.SetEnvironmentVariable("VOODOO_REWARDED_WATCHED", rewardedWatched);
        EngineHost.Reset();
        foreach (var pair in initialStatics)
            pair.Key.SetValue(null, pair.Value);
        Console.SetOut(output);
        Commands.Start();
    }

    /// <summary>Runs the commands and returns what was printed since the last call.</summary>
    public string Do(params string[] commands)
    {
        foreach (string line in commands)
            Commands.Run(line);
        string printed = output.ToString();
        output.GetStringBuilder().Clear();
        return printed;
    }

    public string Screen() { return Do("screen"); }

    /// <summary>A PlayerPrefs file holding the given "KEY VALUE" lines, as a saved game would.</summary>
    public static string SavedPrefs(string lines)
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        File.WriteAllText(path, lines.Replace(' ', '\t'));
        return path;
    }

    /// <summary>From the ready screen into play, past the first play's tutorial.</summary>
    public void StartRun()
    {
        Do("wait 1", "press GameController GameStateReady.End", "wait 0.2", "down 0.5", "wait 0.1", "up");
    }

    /// <summary>One endless game: into play, then the pause screen's Main back to the ready screen.</summary>
    public void Game()
    {
        StartRun();
        Do("pause", "press GameController GameStateInGame.OnGoMain", "wait 1");
    }
}
