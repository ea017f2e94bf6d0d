using System;
using System.IO;
using System.Linq;
using EngineHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Shared set-up: a fresh engine with the start's scenes and one of them loaded, as the start does;
/// what the engine logs (exceptions among it) is kept for the checks.
/// </summary>
public static class TestGame
{
    static StringWriter log = new StringWriter();

    public static void Load(string scene = "Game", bool tutorialShown = true)
    {
        Host.Reset();
        Scenes.Register();
        log = new StringWriter();
        Console.SetError(log);
        if (tutorialShown)
            PlayerPrefs.SetInt("tutorialShown", 1);
        Host.LoadScene(scene);
        Host.Step();
    }

    /// <summary>Runs typed commands as the start does and returns what they print.</summary>
    public static string Do(params string[] lines)
    {
        return string.Join("\n", lines.Select(Commands.Run));
    }

    public static GameObject Find(string name)
    {
        return Host.AllObjects().First(o => o.name == name);
    }

    public static T Get<T>(string name)
    {
        return Find(name).GetComponent<T>();
    }

    public static void NoExceptions()
    {
        Assert.DoesNotContain("Exception", log.ToString());
    }
}
