using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the game as the start does, in temporary save and cloud folders, and plays it with the
/// host's input commands. Errors and exceptions the game logs are collected in Errors.
/// </summary>
public abstract class Play : IDisposable
{
    protected readonly string Folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter Output = new StringWriter();
    protected readonly List<string> Errors = new List<string>();

    protected Play()
    {
        Application.logMessageReceived += Collect;
        Boot("device1");
    }

    public void Dispose()
    {
        Application.logMessageReceived -= Collect;
        Engine.Reset();
        try { Directory.Delete(Folder, true); } catch (IOException) { }
    }

    void Collect(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception) Errors.Add(condition);
    }

    /// <summary>Starts the game again on a device folder of its own; every device shares one cloud store.</summary>
    protected void Boot(string device)
    {
        GameHost.Boot(Path.Combine(Folder, device), Path.Combine(Folder, "cloud"));
    }

    protected void Run(params string[] lines)
    {
        foreach (var line in lines) GameHost.Execute(line, Output);
    }

    protected string Screen() => GameHost.Screen();

    /// <summary>Title, writing and validation, then the intro's end launches the player as a ball.</summary>
    protected void StartPlaying(string message = "Hello")
    {
        Run("click Play", "wait 3", "type " + message, "click Validate", "wait 14");
    }

    protected static PlayerManager Player => PlayerManager.Instance;

    /// <summary>Puts the player at a spot of the course with a velocity, as a respawn would.</summary>
    protected static void Place(Vector3 position, Vector3 velocity)
    {
        Player.rb.position = position;
        Player.rb.velocity = velocity;
    }

    protected static GameObject Find(string name) => GameObject.Find(name);

    /// <summary>Places the player heading along its velocity, as a plane flies where its nose points.</summary>
    protected static void PlaceFlying(Vector3 position, Vector3 velocity)
    {
        Place(position, velocity);
        Player.rb.rotation = Quaternion.LookRotation(velocity);
        Player.rb.angularVelocity = Vector3.zero;
    }

    /// <summary>Plays frame by frame until the condition holds, at most the given seconds; false if it never did.</summary>
    protected static bool WaitFor(Func<bool> condition, float seconds)
    {
        for (float t = 0f; t <= seconds; t += Engine.FrameLength)
        {
            if (condition()) return true;
            GameHost.Frames(1);
        }
        return condition();
    }
}
