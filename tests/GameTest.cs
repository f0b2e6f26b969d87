using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test boots a fresh engine with its own save folder and drives it with the host's commands.
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter output = new StringWriter();
    protected readonly Commands commands;

    static GameTest()
    {
        ApiServer.Start();
    }

    protected GameTest()
    {
        commands = new Commands(output);
        Commands.Boot(dataPath);
    }

    public void Dispose()
    {
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }

    // Runs host command lines and returns what they printed.
    protected string Run(params string[] lines)
    {
        output.GetStringBuilder().Clear();
        foreach (string line in lines) commands.Run(line);
        return output.ToString();
    }

    // What the game logs while the lines run (the ad, billing and server stand-ins report there).
    protected string Logged(params string[] lines)
    {
        TextWriter stdout = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try { Run(lines); } finally { Console.SetOut(stdout); }
        return log.ToString();
    }

    // A new start of the game on the same save folder.
    protected void Restart()
    {
        Commands.Boot(dataPath);
    }

    // Boots to the title and continues into the saved scene.
    protected void Continue(string scene)
    {
        Run("wait 1");
        GameData.Instance.SceneString = scene;
        Restart();
        Run("wait 3", "tap UICanvas/TitlePrefab/Start", "wait 3");
    }

    protected static string Show(string path)
    {
        return Commands.Show(GameObject.Find(path));
    }
}

// The game server stand-in, started once for the test run on a temp accounts file (deleted at the end); API_URL points the game at it.
public static class ApiServer
{
    private static Process process;
    public static readonly int Port = FreePort();
    private static readonly string accounts = Path.Combine(Path.GetTempPath(), "apiserver-" + Guid.NewGuid().ToString("N") + ".json");

    public static void Start()
    {
        Environment.SetEnvironmentVariable("API_URL", "http://127.0.0.1:" + Port + "/");
        process = Process.Start(new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "ApiServer.dll") + " " + Port + " " + accounts) { RedirectStandardOutput = true });
        // Waits for the server's "listening" line: a connection made while HttpListener.Start runs can crash the server.
        var listening = new ManualResetEventSlim();
        process.OutputDataReceived += (sender, e) => { if (e.Data != null && e.Data.StartsWith("ApiServer listening")) listening.Set(); };
        process.BeginOutputReadLine();
        AppDomain.CurrentDomain.ProcessExit += (sender, e) => { Stop(); File.Delete(accounts); };
        listening.Wait(TimeSpan.FromSeconds(30));
    }

    public static void Stop()
    {
        if (process.HasExited) return;
        process.Kill();
        process.WaitForExit();
    }

    private static int FreePort()
    {
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}
