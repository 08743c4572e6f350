// The host's part (Unity's player and the web page around it), not the game: boots the one static
// world the way the player would start the web build: screen, layers, the web folder, saved
// preferences, the page, the levels and the Resources registry, then level 0.
using System;
using System.IO;
using UnityEngine;

public static class Host
{
    public const int ScreenWidth = 1024;
    public const int ScreenHeight = 768;

    // The name the page answers AskForName with.
    public static string PlayerName { get; private set; }

    public static void Boot(string playerName, string prefsFile)
    {
        Engine.Reset();
        PlayerName = playerName;
        Screen.SetResolution(ScreenWidth, ScreenHeight, false);
        SetButtonKeys();
        WWW.root = FindWwwRoot();
        if (WWW.root == null)
        {
            Debug.LogWarning("Host: no example/www folder found; web requests will fail");
        }
        PlayerPrefs.UseFile(prefsFile);
        Web.Open(playerName);
        Levels.RegisterAll();
        Engine.Build(() =>
        {
            Assets.RegisterAll();
        });
        Engine.LoadLevelNow(0);
    }

    // Leaves Photon and writes the preferences, as closing the page would.
    public static void Shutdown()
    {
        PhotonNetwork.Disconnect();
        PlayerPrefs.Save();
    }

    // The Input Manager's keys for the virtual buttons a player presses by key.
    static void SetButtonKeys()
    {
        Input.SetButtonKey("Pause", KeyCode.O);
        Input.SetButtonKey("Scoreboard", KeyCode.Tab);
    }

    // The example/www folder, searched upward from the executable, then from the current directory.
    public static string FindWwwRoot()
    {
        foreach (string start in new string[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
        {
            DirectoryInfo dir = new DirectoryInfo(start);
            while (dir != null)
            {
                string candidate = Path.Combine(dir.FullName, "example", "www");
                if (Directory.Exists(candidate))
                {
                    return candidate;
                }
                dir = dir.Parent;
            }
        }
        return null;
    }
}
