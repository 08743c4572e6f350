// Stand-in for UnityEngine.GUI (Unity 4), part 1: the immediate-mode controls and GUI state.
// Nothing is drawn: each control is recorded (see GUI.Screen.cs) and returns what the host asked
// for (a click, a typed text, a slider value), else its unchanged value. Windows call their
// function at once with the window id.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class GUI
    {
        public delegate void WindowFunction(int id);

        // A group, area, scroll view or window: controls inside are placed relative to it.
        sealed class Clip
        {
            public float x;
            public float y;
            public bool window;
            public string title;
            public int windowDepth;
        }

        static readonly List<Clip> s_Clips = new List<Clip>();
        static GUISkin s_Skin;
        static GUISkin s_DefaultSkin;
        static Color s_Color = Color.white;
        static string s_NextName;
        static string s_Focused;

        public static Color color
        {
            get { return s_Color; }
            set { s_Color = value; }
        }

        public static int depth { get; set; }

        public static bool enabled { get; set; } = true;

        /// <summary>
        /// No control in this stub sets this flag, so it keeps whatever was last assigned. In
        /// Unity, a control that changes its value, such as a flipped toggle, typed text or a moved
        /// slider, sets it to true.
        /// </summary>
        public static bool changed { get; set; }

        /// <summary>
        /// Nothing here fills this from the controls' GUIContent tooltips, so it only holds what
        /// callers assign. In Unity it holds the tooltip of the control under the mouse or with
        /// keyboard focus.
        /// </summary>
        public static string tooltip { get; set; } = "";

        // The skin set in this OnGUI pass, else a plain default skin.
        public static GUISkin skin
        {
            get
            {
                if ((object)s_Skin != null)
                {
                    return s_Skin;
                }
                if ((object)s_DefaultSkin == null)
                {
                    s_DefaultSkin = new GUISkin();
                    s_DefaultSkin.name = "Default";
                }
                return s_DefaultSkin;
            }
            set { s_Skin = value; }
        }

        // ---- focus ----

        public static void SetNextControlName(string name)
        {
            s_NextName = name;
        }

        public static string GetNameOfFocusedControl()
        {
            return s_Focused ?? "";
        }

        public static void FocusControl(string name)
        {
            s_Focused = name;
        }

        /// <summary>
        /// This does nothing in this stub, unlike Unity, which raises the given window above the
        /// other floating windows.
        /// </summary>
        public static void BringWindowToFront(int windowID)
        {
        }

        /// <summary>
        /// This does nothing in this stub, unlike Unity, which takes keyboard focus away from all
        /// windows.
        /// </summary>
        public static void UnfocusWindow()
        {
        }

        // ---- labels, boxes, textures ----

        public static void Label(Rect position, string text)
        {
            Label(position, new GUIContent(text), skin.label);
        }

        public static void Label(Rect position, Texture image)
        {
            Label(position, new GUIContent(image), skin.label);
        }

        public static void Label(Rect position, GUIContent content)
        {
            Label(position, content, skin.label);
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Label(position, new GUIContent(text), style);
        }

        public static void Label(Rect position, Texture image, GUIStyle style)
        {
            Label(position, new GUIContent(image), style);
        }

        public static void Label(Rect position, GUIContent content, GUIStyle style)
        {
            Record("Label", content, style, position, null);
        }

        public static void Box(Rect position, string text)
        {
            Box(position, new GUIContent(text), skin.box);
        }

        public static void Box(Rect position, Texture image)
        {
            Box(position, new GUIContent(image), skin.box);
        }

        public static void Box(Rect position, GUIContent content)
        {
            Box(position, content, skin.box);
        }

        public static void Box(Rect position, string text, GUIStyle style)
        {
            Box(position, new GUIContent(text), style);
        }

        public static void Box(Rect position, Texture image, GUIStyle style)
        {
            Box(position, new GUIContent(image), style);
        }

        public static void Box(Rect position, GUIContent content, GUIStyle style)
        {
            Record("Box", content, style, position, null);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            DrawTexture(position, image, ScaleMode.StretchToFill, true, 0f);
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
        {
            DrawTexture(position, image, scaleMode, alphaBlend, 0f);
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
        {
            if ((object)image == null)
            {
                Debug.LogError("Texture is null");
                return;
            }
            // scaleMode, alphaBlend and imageAspect are ignored here, and only the texture's name
            // is recorded. Unity uses them to fit the image into the rect and to blend it.
            Drawn d = Record("Texture", new GUIContent(image.name), null, position, null);
        }

        // ---- buttons ----

        public static bool Button(Rect position, string text)
        {
            return Button(position, new GUIContent(text), skin.button);
        }

        public static bool Button(Rect position, Texture image)
        {
            return Button(position, new GUIContent(image), skin.button);
        }

        public static bool Button(Rect position, GUIContent content)
        {
            return Button(position, content, skin.button);
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            return Button(position, new GUIContent(text), style);
        }

        public static bool Button(Rect position, Texture image, GUIStyle style)
        {
            return Button(position, new GUIContent(image), style);
        }

        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            return TakeClick(Record("Button", content, style, position, null));
        }

        public static bool RepeatButton(Rect position, string text)
        {
            return RepeatButton(position, new GUIContent(text), skin.button);
        }

        public static bool RepeatButton(Rect position, Texture image)
        {
            return RepeatButton(position, new GUIContent(image), skin.button);
        }

        public static bool RepeatButton(Rect position, GUIContent content)
        {
            return RepeatButton(position, content, skin.button);
        }

        public static bool RepeatButton(Rect position, string text, GUIStyle style)
        {
            return RepeatButton(position, new GUIContent(text), style);
        }

        public static bool RepeatButton(Rect position, Texture image, GUIStyle style)
        {
            return RepeatButton(position, new GUIContent(image), style);
        }

        public static bool RepeatButton(Rect position, GUIContent content, GUIStyle style)
        {
            return TakeClick(Record("RepeatButton", content, style, position, null));
        }

        // ---- toggles, grids, toolbars ----

        public static bool Toggle(Rect position, bool value, string text)
        {
            return Toggle(position, value, new GUIContent(text), skin.toggle);
        }

        public static bool Toggle(Rect position, bool value, Texture image)
        {
            return Toggle(position, value, new GUIContent(image), skin.toggle);
        }

        public static bool Toggle(Rect position, bool value, GUIContent content)
        {
            return Toggle(position, value, content, skin.toggle);
        }

        public static bool Toggle(Rect position, bool value, string text, GUIStyle style)
        {
            return Toggle(position, value, new GUIContent(text), style);
        }

        public static bool Toggle(Rect position, bool value, Texture image, GUIStyle style)
        {
            return Toggle(position, value, new GUIContent(image), style);
        }

        public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style)
        {
            return DoToggle(position, value, content, style);
        }

        internal static bool DoToggle(Rect position, bool value, GUIContent content, GUIStyle style)
        {
            Drawn d = Record("Toggle", content, style, position, value ? "on" : "off");
            return TakeClick(d) ? !value : value;
        }

        public static int Toolbar(Rect position, int selected, string[] texts)
        {
            return Toolbar(position, selected, Contents(texts), skin.button);
        }

        public static int Toolbar(Rect position, int selected, Texture[] images)
        {
            return Toolbar(position, selected, Contents(images), skin.button);
        }

        public static int Toolbar(Rect position, int selected, GUIContent[] content)
        {
            return Toolbar(position, selected, content, skin.button);
        }

        public static int Toolbar(Rect position, int selected, string[] texts, GUIStyle style)
        {
            return Toolbar(position, selected, Contents(texts), style);
        }

        public static int Toolbar(Rect position, int selected, Texture[] images, GUIStyle style)
        {
            return Toolbar(position, selected, Contents(images), style);
        }

        public static int Toolbar(Rect position, int selected, GUIContent[] contents, GUIStyle style)
        {
            int n = contents != null ? contents.Length : 0;
            return DoCells("Toolbar", position, selected, contents, Mathf.Max(1, n), style);
        }

        // Records one cell per content (laid out xCount to a row in the rect); returns the clicked
        // cell's index, else `selected`.
        internal static int DoCells(string kind, Rect position, int selected, GUIContent[] contents, int xCount, GUIStyle style)
        {
            if (contents == null || contents.Length == 0)
            {
                return selected;
            }
            xCount = Mathf.Max(1, xCount);
            int rows = (contents.Length + xCount - 1) / xCount;
            float w = position.width / xCount;
            float h = position.height / rows;
            int result = selected;
            for (int i = 0; i < contents.Length; i++)
            {
                Rect cell = new Rect(position.x + (i % xCount) * w, position.y + (i / xCount) * h, w, h);
                Drawn d = Record(kind, contents[i], style, cell, i == selected ? "selected" : null);
                if (TakeClick(d))
                {
                    result = i;
                }
            }
            return result;
        }

        internal static GUIContent[] Contents(string[] texts)
        {
            if (texts == null)
            {
                return new GUIContent[0];
            }
            GUIContent[] c = new GUIContent[texts.Length];
            for (int i = 0; i < texts.Length; i++)
            {
                c[i] = new GUIContent(texts[i]);
            }
            return c;
        }

        internal static GUIContent[] Contents(Texture[] images)
        {
            if (images == null)
            {
                return new GUIContent[0];
            }
            GUIContent[] c = new GUIContent[images.Length];
            for (int i = 0; i < images.Length; i++)
            {
                c[i] = new GUIContent(images[i]);
            }
            return c;
        }

        // ---- text input ----

        public static string TextField(Rect position, string text)
        {
            return DoText("TextField", position, text, -1, skin.textField, '\0');
        }

        public static string TextField(Rect position, string text, int maxLength)
        {
            return DoText("TextField", position, text, maxLength, skin.textField, '\0');
        }

        public static string TextField(Rect position, string text, GUIStyle style)
        {
            return DoText("TextField", position, text, -1, style, '\0');
        }

        public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
        {
            return DoText("TextField", position, text, maxLength, style, '\0');
        }

        public static string PasswordField(Rect position, string password, char maskChar)
        {
            return DoText("PasswordField", position, password, -1, skin.textField, maskChar);
        }

        public static string PasswordField(Rect position, string password, char maskChar, int maxLength)
        {
            return DoText("PasswordField", position, password, maxLength, skin.textField, maskChar);
        }

        public static string PasswordField(Rect position, string password, char maskChar, GUIStyle style)
        {
            return DoText("PasswordField", position, password, -1, style, maskChar);
        }

        public static string PasswordField(Rect position, string password, char maskChar, int maxLength, GUIStyle style)
        {
            return DoText("PasswordField", position, password, maxLength, style, maskChar);
        }

        public static string TextArea(Rect position, string text)
        {
            return DoText("TextArea", position, text, -1, skin.textArea, '\0');
        }

        public static string TextArea(Rect position, string text, int maxLength)
        {
            return DoText("TextArea", position, text, maxLength, skin.textArea, '\0');
        }

        public static string TextArea(Rect position, string text, GUIStyle style)
        {
            return DoText("TextArea", position, text, -1, style, '\0');
        }

        public static string TextArea(Rect position, string text, int maxLength, GUIStyle style)
        {
            return DoText("TextArea", position, text, maxLength, style, '\0');
        }

        // Records the field; a pending GUI.Type for it replaces the text (cut to maxLength) and
        // gives it the keyboard focus.
        internal static string DoText(string kind, Rect position, string text, int maxLength, GUIStyle style, char mask)
        {
            text = text ?? "";
            string shown = mask != '\0' ? new string(mask, text.Length) : text;
            Drawn d = Record(kind, new GUIContent(shown), style, position, null);
            Request r;
            if (TakeInput(d, Ask.Type, out r))
            {
                text = r.text;
                if (maxLength >= 0 && text.Length > maxLength)
                {
                    text = text.Substring(0, maxLength);
                }
                d.Text = mask != '\0' ? new string(mask, text.Length) : text;
                s_Focused = d.Name ?? "";
            }
            return text;
        }

        // Records the slider ("value (min..max)"); a pending GUI.SetSlider for it gives its value,
        // kept within the slider's range.
        internal static float DoSlider(Rect position, float value, float start, float end, GUIStyle style)
        {
            Drawn d = Record("Slider", new GUIContent(""), style, position, null);
            Request r;
            if (TakeInput(d, Ask.Slider, out r))
            {
                value = Mathf.Clamp(r.value, Mathf.Min(start, end), Mathf.Max(start, end));
            }
            d.Value = Num(value) + " [" + Num(start) + ".." + Num(end) + "]";
            d.Text = Num(value);
            return value;
        }

        static string Num(float v)
        {
            return v.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture);
        }

        // ---- groups, scroll views, windows ----

        public static void BeginGroup(Rect position)
        {
            // Only the group's corner is kept, as the offset for the controls inside it. Its width
            // and height are dropped, so nothing is clipped to the group as Unity does.
            PushClip(position.x, position.y, null);
        }

        public static void EndGroup()
        {
            PopClip();
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            return Window(id, clientRect, func, new GUIContent(text), skin.window);
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, Texture image)
        {
            return Window(id, clientRect, func, new GUIContent(image), skin.window);
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content)
        {
            return Window(id, clientRect, func, content, skin.window);
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
        {
            return Window(id, clientRect, func, new GUIContent(text), style);
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, Texture image, GUIStyle style)
        {
            return Window(id, clientRect, func, new GUIContent(image), style);
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent title, GUIStyle style)
        {
            DoWindow(id, clientRect, func, title, style, clientRect.width);
            // The rect comes back exactly as given, so a window never moves here. In Unity the
            // returned rect can differ once the user drags the window.
            return clientRect;
        }

        // Records the window title, runs the window function at once (its controls placed and
        // recorded inside the window) and returns the size its layout content took.
        internal static Vector2 DoWindow(int id, Rect rect, WindowFunction func, GUIContent title, GUIStyle style, float width)
        {
            Record("Window", title, style, rect, null);
            PushClip(rect.x, rect.y, title != null ? title.Shown : "");
            GUILayoutUtility.BeginRoot(6f, 20f, Mathf.Max(0f, width - 12f));
            int clips = s_Clips.Count;
            Vector2 size;
            try
            {
                if (func != null)
                {
                    func(id);
                }
            }
            finally
            {
                while (s_Clips.Count > clips)
                {
                    PopClip();
                }
                size = GUILayoutUtility.EndRoot();
                PopClip();
            }
            return new Vector2(size.x + 12f, size.y + 26f);
        }

        // ---- clips ----

        internal static void PushClip(float x, float y, string windowTitle)
        {
            float ox, oy;
            ClipOffset(out ox, out oy);
            Clip c = new Clip();
            c.x = ox + x;
            c.y = oy + y;
            Clip w = InnermostWindow();
            c.windowDepth = w != null ? w.windowDepth : 0;
            if (windowTitle != null)
            {
                c.window = true;
                c.title = windowTitle;
                c.windowDepth++;
            }
            s_Clips.Add(c);
        }

        internal static void PopClip()
        {
            if (s_Clips.Count > 0)
            {
                s_Clips.RemoveAt(s_Clips.Count - 1);
            }
        }

        internal static void ClipOffset(out float x, out float y)
        {
            x = 0f;
            y = 0f;
            if (s_Clips.Count > 0)
            {
                Clip c = s_Clips[s_Clips.Count - 1];
                x = c.x;
                y = c.y;
            }
        }

        static Clip InnermostWindow()
        {
            for (int i = s_Clips.Count - 1; i >= 0; i--)
            {
                if (s_Clips[i].window)
                {
                    return s_Clips[i];
                }
            }
            return null;
        }
    }
}
