using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game server stand-in on a free port with tests/server.json (some NAMEs replaced by a
/// test), then the lobby as the example does, and runs frames until a result shows.
/// list_game and the client keep static state, so the tests run one after another.
/// </summary>
public abstract class LobbyTest : IDisposable
{
    private readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
    private readonly string data = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
    private readonly List<string> output = new List<string>();
    protected const string Content = "lobbyGroup/lobbyContent";
    protected const string Stakes = "roomGroup/roomGroupIn/normalGame/";
    protected const string Slots = "roomGroup/slotGroup/slotContent";
    private Process server;
    protected list_game lobby;

    protected LobbyTest()
    {
        PlayerPrefs.file = prefs;
        Global._G = new Global();
        TemplateWarpClient._wc = new TemplateWarpClient();
        list_game.ExecuteOnMainThread.Clear();
    }

    /// <summary>Opens the lobby and waits for the lobby list, or for shown() when given.</summary>
    protected void Open(string answers = "{}", string name = "Player", string location = "VN", Func<bool> shown = null)
    {
        JObject file = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "server.json")));
        file.Merge(JObject.Parse(answers), new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
        File.WriteAllText(data, file.ToString());
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        ProcessStartInfo start = new ProcessStartInfo("dotnet", $"server.dll {port} \"{data}\"");
        start.WorkingDirectory = AppContext.BaseDirectory;
        start.RedirectStandardOutput = true;
        server = Process.Start(start);
        server.OutputDataReceived += (sender, line) => { lock (output) { output.Add(line.Data); } };
        server.BeginOutputReadLine();
        Until(() => Output().Any(line => line != null && line.StartsWith("listening")));
        lobby = list_game.instance;
        LobbyScene.Open("127.0.0.1", port, 1001, name, location);
        Loaded(shown ?? (() => Labels(Content).Length > 0));
    }

    /// <summary>Loads the lobby scene again, as returning from a table does.</summary>
    protected void Reload(Func<bool> shown)
    {
        SceneManager.LoadScene(LobbyScene.name);
        Loaded(shown);
    }

    /// <summary>Waits for a new lobby screen, then for what it should show.</summary>
    private void Loaded(Func<bool> shown)
    {
        Until(() => list_game.instance != null && list_game.instance != lobby);
        lobby = list_game.instance;
        Until(shown);
    }

    /// <summary>Enters the lobby unless its stakes show already, and joins the first chip stake.</summary>
    protected void JoinTable(string label)
    {
        if (!Find(Stakes + "chipBetGroup"))
        {
            EnterStakes(label);
        }
        Click(Stakes + "chipBetGroup/0");
        Until(() => SceneManager.GetActiveScene().name == "Game_TLMNDL_V2");
    }

    protected string[] Output()
    {
        lock (output)
        {
            return output.ToArray();
        }
    }

    /// <summary>The NAME of each request that reached the server, in order.</summary>
    protected string[] Names()
    {
        return Received().Select(request => (string)request["cmd"]).ToArray();
    }

    /// <summary>
    /// The data of each request of that NAME that reached the server, in order, once at least
    /// that many have (the server prints them while the frames run).
    /// </summary>
    protected List<JToken> Requests(string name, int atLeast = 1)
    {
        Until(() => Sent(name).Count >= atLeast);
        return Sent(name);
    }

    private List<JToken> Sent(string name)
    {
        return Received().Where(request => (string)request["cmd"] == name).Select(request => request["data"]).ToList();
    }

    private IEnumerable<JObject> Received()
    {
        return Output().Where(line => line != null && line.StartsWith("request: "))
            .Select(line => JObject.Parse(line.Substring(9)));
    }

    protected void Until(Func<bool> shown)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!shown())
        {
            Assert.True(clock.Elapsed.TotalSeconds < 10, "not shown in time:\n" + (LobbyScene.Canvas ? LobbyScene.Screen() : ""));
            EngineLoop.RunFrame();
            Thread.Sleep(2);
        }
    }

    /// <summary>Runs frames for a moment, for what should not happen.</summary>
    protected void Frames()
    {
        for (int i = 0; i < 25; i++)
        {
            EngineLoop.RunFrame();
            Thread.Sleep(4);
        }
    }

    protected void Click(string path)
    {
        LobbyScene.Click(path);
    }

    protected static GameObject Find(string path)
    {
        return LobbyScene.Find(path);
    }

    protected static string Text(string path)
    {
        GameObject found = Find(path);
        return found ? found.GetComponentInChildren<Text>().text : null;
    }

    /// <summary>The first text of each active child at the path, or of the object.</summary>
    protected static string[] Labels(string path)
    {
        return Labels(Find(path));
    }

    protected static string[] Labels(GameObject found)
    {
        if (!found)
        {
            return new string[0];
        }
        return found.transform.Cast<Transform>().Where(child => child.gameObject.activeSelf)
            .Select(child => child.GetComponentInChildren<Text>().text).ToArray();
    }

    /// <summary>Every text of the object at the path.</summary>
    protected static string[] Texts(string path)
    {
        return Find(path).GetComponentsInChildren<Text>().Select(text => text.text).ToArray();
    }

    protected bool Toasted(string message)
    {
        return LobbyScene.Canvas.GetComponentsInChildren<Text>().Any(text => text.name == "Toast" && text.text == message);
    }

    /// <summary>Clicks the lobby cell with that label.</summary>
    protected void Enter(string label)
    {
        Click("lobbyGroup/lobbyContent/" + Array.IndexOf(Labels("lobbyGroup/lobbyContent"), label));
    }

    /// <summary>Enters the lobby with that label and waits for its chip stakes.</summary>
    protected void EnterStakes(string label)
    {
        Enter(label);
        Until(() => Labels(Stakes + "chipBetGroup").Length == 2);
    }

    protected void Dialog(string title, string message)
    {
        Until(() => Text("Popup/Title") == title);
        Assert.Equal(message, Text("Popup/Message"));
    }

    public void Dispose()
    {
        WarpChannel.Channel.socket_close();
        server.Kill();
        server.WaitForExit();
        File.Delete(prefs);
        File.Delete(data);
    }
}
