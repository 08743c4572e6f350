// Stand-in for UnityEngine.GUI (Unity 4), part 2: the recorded "screen" and the host's requests.
// Every control drawn in a frame's OnGUI pass is recorded (kind, text, window); after EndFrame
// that record is the screen (GUI.screen, GUI.ScreenText()). The host asks for input with Click,
// Type, SetSlider and Hover; the matching control returns it in the next frame's OnGUI pass.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public partial class GUI
    {
        // One control drawn in a frame.
        public sealed class Drawn
        {
            // Label, Box, Button, RepeatButton, Toggle, TextField, PasswordField, TextArea,
            // Slider, Grid (a SelectionGrid cell), Toolbar (a cell), Window (its title), Texture.
            public string Kind { get; internal set; }
            // The control's text (a field's content, an image-only control's "<image name>").
            public string Text { get; internal set; }
            // Title of the window the control is in (innermost), or null.
            public string Window { get; internal set; }
            // How many windows it is nested in.
            public int Depth { get; internal set; }
            // Screen rect (layout controls get a rough one).
            public Rect Rect { get; internal set; }
            // The name given by SetNextControlName, or null.
            public string Name { get; internal set; }
            // Toggle: "on"/"off"; Slider: the value; Grid/Toolbar: "selected" for the chosen cell.
            public string Value { get; internal set; }
            public string Tooltip { get; internal set; }
            public string Style { get; internal set; }
            // False when drawn while GUI.enabled was false.
            public bool Enabled { get; internal set; }
            // For a control without text: the Label drawn just before it, or just after it.
            public string LabelBefore { get; internal set; }
            public string LabelAfter { get; internal set; }

            internal string ownText;
            internal string imageName;
            internal int clickOrdinal = -1;

            public string Line()
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(' ', Depth * 2);
                sb.Append('[').Append(Kind);
                if (Kind == "Toggle")
                {
                    sb.Append(' ').Append(Value);
                }
                else if ((Kind == "Grid" || Kind == "Toolbar") && Value != null)
                {
                    sb.Append('*');
                }
                if (Name != null && IsTextInput(Kind))
                {
                    sb.Append(" \"").Append(Name).Append('"');
                }
                if (!Enabled)
                {
                    sb.Append(" disabled");
                }
                sb.Append("] ");
                if (Kind == "Slider")
                {
                    sb.Append(Value);
                    if (LabelBefore != null)
                    {
                        sb.Append(" (").Append(LabelBefore).Append(')');
                    }
                }
                else if (Text.Length == 0 && IsClickable(Kind) && (LabelBefore ?? LabelAfter) != null)
                {
                    sb.Append('(').Append(Kind == "Toggle" ? LabelBefore ?? LabelAfter : LabelAfter ?? LabelBefore).Append(')');
                }
                else
                {
                    sb.Append(Text);
                }
                return sb.ToString();
            }

            public override string ToString()
            {
                return Line().TrimStart();
            }
        }

        enum Ask
        {
            Click,
            Type,
            Slider,
        }

        sealed class Request
        {
            public Ask ask;
            public string key;
            public string text;
            public float value;
            public bool active;
            public int framesSeen;
            // For a click resolved against the last screen: the clickable's ordinal and own text.
            public int ordinal = -1;
            public string ordinalText;
        }

        const int RequestFrames = 3;

        static List<Drawn> s_Drawing = new List<Drawn>();
        static List<Drawn> s_Screen = new List<Drawn>();
        static readonly List<Request> s_Requests = new List<Request>();
        static string s_Hover;
        static string s_LastLabel;
        static int s_ClickOrdinal;

        // What the last finished frame drew.
        public static IReadOnlyList<Drawn> screen
        {
            get { return s_Screen; }
        }

        // The screen, one line per control, e.g. "[Button] Create Server"; window contents indented.
        public static string ScreenText()
        {
            StringBuilder sb = new StringBuilder();
            foreach (Drawn d in s_Screen)
            {
                sb.Append(d.Line()).Append('\n');
            }
            return sb.ToString();
        }

        // True when some control on the screen shows the text (case-insensitive, part of a line).
        public static bool ScreenShows(string text)
        {
            foreach (Drawn d in s_Screen)
            {
                if (d.Line().IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        // Next frame, the first button/toggle/grid or toolbar cell whose text equals `text` (else
        // contains it, case-insensitive) is clicked. A control without text answers to the label
        // drawn next to it. Dropped after a few frames without a match.
        public static void Click(string text)
        {
            Request r = new Request();
            r.ask = Ask.Click;
            r.key = text ?? "";
            Resolve(r);
            s_Requests.Add(r);
        }

        // Next frame, the text field named `field` (SetNextControlName), or else the first one drawn
        // right after a Label showing `field`, returns `text` once and takes the keyboard focus.
        public static void Type(string field, string text)
        {
            Request r = new Request();
            r.ask = Ask.Type;
            r.key = field ?? "";
            r.text = text ?? "";
            s_Requests.Add(r);
        }

        // Next frame, the slider drawn right after a Label showing `label` (or named so) returns value.
        public static void SetSlider(string label, float value)
        {
            Request r = new Request();
            r.ask = Ask.Slider;
            r.key = label ?? "";
            r.value = value;
            s_Requests.Add(r);
        }

        // Puts the mouse over the control matching `text` (as for Click) from now on: drawing it
        // sets GUI.tooltip to its tooltip. Null moves the mouse away.
        public static void Hover(string text)
        {
            s_Hover = text;
        }

        // ---- engine side ----

        internal static void BeginFrame()
        {
            s_Drawing = new List<Drawn>();
            s_LastLabel = null;
            s_ClickOrdinal = 0;
            s_NextName = null;
            s_Clips.Clear();
            s_Skin = null;
            s_Color = Color.white;
            enabled = true;
            changed = false;
            tooltip = "";
            GUILayoutUtility.ResetFrame(Screen.width);
            foreach (Request r in s_Requests)
            {
                r.active = true;
            }
            Event.current = Input.TakeEvent() ?? new Event();
        }

        internal static void EndFrame()
        {
            s_Screen = s_Drawing;
            for (int i = s_Requests.Count - 1; i >= 0; i--)
            {
                Request r = s_Requests[i];
                if (!r.active)
                {
                    continue;
                }
                r.framesSeen++;
                r.ordinal = -1;
                if (r.framesSeen >= RequestFrames)
                {
                    s_Requests.RemoveAt(i);
                    Console.WriteLine("[GUI] " + Describe(r) + " matched nothing on screen; dropped");
                }
            }
            s_Clips.Clear();
            s_NextName = null;
            Event.current = new Event();
        }

        internal static void ResetState()
        {
            s_Drawing = new List<Drawn>();
            s_Screen = new List<Drawn>();
            s_Requests.Clear();
            s_Hover = null;
            s_Focused = null;
            s_NextName = null;
            s_Clips.Clear();
            s_Skin = null;
            s_DefaultSkin = null;
            s_Color = Color.white;
            depth = 0;
            enabled = true;
            changed = false;
            tooltip = "";
            GUILayoutUtility.ResetFrame(Screen.width);
            Event.current = new Event();
        }

        static string Describe(Request r)
        {
            switch (r.ask)
            {
                case Ask.Click: return "click \"" + r.key + "\"";
                case Ask.Type: return "type \"" + r.key + "\"";
                default: return "slider \"" + r.key + "\"";
            }
        }

        static bool IsClickable(string kind)
        {
            return kind == "Button" || kind == "RepeatButton" || kind == "Toggle" || kind == "Grid" || kind == "Toolbar";
        }

        static bool IsTextInput(string kind)
        {
            return kind == "TextField" || kind == "PasswordField" || kind == "TextArea";
        }

        // 3: same text, 2: same ignoring case, 1: contains ignoring case, 0: no match.
        static int Level(string have, string want)
        {
            if (have == null)
            {
                return 0;
            }
            if (have == want)
            {
                return 3;
            }
            if (want.Length == 0 || have.Length == 0)
            {
                return 0;
            }
            if (string.Equals(have, want, StringComparison.OrdinalIgnoreCase))
            {
                return 2;
            }
            return have.IndexOf(want, StringComparison.OrdinalIgnoreCase) >= 0 ? 1 : 0;
        }

        // How well a clickable answers to `want`: its own text, image name, or neighbouring label.
        static int ClickLevel(Drawn d, string want, bool withLabelAfter)
        {
            int best = Level(d.ownText, want);
            if (d.ownText.Length == 0)
            {
                if (d.imageName != null)
                {
                    best = Math.Max(best, Math.Max(Level(d.imageName, want), Level("<" + d.imageName + ">", want)));
                }
                else
                {
                    best = Math.Max(best, Level(d.LabelBefore, want));
                    if (withLabelAfter)
                    {
                        best = Math.Max(best, Level(d.LabelAfter, want));
                    }
                }
            }
            return best;
        }

        // Picks the target of a click on the screen the host sees now (best match, first drawn).
        static void Resolve(Request r)
        {
            int bestLevel = 0;
            foreach (Drawn d in s_Screen)
            {
                if (d.clickOrdinal < 0)
                {
                    continue;
                }
                int level = ClickLevel(d, r.key, true);
                if (level > bestLevel)
                {
                    bestLevel = level;
                    r.ordinal = d.clickOrdinal;
                    r.ordinalText = d.ownText;
                }
            }
        }

        static Drawn Record(string kind, GUIContent content, GUIStyle style, Rect local, string value)
        {
            Drawn d = new Drawn();
            d.Kind = kind;
            d.ownText = content != null ? content.text ?? "" : "";
            d.imageName = content != null && (object)content.image != null ? content.image.name : null;
            d.Text = content != null ? content.Shown : "";
            d.Tooltip = content != null ? content.tooltip : "";
            d.Style = style != null ? style.name : null;
            d.Value = value;
            d.Enabled = enabled;
            float ox, oy;
            ClipOffset(out ox, out oy);
            d.Rect = new Rect(local.x + ox, local.y + oy, local.width, local.height);
            Clip w = InnermostWindow();
            if (w != null)
            {
                d.Window = w.title;
                d.Depth = w.windowDepth;
            }
            if (kind == "Label")
            {
                if (s_Drawing.Count > 0)
                {
                    Drawn prev = s_Drawing[s_Drawing.Count - 1];
                    if (prev.clickOrdinal >= 0 && prev.ownText.Length == 0 && prev.imageName == null
                        && prev.LabelAfter == null && d.ownText.Length > 0)
                    {
                        prev.LabelAfter = d.ownText;
                    }
                }
                s_LastLabel = d.ownText.Length > 0 ? d.ownText : null;
            }
            else if (kind != "Texture" && kind != "Window")
            {
                d.LabelBefore = s_LastLabel;
                s_LastLabel = null;
            }
            if (kind != "Label" && kind != "Box" && kind != "Texture" && kind != "Window")
            {
                d.Name = s_NextName;
                s_NextName = null;
            }
            if (IsClickable(kind))
            {
                d.clickOrdinal = s_ClickOrdinal++;
            }
            if (s_Hover != null && d.Tooltip.Length > 0 && (kind == "Label" || kind == "Box" || IsClickable(kind))
                && ClickLevel(d, s_Hover, false) > 0)
            {
                tooltip = d.Tooltip;
            }
            s_Drawing.Add(d);
            return d;
        }

        // Whether a pending click goes to this control (consuming the request).
        static bool TakeClick(Drawn d)
        {
            if (!d.Enabled)
            {
                return false;
            }
            foreach (Request r in s_Requests)
            {
                if (!r.active || r.ask != Ask.Click)
                {
                    continue;
                }
                bool hit;
                if (r.ordinal >= 0)
                {
                    hit = d.clickOrdinal == r.ordinal && d.ownText == r.ordinalText;
                }
                else
                {
                    hit = ClickLevel(d, r.key, false) >= (r.framesSeen > 0 ? 1 : 2);
                }
                if (hit)
                {
                    s_Requests.Remove(r);
                    changed = true;
                    return true;
                }
            }
            return false;
        }

        // A typed text (Ask.Type) or slider value (Ask.Slider) for this control, if one is pending.
        static bool TakeInput(Drawn d, Ask ask, out Request taken)
        {
            taken = null;
            if (!d.Enabled)
            {
                return false;
            }
            foreach (Request r in s_Requests)
            {
                if (!r.active || r.ask != ask)
                {
                    continue;
                }
                if (Level(d.Name, r.key) >= 2 || Level(d.LabelBefore, r.key) >= 1)
                {
                    s_Requests.Remove(r);
                    changed = true;
                    taken = r;
                    return true;
                }
            }
            return false;
        }
    }
}
