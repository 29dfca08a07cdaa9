using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the Unity player's part: registers the scenes, loads "first", and turns typed commands
/// into touches, keys and frames. Every command but wait, show and quit is followed by one second
/// of game time.
/// </summary>
public static class Commands
{
    public const string Help = "click NAME|PATH, tap X Y, type NAME TEXT, key escape, wait SEC, pause, resume, show, quit";
    static bool registered;

    public static void Start()
    {
        if (!registered)
        {
            Engine.RegisterScene("first", () => new GameObject("FirstSceneManager").AddComponent<FirstSceneManager>());
            Engine.RegisterScene("push", () => new GameObject("PushSceneManager").AddComponent<PushSceneManager>());
            Engine.RegisterScene("default", DefaultScene.Build);
            registered = true;
        }
        Engine.LoadScene("first");
        Engine.Run(1f);
    }

    /// <summary>Runs one typed line; false when the game has ended.</summary>
    public static bool Run(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        try
        {
            if (!Act(words)) return true;
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is NullReferenceException)
        {
            Console.WriteLine("cannot do that: " + line + " (commands: " + Help + ")");
            return true;
        }
        if (words[0] == "quit")
        {
            PlayerPrefs.Save();
            return false;
        }
        if (words[0] != "wait") Engine.Run(1f);
        return !Engine.QuitRequested;
    }

    /// <summary>Does what a command says; false for the commands that take no game time.</summary>
    static bool Act(string[] words)
    {
        switch (words[0])
        {
            case "click":
                Button button = Find<Button>(words[1]);
                if (button == null) Console.WriteLine("no visible button " + words[1]);
                else if (!button.Press()) Console.WriteLine("button " + words[1] + " is not interactable");
                break;
            case "tap":
                Vector3 world = new Vector3(Number(words[1]), Number(words[2]), 0);
                Input.Touch(Camera.main.WorldToScreenPoint(world));
                Find<Button>("touch").Press();
                break;
            case "type":
                Find<InputField>(words[1]).text = words.Length > 2 ? words[2].Replace("\\n", "\n") : string.Empty;
                break;
            case "key":
                Input.PressKey(KeyCode.Escape);
                break;
            case "wait":
                Engine.Run(Number(words[1]));
                break;
            case "pause":
            case "resume":
                Engine.Broadcast("OnApplicationPause", words[0] == "pause");
                break;
            case "show":
                foreach (string shown in Show()) Console.WriteLine(shown);
                return false;
            case "quit":
                break;
            default:
                Console.WriteLine("commands: " + Help);
                return false;
        }
        return true;
    }

    /// <summary>Every active Text and Button by path, in the scene's order.</summary>
    public static List<string> Show()
    {
        List<string> lines = new List<string>();
        foreach (Component c in Engine.Active<Component>().AsEnumerable().Reverse())
        {
            if (c is Text) lines.Add(Engine.PathOf(c.gameObject) + ": " + ((Text)c).text.Replace("\n", "\\n"));
            if (c is Button) lines.Add(Engine.PathOf(c.gameObject) + " [button" + (((Button)c).interactable ? "]" : ", disabled]"));
        }
        return lines;
    }

    /// <summary>The newest active component whose object has this name or whose path ends so.</summary>
    public static T Find<T>(string nameOrPath) where T : Component
    {
        return Engine.Active<T>().FirstOrDefault(c => c.gameObject.name == nameOrPath
            || ("/" + Engine.PathOf(c.gameObject)).EndsWith("/" + nameOrPath));
    }

    static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }
}
