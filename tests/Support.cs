using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using UnityEngine;
using Xunit;

// The engine is one scene for the whole process, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The example's scene, with PlayerPrefs of its own, driven by the example's commands.</summary>
public sealed class Play : IDisposable
{
    public static readonly int Port = FreePort();
    public readonly string dataPath;
    readonly Host host;

    // Before the engine's HttpClient exists: the game's hosts go to the stand-in server's port.
    static Play() => Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Port);

    public Play(string dataPath = null, Action prefs = null)
    {
        this.dataPath = Application.persistentDataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "goat-tests", Guid.NewGuid().ToString("N"));
        prefs?.Invoke();
        UnityEngine.Random.seed = 7;
        Scene.Build();
        Engine.Frame();
        host = new Host(Engine.Frame, TextWriter.Null);
    }

    public void Do(params string[] commands) { foreach (var c in commands) host.Run(c); }

    /// <summary>Runs frames until the condition holds, giving the web requests real time.</summary>
    public static void Until(Func<bool> condition, int seconds = 10)
    {
        var clock = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out");
            Engine.Frame();
            Thread.Sleep(1);
        }
    }

    public static GameObject Find(string name) => GameObject.Find(name);
    public static T Get<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
    public static string Text(string name) => Get<TextMesh>(name).text;
    public static T Tagged<T>(string tag) where T : Component => GameObject.FindGameObjectWithTag(tag).GetComponent<T>();
    public static Vector3 CameraAt => Camera.main.transform.position;

    public void Dispose() => Assert.Empty(Engine.errors);

    static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}

/// <summary>The web services stand-in on this machine, at the port the game's requests go to.</summary>
public sealed class Server : IDisposable
{
    WebApplication app;
    public Server() => Start();
    public void Start() { app = GameServer.Create(new[] { "--urls", "http://127.0.0.1:" + Play.Port }); app.StartAsync().Wait(); }
    public void Stop() { app.StopAsync().Wait(); ((IDisposable)app).Dispose(); }
    public void Dispose() => Stop();

    /// <summary>In the stand-in's place until it starts again: each named file gets its text, the rest 404.</summary>
    public void Answer(params (string file, string text)[] answers)
    {
        Stop();
        app = WebApplication.Create(new[] { "--urls", "http://127.0.0.1:" + Play.Port });
        app.Run(async context =>
        {
            var answer = answers.FirstOrDefault(a => a.file == Path.GetFileName(context.Request.Path.Value));
            if (answer.file == null) context.Response.StatusCode = 404;
            else await context.Response.WriteAsync(answer.text);
        });
        app.StartAsync().Wait();
    }
    public static string Get(string file) => new System.Net.Http.HttpClient().GetStringAsync($"http://127.0.0.1:{Play.Port}/{file}").Result;
}
