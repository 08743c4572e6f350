using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;

// Drives the game from the start as a player does with the example's commands. A job test derives
// from Play: each test boots a fresh world and leaves Photon at the end.
public abstract class Play : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
    readonly List<Process> others = new List<Process>();

    // The pause after each frame of Until: it keeps this copy's simulated time from running far
    // ahead of the other copies, which play in real time. A test class sets its own.
    protected static int pauseMs;

    protected Play()
    {
        pauseMs = 0;
    }

    // Boots level 0 and runs to the menu; with a name, saves it at the new-player prompt.
    protected void Boot(string name = "Tester1", bool saveName = true)
    {
        Host.Boot(name, prefs);
        Run("seconds 15");
        if (saveName)
            Run("type \"new player name\" " + name, "click Save and Continue");
    }

    protected static void Run(params string[] lines)
    {
        foreach (string line in lines)
            Commands.Run(line);
    }

    protected static bool Shows(string text)
    {
        return GUI.ScreenShows(text);
    }

    // Runs frames until the screen shows the text (or the simulated seconds run out).
    protected static bool WaitFor(string text, float seconds = 30)
    {
        for (float t = 0; t < seconds && !Shows(text); t += Engine.deltaTime)
            Engine.Frame();
        return Shows(text);
    }

    // Runs frames until done or the real seconds pass; in step, simulated time runs no faster than real time.
    protected static bool Until(Func<bool> done, double realSeconds = 60, bool inStep = false)
    {
        Stopwatch clock = Stopwatch.StartNew();
        float start = Time.time;
        while (!done() && clock.Elapsed.TotalSeconds < realSeconds)
        {
            if (!inStep || Time.time - start < clock.Elapsed.TotalSeconds)
                Engine.Frame();
            if (pauseMs > 0)
                System.Threading.Thread.Sleep(pauseMs);
        }
        return done();
    }

    // This copy's own player.
    protected static PlayerControl Me()
    {
        return UnityEngine.Object.FindObjectsOfType(typeof(PlayerControl)).Cast<PlayerControl>().First(p => p.photonView.isMine);
    }

    // Another copy of the game (another player) on this process's relay, playing a script; its
    // process is returned so that a test can watch what it prints.
    protected Process StartSecond(string name, params string[] script)
    {
        string file = Path.Combine(Path.GetTempPath(), "script-" + Guid.NewGuid() + ".txt");
        File.WriteAllLines(file, script);
        string exe = Path.Combine(AppContext.BaseDirectory, "Example.dll");
        var info = new ProcessStartInfo("dotnet", $"\"{exe}\" --name {name} --prefs \"{file}.prefs\" --script \"{file}\"")
        {
            RedirectStandardOutput = true,
            RedirectStandardInput = true,
            UseShellExecute = false,
        };
        Process other = Process.Start(info);
        other.OutputDataReceived += (s, e) => { };
        other.BeginOutputReadLine();
        other.StandardInput.Close();
        others.Add(other);
        return other;
    }

    public void Dispose()
    {
        Host.Shutdown();
        foreach (Process other in others)
            if (!other.HasExited)
                other.Kill();
        File.Delete(prefs);
        // The relay drops the players that left on its own threads: give it a moment before the next test.
        System.Threading.Thread.Sleep(200);
    }
}
