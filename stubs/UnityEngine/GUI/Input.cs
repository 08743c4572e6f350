// Stand-in for UnityEngine.Input (Unity 4): an input device the host drives.
// The host sets buttons (by the names src reads, e.g. "Fire1", "Jump"), keys, axes, the mouse
// position and mouse buttons; changes take effect at the next Input.NextFrame() (the core calls it
// at the start of each frame). Down/Up queries are true for the one frame after a change; a key
// change also queues a KeyDown/KeyUp Event that the GUI hands to OnGUI as Event.current.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Input
    {
        enum Device
        {
            Button,
            Key,
            Mouse
        }

        struct Change
        {
            public Device device;
            public string id;
            public bool down;
        }

        static readonly List<Change> s_Queue = new List<Change>();
        static readonly HashSet<string> s_Held = new HashSet<string>();
        static readonly HashSet<string> s_Down = new HashSet<string>();
        static readonly HashSet<string> s_Up = new HashSet<string>();
        static readonly Dictionary<string, float> s_PendingAxes = new Dictionary<string, float>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static readonly Queue<Event> s_Events = new Queue<Event>();
        static Vector3 s_PendingMouse;
        static Vector3 s_Mouse;
        static string s_InputString = "";

        // ---- what the game reads ----

        public static bool GetButton(string buttonName)
        {
            return s_Held.Contains("b:" + buttonName) || ByKey(buttonName, s_Held) || AxisValue(buttonName) != 0f;
        }

        public static bool GetButtonDown(string buttonName)
        {
            return s_Down.Contains("b:" + buttonName) || ByKey(buttonName, s_Down);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return s_Up.Contains("b:" + buttonName) || ByKey(buttonName, s_Up);
        }

        // The project's Input Manager: a virtual button also follows its positive key.
        static readonly Dictionary<string, KeyCode> s_ButtonKeys = new Dictionary<string, KeyCode>();

        static bool ByKey(string buttonName, HashSet<string> set)
        {
            KeyCode key;
            return s_ButtonKeys.TryGetValue(buttonName, out key) && set.Contains(KeyId(key));
        }

        // A set axis value, else 1 while a button of that name is held (as for "Jump" or "Sprint").
        public static float GetAxis(string axisName)
        {
            float v = AxisValue(axisName);
            if (v == 0f && s_Held.Contains("b:" + axisName))
            {
                return 1f;
            }
            return v;
        }

        public static bool GetMouseButton(int button)
        {
            return s_Held.Contains("m:" + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return s_Down.Contains("m:" + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return s_Up.Contains("m:" + button);
        }

        public static Vector3 mousePosition
        {
            get { return s_Mouse; }
        }

        // Any key, button or mouse button held.
        public static bool anyKey
        {
            get { return s_Held.Count > 0; }
        }

        // ---- what the host sets ----

        public static void SetButtonKey(string name, KeyCode key)
        {
            s_ButtonKeys[name] = key;
        }

        public static void SetButton(string name, bool down)
        {
            Enqueue(Device.Button, "b:" + name, down);
        }

        public static void SetKey(KeyCode key, bool down)
        {
            if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6)
            {
                SetMouseButton(key - KeyCode.Mouse0, down);
                return;
            }
            Enqueue(Device.Key, KeyId(key), down);
        }

        // A key press: GetKeyDown and a KeyDown event at the next frame, GetKeyUp and a KeyUp
        // event at the frame after.
        public static void PressKey(KeyCode key)
        {
            SetKey(key, true);
            SetKey(key, false);
        }

        public static void SetAxis(string name, float value)
        {
            s_PendingAxes[name] = value;
        }

        public static void SetMousePosition(Vector3 position)
        {
            s_PendingMouse = position;
        }

        public static void SetMouseButton(int button, bool down)
        {
            Enqueue(Device.Mouse, "m:" + button, down);
        }

        // "a", "space", "return", "left shift", "up", "f1", "[0]", "mouse 0", or a KeyCode name.
        public static KeyCode KeyFromName(string name)
        {
            string n = (name ?? "").Trim().ToLowerInvariant();
            if (n.Length == 1)
            {
                char c = n[0];
                if (c >= 'a' && c <= 'z')
                {
                    return (KeyCode)c;
                }
                if (c >= '0' && c <= '9')
                {
                    return KeyCode.Alpha0 + (c - '0');
                }
                if (c == ' ')
                {
                    return KeyCode.Space;
                }
                if (Enum.IsDefined(typeof(KeyCode), (int)c))
                {
                    return (KeyCode)c;
                }
            }
            if (n.Length == 3 && n[0] == '[' && n[2] == ']' && n[1] >= '0' && n[1] <= '9')
            {
                return KeyCode.Keypad0 + (n[1] - '0');
            }
            switch (n)
            {
                case "space": return KeyCode.Space;
                case "return": return KeyCode.Return;
                case "enter": return KeyCode.KeypadEnter;
                case "escape": return KeyCode.Escape;
                case "tab": return KeyCode.Tab;
                case "backspace": return KeyCode.Backspace;
                case "delete": return KeyCode.Delete;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "left shift": return KeyCode.LeftShift;
                case "right shift": return KeyCode.RightShift;
                case "left ctrl": return KeyCode.LeftControl;
                case "right ctrl": return KeyCode.RightControl;
                case "left alt": return KeyCode.LeftAlt;
                case "right alt": return KeyCode.RightAlt;
                case "page up": return KeyCode.PageUp;
                case "page down": return KeyCode.PageDown;
                case "home": return KeyCode.Home;
                case "end": return KeyCode.End;
                case "insert": return KeyCode.Insert;
            }
            if (n.StartsWith("mouse ") && int.TryParse(n.Substring(6), out int m) && m >= 0 && m <= 6)
            {
                return KeyCode.Mouse0 + m;
            }
            KeyCode k;
            if (Enum.TryParse(name, true, out k))
            {
                return k;
            }
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        // ---- engine side ----

        // Applies the host's changes: axes and the mouse position take their latest values; queued
        // button/key/mouse changes are applied in order, but a second change of the same control
        // waits for the next frame (later changes of it wait too), so that each press is seen.
        internal static void NextFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
            s_InputString = "";
            foreach (KeyValuePair<string, float> kv in s_PendingAxes)
            {
                s_Axes[kv.Key] = kv.Value;
            }
            s_Mouse = s_PendingMouse;
            HashSet<string> touched = new HashSet<string>();
            List<Change> later = new List<Change>();
            foreach (Change c in s_Queue)
            {
                if (!touched.Add(c.id))
                {
                    later.Add(c);
                    continue;
                }
                if (c.down && s_Held.Add(c.id))
                {
                    s_Down.Add(c.id);
                    if (c.device == Device.Key)
                    {
                        KeyCode key = (KeyCode)int.Parse(c.id.Substring(2));
                        char ch = CharOf(key);
                        if (ch != '\0')
                        {
                            s_InputString += ch;
                        }
                        s_Events.Enqueue(new Event(EventType.KeyDown, key, ch));
                    }
                }
                else if (!c.down && s_Held.Remove(c.id))
                {
                    s_Up.Add(c.id);
                    if (c.device == Device.Key)
                    {
                        KeyCode key = (KeyCode)int.Parse(c.id.Substring(2));
                        s_Events.Enqueue(new Event(EventType.KeyUp, key, '\0'));
                    }
                }
            }
            s_Queue.Clear();
            s_Queue.AddRange(later);
        }

        // The next queued key event for this frame's OnGUI pass, or null.
        internal static Event TakeEvent()
        {
            return s_Events.Count > 0 ? s_Events.Dequeue() : null;
        }

        internal static void ResetState()
        {
            s_Queue.Clear();
            s_Held.Clear();
            s_Down.Clear();
            s_Up.Clear();
            s_Axes.Clear();
            s_PendingAxes.Clear();
            s_Events.Clear();
            s_Mouse = Vector3.zero;
            s_PendingMouse = Vector3.zero;
            s_InputString = "";
        }

        static void Enqueue(Device device, string id, bool down)
        {
            Change c = new Change();
            c.device = device;
            c.id = id;
            c.down = down;
            s_Queue.Add(c);
        }

        static float AxisValue(string name)
        {
            float v;
            return s_Axes.TryGetValue(name, out v) ? v : 0f;
        }

        static string KeyId(KeyCode key)
        {
            if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6)
            {
                return "m:" + (key - KeyCode.Mouse0);
            }
            return "k:" + (int)key;
        }

        static char CharOf(KeyCode key)
        {
            int k = (int)key;
            if (k == (int)KeyCode.Return || k == (int)KeyCode.KeypadEnter)
            {
                return '\n';
            }
            if (k == (int)KeyCode.Backspace)
            {
                return '\b';
            }
            if (k >= 32 && k < 127)
            {
                return (char)k;
            }
            if (k >= (int)KeyCode.Keypad0 && k <= (int)KeyCode.Keypad9)
            {
                return (char)('0' + (k - (int)KeyCode.Keypad0));
            }
            return '\0';
        }
    }
}
