// The host's part (Unity's player and the web page around it), not the game: starts the player
// (Host.Boot) and reads commands, one a line, from --script FILE and then standard input. Frames run
// only inside commands. Usage: Example [--name NAME] [--script FILE] [--prefs FILE]
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string name = "Player";
        string script = null;
        string prefs = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--name" && i + 1 < args.Length)
            {
                name = args[++i];
            }
            else if (args[i] == "--script" && i + 1 < args.Length)
            {
                script = args[++i];
            }
            else if (args[i] == "--prefs" && i + 1 < args.Length)
            {
                prefs = args[++i];
            }
            else
            {
                Console.Error.WriteLine("usage: Example [--name NAME] [--script FILE] [--prefs FILE]");
                return 2;
            }
        }
        if (prefs == null)
        {
            prefs = Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs-" + name + ".txt");
        }

        Host.Boot(name, prefs);
        bool quit = false;
        if (script != null)
        {
            foreach (string line in File.ReadAllLines(script))
            {
                if (quit)
                {
                    break;
                }
                if (line.Trim().Length > 0 && !line.TrimStart().StartsWith("#"))
                {
                    Console.WriteLine("> " + line.Trim());
                }
                quit = Commands.Run(line);
            }
        }
        while (!quit)
        {
            string line = Console.ReadLine();
            if (line == null)
            {
                break;
            }
            quit = Commands.Run(line);
        }
        Host.Shutdown();
        Console.Out.Flush();
        // The in-process Photon relay (if this copy started one) must not keep the process alive.
        Environment.Exit(0);
        return 0;
    }
}

// The command reader's commands (see example-common / DESIGN "The start").
public static class Commands
{
    // Runs one command line; true for quit.
    public static bool Run(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#"))
        {
            return false;
        }
        int space = line.IndexOf(' ');
        string cmd = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        try
        {
            switch (cmd)
            {
                case "quit":
                case "exit":
                    return true;
                case "frames":
                    Engine.RunFrames(int.Parse(rest, CultureInfo.InvariantCulture));
                    break;
                case "seconds":
                    Engine.RunSeconds(ParseFloat(rest));
                    break;
                case "click":
                    GUI.Click(rest);
                    RunUntilScreenChanges();
                    break;
                case "type":
                    Type(rest);
                    break;
                case "key":
                    Input.PressKey(Input.KeyFromName(rest));
                    Engine.RunFrames(2);
                    break;
                case "down":
                case "up":
                    SetButtonOrKey(rest, cmd == "down");
                    Engine.RunFrames(1);
                    break;
                case "axis":
                    {
                        int cut = rest.LastIndexOf(' ');
                        Input.SetAxis(rest.Substring(0, cut).Trim(), ParseFloat(rest.Substring(cut + 1)));
                        break;
                    }
                case "mouse":
                    {
                        string[] xy = rest.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        Input.SetMousePosition(new Vector3(ParseFloat(xy[0]), ParseFloat(xy[1]), 0f));
                        break;
                    }
                case "point":
                    Point(rest);
                    break;
                case "hover":
                    // hover TEXT: the mouse over the GUI control matching TEXT (its tooltip shows); bare: away.
                    GUI.Hover(rest.Length > 0 ? rest : null);
                    Engine.RunFrames(2);
                    break;
                case "screen":
                    Console.Write(GUI.ScreenText());
                    Console.WriteLine("-- end of screen (level " + Application.loadedLevel + " " + Application.loadedLevelName + ", t=" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "s, Photon " + PhotonNetwork.connectionState + ")");
                    break;
                case "wait":
                    Wait(rest);
                    break;
                default:
                    Console.WriteLine("[Host] unknown command: " + line);
                    break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("[Host] " + cmd + ": " + e.Message);
        }
        return false;
    }

    static float ParseFloat(string s)
    {
        return float.Parse(s.Trim(), CultureInfo.InvariantCulture);
    }

    // The click (or typed text) is taken in the next frame's OnGUI; the frame after shows its
    // effect. A third frame only when nothing changed yet (the request is dropped after it).
    static void RunUntilScreenChanges()
    {
        string before = GUI.ScreenText();
        Engine.RunFrames(2);
        if (GUI.ScreenText() == before)
        {
            Engine.Frame();
        }
    }

    // type FIELD TEXT: FIELD may be quoted ("new player name"); unquoted, the longest name or
    // label of a text field (or slider) on the screen that starts the line wins, else the first
    // word. A number typed at a slider sets its value.
    static void Type(string rest)
    {
        string field = null;
        string text;
        if (rest.StartsWith("\""))
        {
            int close = rest.IndexOf('"', 1);
            field = rest.Substring(1, close - 1);
            text = rest.Substring(close + 1).Trim();
        }
        else
        {
            foreach (GUI.Drawn d in GUI.screen)
            {
                foreach (string key in new string[] { d.Name, d.LabelBefore })
                {
                    if (key != null && (d.Kind == "TextField" || d.Kind == "PasswordField" || d.Kind == "TextArea" || d.Kind == "Slider")
                        && rest.StartsWith(key + " ", StringComparison.OrdinalIgnoreCase)
                        && (field == null || key.Length > field.Length))
                    {
                        field = key;
                    }
                }
            }
            if (field == null)
            {
                int space = rest.IndexOf(' ');
                field = space < 0 ? rest : rest.Substring(0, space);
            }
            text = rest.Length > field.Length ? rest.Substring(field.Length + 1) : "";
        }
        float value;
        bool slider = false;
        foreach (GUI.Drawn d in GUI.screen)
        {
            slider |= d.Kind == "Slider" && ((d.Name ?? d.LabelBefore ?? "").IndexOf(field, StringComparison.OrdinalIgnoreCase) >= 0);
        }
        if (slider && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        {
            GUI.SetSlider(field, value);
        }
        else
        {
            GUI.Type(field, text);
        }
        RunUntilScreenChanges();
    }

    // A key when the name parses as a KeyCode (mouse buttons too), else a virtual button.
    static void SetButtonOrKey(string name, bool down)
    {
        KeyCode key;
        try
        {
            key = Input.KeyFromName(name);
        }
        catch (ArgumentException)
        {
            Input.SetButton(name, down);
            return;
        }
        Input.SetKey(key, down);
    }

    // Puts the mouse on the screen point of the object's collider centre (or its position).
    static void Point(string objectName)
    {
        GameObject go = GameObject.Find(objectName);
        if (go == null)
        {
            Console.WriteLine("[Host] point: no active object named " + objectName);
            return;
        }
        Camera cam = Camera.main;
        if (cam == null)
        {
            Console.WriteLine("[Host] point: no main camera");
            return;
        }
        Collider col = go.collider;
        Vector3 world = col != null ? col.bounds.center : go.transform.position;
        Vector3 screen = cam.WorldToScreenPoint(world);
        Input.SetMousePosition(new Vector3(screen.x, screen.y, 0f));
        Console.WriteLine("[Host] mouse at " + screen.x.ToString("0", CultureInfo.InvariantCulture) + " " + screen.y.ToString("0", CultureInfo.InvariantCulture) + " (" + objectName + ")");
    }

    // wait TEXT [S]: frames until the screen shows TEXT, up to S simulated seconds (default 30).
    static void Wait(string rest)
    {
        string text = rest;
        float limit = 30f;
        int cut = rest.LastIndexOf(' ');
        float parsed;
        if (cut > 0 && float.TryParse(rest.Substring(cut + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
        {
            text = rest.Substring(0, cut).Trim();
            limit = parsed;
        }
        float waited = 0f;
        while (!GUI.ScreenShows(text))
        {
            if (waited >= limit || Engine.deltaTime <= 0f)
            {
                Console.WriteLine("[Host] wait: \"" + text + "\" not shown after " + limit.ToString("0.##", CultureInfo.InvariantCulture) + " s (timed out)");
                return;
            }
            Engine.Frame();
            waited += Engine.deltaTime;
        }
        Console.WriteLine("[Host] wait: \"" + text + "\" shown after " + waited.ToString("0.00", CultureInfo.InvariantCulture) + " s");
    }
}
