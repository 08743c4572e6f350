// The host's part (Unity's player and the web page around it), not the game: the web page's
// JavaScript that Application.ExternalCall reaches. AskForName is answered on the next frame (a page
// answers asynchronously) with SendMessage("MenuButtons", "SetName", name), the object whose
// ButtonControl asked; ChangeName(name) likewise, with the new name, which the page then keeps.
// Every call is logged as "[Page] fn(args)".
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Web
{
    static readonly Queue<Action> s_answers = new Queue<Action>();
    static string s_playerName;
    static bool s_hooked;

    public static void Open(string playerName)
    {
        s_playerName = playerName;
        s_answers.Clear();
        if (!s_hooked)
        {
            s_hooked = true;
            Engine.FrameStarting += DeliverAnswers;
            Engine.Resetting += () => s_answers.Clear();
        }
        Application.externalCallHandler = Call;
    }

    public static void Call(string fn, object[] args)
    {
        Console.WriteLine("[Page] " + fn + "(" + string.Join(", ", Array.ConvertAll(args ?? new object[0], a => a == null ? "null" : a.ToString())) + ")");
        if (fn == "ChangeName")
        {
            s_playerName = (string)args[0];
        }
        if (fn == "AskForName" || fn == "ChangeName")
        {
            string name = s_playerName;
            s_answers.Enqueue(() => SendToUnity("MenuButtons", "SetName", name));
        }
    }

    // The page's unity.SendMessage(objectName, method, value).
    public static void SendToUnity(string objectName, string method, object value)
    {
        GameObject target = GameObject.Find(objectName);
        if (target == null)
        {
            Debug.Log("SendMessage: object " + objectName + " not found!");
            return;
        }
        Console.WriteLine("[Page] SendMessage(" + objectName + ", " + method + ", " + value + ")");
        target.SendMessage(method, value);
    }

    static void DeliverAnswers()
    {
        while (s_answers.Count > 0)
        {
            s_answers.Dequeue()();
        }
    }
}
