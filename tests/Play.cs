using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the example's scenes by the typed lines a player gives.</summary>
static class Play
{
    // Starts the game and clicks New game; returns what was printed.
    public static string NewGame(int seed = 7)
    {
        Host.Start(seed);
        return Do("click OnNewGameClicked", "1");
    }

    // Carries out the lines and returns what the game printed meanwhile.
    public static string Do(params string[] lines) => Log(() =>
    {
        foreach (var line in lines)
            Host.Do(line);
    });

    public static string Log(Action action)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public static Transform Find(string name) => Host.Find(name).transform;

    public static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True(Vector3.Distance(expected, actual) <= tolerance, $"expected {expected}, got {actual}");
}
