using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays a fresh game through the example's scene and commands, with its own save file
/// and its own notice-server stand-in, and fails on any exception the game logged.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dir = Directory.CreateTempSubdirectory("game").FullName;
    readonly HttpListener server;

    protected GameTest()
    {
        string data = Path.Combine(dir, "server");
        Directory.CreateDirectory(data);
        foreach (string f in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "data"))) File.Copy(f, Path.Combine(data, Path.GetFileName(f)));
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server = NoticeServer.Start(port, data);
        Environment.SetEnvironmentVariable("NOTICE_SERVER_PORT", port.ToString());
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(dir, "prefs.json"));
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(dir, "persistent"));
        Engine.Output = null;
        Engine.Reset();
        UnityEngine.Random.InitState(1);
    }

    protected void StopServer() { server.Stop(); }

    public void Dispose()
    {
        server.Stop();
        Assert.DoesNotContain(Engine.Logs, l => l.StartsWith("Exception"));
    }

    protected string ServerData(string file) { return Path.Combine(dir, "server", file); }

    /// <summary>Boots the game and closes the first boot's three tutorial dialogs.</summary>
    protected void NewGame()
    {
        Commands.Start();
        Do("click 1", "click 1", "click 1");
    }

    /// <summary>Quits and starts the game again from its save file.</summary>
    protected void Reboot()
    {
        PlayerPrefs.Save();
        Engine.Reset();
        Commands.Start();
    }

    protected static void Do(params string[] lines)
    {
        foreach (string line in lines) Commands.Run(line);
    }

    protected static string Text(string nameOrPath)
    {
        Text text = Commands.Find<Text>(nameOrPath);
        return text == null ? null : text.text;
    }

    /// <summary>Whether a button is shown and can be pressed.</summary>
    protected static bool Enabled(string nameOrPath)
    {
        Button button = Commands.Find<Button>(nameOrPath);
        return button != null && button.interactable;
    }

    protected static string DialogTitle() { return Text("DefaultDialog(Clone)/Panel/Title"); }

    protected static bool Logged(string part) { return Engine.Logs.Any(l => l.Contains(part)); }

    protected static int Count(string part) { return Engine.Logs.Count(l => l.Contains(part)); }

    protected static decimal Points() { return GameMoney.Get(); }

    /// <summary>Moves a date stamp of the save back, as a tester would in the save file.</summary>
    protected static void MoveBack(string key, double hours)
    {
        DateTime stamp = DateTime.Parse(PlayerPrefs.GetString(key), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        PlayerPrefs.SetString(key, stamp.AddHours(-hours).ToString("o"));
        PlayerPrefs.Save();
    }
}
