/*
 * Drives the game from console lines: Main seeds and starts it, prints a first status, then reads
 * lines until input ends or play stops. Each line goes to Do. Do skips blank and # lines and
 * handles click, select and list itself. Any other line is read as a frame count with mouse deltas
 * and key names, which Do hands to Frames. Frames feeds that input every frame, then Status
 * reports the player, panels, time scale and cursor. Find is the shared lookup, and an object
 * counts as present only while it is active in the hierarchy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEditor;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>Does the Unity host's part: loads the scenes, feeds typed keyboard and mouse input, runs frames and prints what the game shows.</summary>
public static class Host
{
    /// <summary>
    /// The static constructor runs before Main, so Scenes.Build is already subscribed when Start's
    /// first load builds scene 0.
    /// </summary>
    static Host() => SceneManager.sceneLoaded += Scenes.Build;

    public static void Main(string[] args)
    {
        int seed = args.Length > 0 ? int.Parse(args[0]) : Environment.TickCount;
        Start(seed);
        Console.WriteLine($"Seed {seed}. {Status()}");
        string line;
        while (EditorApplication.isPlaying && (line = Console.ReadLine()) != null)
        {
            // Only the errors a malformed line raises are caught: click with no name gives
            // IndexOutOfRangeException, a bad number gives FormatException, and an unknown key
            // name gives ArgumentException from Enum.Parse.
            try
            {
                if (Do(line) is string output)
                    Console.WriteLine(output);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.WriteLine($"Cannot read \"{line}\": see the README for the input lines.");
            }
        }
        if (!EditorApplication.isPlaying)
            Console.WriteLine("Play stopped.");
    }

    // Loads scene 0, then seeds, so that what ran before doesn't change the numbers drawn.
    public static void Start(int seed)
    {
        SceneManager.LoadScene(0);
        // LoadScene only records the index; the scene is built at the end of this Step.
        Engine.Step();
        UnityEngine.Random.InitState(seed);
    }

    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

    /// <summary>Carries out one input line and returns what to print, or null.</summary>
    public static string Do(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
            return null;
        switch (words[0])
        {
            case "click":
                var button = Find(words[1]);
                if (!button)
                    return $"No button {words[1]} is shown.";
                // The button's name is also the MainMenu method to call; it is invoked on the
                // MainMenu found by walking up from the button, then one frame runs with no input.
                typeof(MainMenu).GetMethod(words[1]).Invoke(button.transform.GetComponentInParent<MainMenu>(), null);
                return Frames(1, 0f, 0f, new KeyCode[0]);
            case "select":
                Find(words[1])?.SendMessage("OnDrawGizmosSelected");
                return null;
            case "list":
                // One line per active object with its name, world position and its Text or Slider
                // value when it has one; TrimEnd drops the trailing blanks left when it has
                // neither.
                return string.Join("\n", Engine.objects.Where(g => g.activeInHierarchy).Select(g =>
                    $"{g.name} {g.transform.position} {g.GetComponent<Text>()?.text} {g.GetComponent<Slider>()?.value}".TrimEnd()));
        }
        float mouseX = 0f, mouseY = 0f;
        var keys = new List<KeyCode>();
        // Every word after the count is a mouse delta or a KeyCode name; for example "5 W
        // MouseX=2" holds W with a mouse X of 2 for five frames, and Substring(7) drops the
        // seven-letter prefix.
        foreach (var word in words.Skip(1))
        {
            if (word.StartsWith("MouseX="))
                mouseX = float.Parse(word.Substring(7));
            else if (word.StartsWith("MouseY="))
                mouseY = float.Parse(word.Substring(7));
            else
                keys.Add(Enum.Parse<KeyCode>(word));
        }
        return Frames(int.Parse(words[0]), mouseX, mouseY, keys);
    }

    static string Frames(int count, float mouseX, float mouseY, IEnumerable<KeyCode> keys)
    {
        // Stops early once EditorApplication.isPlaying turns false.
        for (int i = 0; i < count && EditorApplication.isPlaying; i++)
        {
            Input.SetFrame(mouseX, mouseY, keys);
            Engine.Step();
        }
        return Status();
    }

    static string Status()
    {
        string Shown(string name) => Find(name) ? "shown" : "hidden";
        var player = Player.instance;
        string state = "no player in this scene";
        if (player)
        {
            var facing = player.transform.forward;
            // Atan2(x, z) gives the heading clockwise from +Z in degrees: facing +X prints 90°,
            // facing -Z prints 180°.
            state = $"player at {player.transform.position} facing {Math.Atan2(facing.x, facing.z) * 180 / Math.PI:0}°, homeliness {player.homeliness:0.##}, " +
                $"meter {Find("Meter text")?.GetComponent<Text>().text}%, {(player.isCarryingItem ? "carrying" : "not carrying")}";
        }
        return $"t={Time.time:0.00}s scene {SceneManager.GetActiveScene().buildIndex}: {state}; menu {Shown("Menu panel")}, " +
            $"help {Shown("Help panel")}, win text {Shown("Win text")}; time scale {Time.timeScale}; cursor {Cursor.lockState}";
    }
}
