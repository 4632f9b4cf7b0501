using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;

// Runs the start (player/) as a user would: a process fed typed commands, its printed lines returned.
public static class Harness
{
    static HttpListener server;
    static readonly object gate = new object();

    // A local stand-in for the federation check: answers every GET on 127.0.0.1 (a path in failing: 503, that many times).
    public static string FederationUrl()
    {
        // The lock makes sure tests that run at the same time share a single listener and thread.
        lock (gate)
        {
            if (server != null) return Prefix;
            // The port is tried from 18765 upward until Start succeeds. A port already in use
            // throws HttpListenerException, which clears server so the next port is tried.
            for (int port = 18765; ; port++)
            {
                try
                {
                    server = new HttpListener();
                    server.Prefixes.Add("http://127.0.0.1:" + port + "/");
                    server.Start();
                    Prefix = "http://127.0.0.1:" + port + "/";
                    break;
                }
                catch (HttpListenerException) { server = null; }
            }
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext c = server.GetContext();
                    string path = c.Request.Url.AbsolutePath;
                    // Each 503 uses up one count for its path. With 2 set, the first two GETs get
                    // 503 and the third gets 200.
                    bool fail = failing.TryGetValue(path, out int left) && left > 0;
                    if (fail) failing[path] = left - 1;
                    c.Response.StatusCode = fail ? 503 : 200;
                    c.Response.Close(new byte[] { (byte)'O', (byte)'K' }, false);
                    // This is set only after the response is closed, so Play waits for a check
                    // that has been fully answered.
                    answered[c.Request.Url.AbsolutePath] = true;
                }
            }) { IsBackground = true }.Start();
            return Prefix;
        }
    }

    static string Prefix;
    static readonly ConcurrentDictionary<string, bool> answered = new ConcurrentDictionary<string, bool>();
    static readonly ConcurrentDictionary<string, int> failing = new ConcurrentDictionary<string, int>();

    public static string NewDataDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "football-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    // Plays the commands (one per line) from a fresh start; online points the federation check at the local server,
    // which fails the start's two checks (bridge and connectivity) when startChecksFail.
    public static string Play(string commands, string dataDir = null, bool online = false, bool startChecksFail = false)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        info.Environment["GAME_DATA_PATH"] = dataDir ?? NewDataDir();
        info.Environment["GAME_RANDOM_SEED"] = "7";
        string id = Guid.NewGuid().ToString("N");
        // The key is the path part of the URL built below (prefix + id + "/"), so each Play gets
        // its own failure count.
        if (startChecksFail) failing["/" + id + "/"] = 2;
        info.Environment["FEDERATION_CHECK_URL"] = online ? FederationUrl() + id + "/" : "http://127.0.0.1:9/";
        using (Process p = Process.Start(info))
        {
            // Both streams are read from the start, so a full output pipe cannot stall the child
            // while input is written.
            var err = p.StandardError.ReadToEndAsync();
            var output = p.StandardOutput.ReadToEndAsync();
            // online, the game's first check is answered (real time) before any game time passes
            for (int i = 0; online && i < 2000 && !answered.ContainsKey("/" + id + "/"); i++) Thread.Sleep(10);
            // The trailing quit makes the process end once the commands run out. Carriage returns
            // are removed so each command ends with "\n" alone.
            p.StandardInput.Write(commands.Replace("\r", "") + "\nquit\n");
            p.StandardInput.Close();
            // 120000 ms is two minutes. A hung process is killed so it is not left running.
            if (!p.WaitForExit(120000)) { p.Kill(); throw new TimeoutException("the start did not end"); }
            return output.Result + err.Result;
        }
    }
}
