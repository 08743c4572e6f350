// Stand-in for UnityEngine.GUILayout (Unity 4): the auto-laid-out controls. Each takes its rect
// from the rough layout in GUILayoutUtility and then behaves (and is recorded) like its GUI twin.
namespace UnityEngine
{
    public sealed class GUILayout
    {
        // ---- options ----

        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption(GUILayoutOption.Kind.Width, width);
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption(GUILayoutOption.Kind.Height, height);
        }

        public static GUILayoutOption MinWidth(float minWidth)
        {
            return new GUILayoutOption(GUILayoutOption.Kind.MinWidth, minWidth);
        }

        public static GUILayoutOption MaxWidth(float maxWidth)
        {
            return new GUILayoutOption(GUILayoutOption.Kind.MaxWidth, maxWidth);
        }

        public static GUILayoutOption MinHeight(float minHeight)
        {
            return new GUILayoutOption(GUILayoutOption.Kind.MinHeight, minHeight);
        }

        public static GUILayoutOption MaxHeight(float maxHeight)
        {
            return new GUILayoutOption(GUILayoutOption.Kind.MaxHeight, maxHeight);
        }

        // ---- layout helpers ----

        static Rect Layout(GUIContent content, GUIStyle style, GUILayoutOption[] options)
        {
            return Layout(content, style, options, 0f, 0f);
        }

        static Rect Layout(GUIContent content, GUIStyle style, GUILayoutOption[] options, float extraWidth, float minWidth)
        {
            GUIStyle s = style ?? GUIStyle.none;
            Vector2 size = s.CalcSize(content);
            return GUILayoutUtility.Place(Mathf.Max(minWidth, size.x + extraWidth), size.y, s.stretchWidth, options);
        }

        public static void Space(float pixels)
        {
            GUILayoutUtility.Space(pixels);
        }

        /// <summary>
        /// This adds nothing to the layout here, unlike Unity, which inserts a space that takes up
        /// whatever room is left over in the enclosing group.
        /// </summary>
        public static void FlexibleSpace()
        {
        }
        // ---- labels, boxes, buttons ----
        public static void Label(string text, params GUILayoutOption[] options)
        {
            GUI.Label(Layout(new GUIContent(text), GUI.skin.label, options), new GUIContent(text), GUI.skin.label);
        }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            GUI.Label(Layout(new GUIContent(text), style, options), new GUIContent(text), style);
        }
        public static void Label(Texture image, params GUILayoutOption[] options)
        {
            GUI.Label(Layout(new GUIContent(image), GUI.skin.label, options), new GUIContent(image), GUI.skin.label);
        }
        public static void Label(Texture image, GUIStyle style, params GUILayoutOption[] options)
        {
            GUI.Label(Layout(new GUIContent(image), style, options), new GUIContent(image), style);
        }
        public static void Label(GUIContent content, params GUILayoutOption[] options)
        {
            GUI.Label(Layout(content, GUI.skin.label, options), content, GUI.skin.label);
        }
        public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            GUI.Label(Layout(content, style, options), content, style);
        }
        public static void Box(string text, params GUILayoutOption[] options)
        {
            GUI.Box(Layout(new GUIContent(text), GUI.skin.box, options), new GUIContent(text), GUI.skin.box);
        }
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            GUI.Box(Layout(new GUIContent(text), style, options), new GUIContent(text), style);
        }
        public static void Box(Texture image, params GUILayoutOption[] options)
        {
            GUI.Box(Layout(new GUIContent(image), GUI.skin.box, options), new GUIContent(image), GUI.skin.box);
        }
        public static void Box(Texture image, GUIStyle style, params GUILayoutOption[] options)
        {
            GUI.Box(Layout(new GUIContent(image), style, options), new GUIContent(image), style);
        }
        public static void Box(GUIContent content, params GUILayoutOption[] options)
        {
            GUI.Box(Layout(content, GUI.skin.box, options), content, GUI.skin.box);
        }
        public static void Box(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            GUI.Box(Layout(content, style, options), content, style);
        }
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return GUI.Button(Layout(new GUIContent(text), GUI.skin.button, options), new GUIContent(text), GUI.skin.button);
        }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return GUI.Button(Layout(new GUIContent(text), style, options), new GUIContent(text), style);
        }
        public static bool Button(Texture image, params GUILayoutOption[] options)
        {
            return GUI.Button(Layout(new GUIContent(image), GUI.skin.button, options), new GUIContent(image), GUI.skin.button);
        }
        public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options)
        {
            return GUI.Button(Layout(new GUIContent(image), style, options), new GUIContent(image), style);
        }
        public static bool Button(GUIContent content, params GUILayoutOption[] options)
        {
            return GUI.Button(Layout(content, GUI.skin.button, options), content, GUI.skin.button);
        }
        public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            return GUI.Button(Layout(content, style, options), content, style);
        }
        public static bool RepeatButton(string text, params GUILayoutOption[] options)
        {
            return GUI.RepeatButton(Layout(new GUIContent(text), GUI.skin.button, options), new GUIContent(text), GUI.skin.button);
        }
        public static bool RepeatButton(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return GUI.RepeatButton(Layout(new GUIContent(text), style, options), new GUIContent(text), style);
        }
        public static bool RepeatButton(Texture image, params GUILayoutOption[] options)
        {
            return GUI.RepeatButton(Layout(new GUIContent(image), GUI.skin.button, options), new GUIContent(image), GUI.skin.button);
        }
        public static bool RepeatButton(Texture image, GUIStyle style, params GUILayoutOption[] options)
        {
            return GUI.RepeatButton(Layout(new GUIContent(image), style, options), new GUIContent(image), style);
        }
        public static bool RepeatButton(GUIContent content, params GUILayoutOption[] options)
        {
            return GUI.RepeatButton(Layout(content, GUI.skin.button, options), content, GUI.skin.button);
        }
        public static bool RepeatButton(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            return GUI.RepeatButton(Layout(content, style, options), content, style);
        }
        // ---- toggles ----
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            GUIContent c = new GUIContent(text);
            return GUI.DoToggle(Layout(c, GUI.skin.toggle, options, 16f, 16f), value, c, GUI.skin.toggle);
        }
        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options)
        {
            GUIContent c = new GUIContent(text);
            return GUI.DoToggle(Layout(c, style, options, 16f, 16f), value, c, style);
        }
        public static bool Toggle(bool value, Texture image, params GUILayoutOption[] options)
        {
            GUIContent c = new GUIContent(image);
            return GUI.DoToggle(Layout(c, GUI.skin.toggle, options, 16f, 16f), value, c, GUI.skin.toggle);
        }
        public static bool Toggle(bool value, Texture image, GUIStyle style, params GUILayoutOption[] options)
        {
            GUIContent c = new GUIContent(image);
            return GUI.DoToggle(Layout(c, style, options, 16f, 16f), value, c, style);
        }
        public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options)
        {
            GUIContent c = content;
            return GUI.DoToggle(Layout(c, GUI.skin.toggle, options, 16f, 16f), value, c, GUI.skin.toggle);
        }
        public static bool Toggle(bool value, GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            GUIContent c = content;
            return GUI.DoToggle(Layout(c, style, options, 16f, 16f), value, c, style);
        }
        // ---- text input ----
        public static string TextField(string text, params GUILayoutOption[] options)
        {
            return DoText("TextField", text, -1, GUI.skin.textField, '\0', options);
        }
        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return DoText("TextField", text, -1, style, '\0', options);
        }
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options)
        {
            return DoText("TextField", text, maxLength, GUI.skin.textField, '\0', options);
        }
        public static string TextField(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options)
        {
            return DoText("TextField", text, maxLength, style, '\0', options);
        }
        public static string TextArea(string text, params GUILayoutOption[] options)
        {
            return DoText("TextArea", text, -1, GUI.skin.textArea, '\0', options);
        }
        public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return DoText("TextArea", text, -1, style, '\0', options);
        }
        public static string TextArea(string text, int maxLength, params GUILayoutOption[] options)
        {
            return DoText("TextArea", text, maxLength, GUI.skin.textArea, '\0', options);
        }
        public static string TextArea(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options)
        {
            return DoText("TextArea", text, maxLength, style, '\0', options);
        }
        public static string PasswordField(string password, char maskChar, params GUILayoutOption[] options)
        {
            return DoText("PasswordField", password, -1, GUI.skin.textField, maskChar, options);
        }
        public static string PasswordField(string password, char maskChar, GUIStyle style, params GUILayoutOption[] options)
        {
            return DoText("PasswordField", password, -1, style, maskChar, options);
        }
        public static string PasswordField(string password, char maskChar, int maxLength, params GUILayoutOption[] options)
        {
            return DoText("PasswordField", password, maxLength, GUI.skin.textField, maskChar, options);
        }
        public static string PasswordField(string password, char maskChar, int maxLength, GUIStyle style, params GUILayoutOption[] options)
        {
            return DoText("PasswordField", password, maxLength, style, maskChar, options);
        }
        static string DoText(string kind, string text, int maxLength, GUIStyle style, char mask, GUILayoutOption[] options)
        {
            Rect r = Layout(new GUIContent(text ?? ""), style, options, 0f, 50f);
            return GUI.DoText(kind, r, text, maxLength, style, mask);
        }

        // ---- sliders ----

        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
        {
            return HorizontalSlider(value, leftValue, rightValue, GUI.skin.horizontalSlider, GUI.skin.horizontalSliderThumb, options);
        }

        public static float HorizontalSlider(float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb, params GUILayoutOption[] options)
        {
            // The thumb style is ignored here, while Unity draws the slider's thumb with it.
            Rect r = GUILayoutUtility.Place(100f, 12f, true, options);
            return GUI.DoSlider(r, value, leftValue, rightValue, slider);
        }

        // ---- grids and toolbars ----
        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
        {
            return DoCells("Grid", selected, GUI.Contents(texts), xCount, GUI.skin.button, options);
        }

        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options)
        {
            GUIContent[] c = GUI.Contents(texts);
            return DoCells("Toolbar", selected, c, c.Length, GUI.skin.button, options);
        }

        public static int Toolbar(int selected, string[] texts, GUIStyle style, params GUILayoutOption[] options)
        {
            GUIContent[] c = GUI.Contents(texts);
            return DoCells("Toolbar", selected, c, c.Length, style, options);
        }

        public static int Toolbar(int selected, Texture[] images, params GUILayoutOption[] options)
        {
            GUIContent[] c = GUI.Contents(images);
            return DoCells("Toolbar", selected, c, c.Length, GUI.skin.button, options);
        }

        public static int Toolbar(int selected, Texture[] images, GUIStyle style, params GUILayoutOption[] options)
        {
            GUIContent[] c = GUI.Contents(images);
            return DoCells("Toolbar", selected, c, c.Length, style, options);
        }

        public static int Toolbar(int selected, GUIContent[] content, params GUILayoutOption[] options)
        {
            GUIContent[] c = content;
            return DoCells("Toolbar", selected, c, c.Length, GUI.skin.button, options);
        }

        public static int Toolbar(int selected, GUIContent[] content, GUIStyle style, params GUILayoutOption[] options)
        {
            GUIContent[] c = content;
            return DoCells("Toolbar", selected, c, c.Length, style, options);
        }
        static int DoCells(string kind, int selected, GUIContent[] contents, int xCount, GUIStyle style, GUILayoutOption[] options)
        {
            GUIStyle s = style ?? GUIStyle.none;
            float cw = 0f;
            float ch = 0f;
            foreach (GUIContent c in contents)
            {
                Vector2 size = s.CalcSize(c);
                cw = Mathf.Max(cw, size.x);
                ch = Mathf.Max(ch, size.y);
            }
            xCount = Mathf.Max(1, xCount);
            int rows = Mathf.Max(1, (contents.Length + xCount - 1) / xCount);
            Rect r = GUILayoutUtility.Place(cw * xCount, ch * rows, true, options);
            return GUI.DoCells(kind, r, selected, contents, xCount, style);
        }

        // ---- groups ----

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
            GUILayoutUtility.BeginGroup(true, options);
        }

        /// <summary>
        /// The style is ignored here. Unity draws the group's background with it and applies its
        /// padding.
        /// </summary>
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options)
        {
            GUILayoutUtility.BeginGroup(true, options);
        }

        public static void EndHorizontal()
        {
            GUILayoutUtility.EndGroup();
        }

        public static void BeginVertical(params GUILayoutOption[] options)
        {
            GUILayoutUtility.BeginGroup(false, options);
        }

        /// <summary>
        /// The style is ignored here, as in BeginHorizontal. Unity draws the group's background
        /// with it and applies its padding.
        /// </summary>
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options)
        {
            GUILayoutUtility.BeginGroup(false, options);
        }

        public static void EndVertical()
        {
            GUILayoutUtility.EndGroup();
        }

        public static void BeginArea(Rect screenRect)
        {
            BeginArea(screenRect, GUIContent.none, GUIStyle.none);
        }

        public static void BeginArea(Rect screenRect, GUIStyle style)
        {
            BeginArea(screenRect, GUIContent.none, style);
        }

        // An area is a group at a fixed rect with its own vertical layout inside.
        public static void BeginArea(Rect screenRect, GUIContent content, GUIStyle style)
        {
            if (content != null && content.Shown.Length > 0)
            {
                GUI.Box(screenRect, content, style);
            }
            GUI.PushClip(screenRect.x, screenRect.y, null);
            GUILayoutUtility.BeginRoot(0f, 0f, screenRect.width);
        }

        public static void EndArea()
        {
            GUILayoutUtility.EndRoot();
            GUI.PopClip();
        }

        // ---- scroll views (laid out like a vertical group; the scroll position is kept) ----

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            // No scroll bars are shown, and content is not clipped to the view. The position the
            // caller passed in is returned, where Unity returns the position the user scrolled to.
            GUILayoutUtility.BeginGroup(false, options);
            return scrollPosition;
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, GUIStyle background, params GUILayoutOption[] options)
        {
            // The two always-show flags and the three scrollbar and background styles are dropped.
            // Unity uses them to decide when to show the bars and how to draw them.
            return BeginScrollView(scrollPosition, options);
        }

        public static void EndScrollView()
        {
            GUILayoutUtility.EndGroup();
        }

        // ---- windows ----
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
        {
            return DoWindow(id, screenRect, func, new GUIContent(text), GUI.skin.window, options);
        }
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return DoWindow(id, screenRect, func, new GUIContent(text), style, options);
        }
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, Texture image, params GUILayoutOption[] options)
        {
            return DoWindow(id, screenRect, func, new GUIContent(image), GUI.skin.window, options);
        }
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, Texture image, GUIStyle style, params GUILayoutOption[] options)
        {
            return DoWindow(id, screenRect, func, new GUIContent(image), style, options);
        }
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, GUIContent content, params GUILayoutOption[] options)
        {
            return DoWindow(id, screenRect, func, content, GUI.skin.window, options);
        }
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            return DoWindow(id, screenRect, func, content, style, options);
        }
        // Runs the window function at once; the returned rect grows to fit what it laid out
        // (never below the given size) and follows the size options.
        static Rect DoWindow(int id, Rect rect, GUI.WindowFunction func, GUIContent title, GUIStyle style, GUILayoutOption[] options)
        {
            float w = rect.width;
            float h = rect.height;
            bool fill = false;
            GUILayoutUtility.ApplyOptions(options, ref w, ref h, ref fill);
            Vector2 size = GUI.DoWindow(id, new Rect(rect.x, rect.y, w, h), func, title, style, w);
            w = Mathf.Max(w, size.x);
            h = Mathf.Max(h, size.y);
            GUILayoutUtility.ApplyOptions(options, ref w, ref h, ref fill);
            return new Rect(rect.x, rect.y, w, h);
        }
    }
}
