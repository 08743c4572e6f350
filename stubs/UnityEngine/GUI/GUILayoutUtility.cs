// Stand-in for UnityEngine.GUILayoutUtility (Unity 4): a rough automatic layout so that
// GUILayout controls get plausible rects (GetLastRect, GetRect). Vertical groups stack controls
// downwards and give them the full width; horizontal groups place them side by side, each as wide
// as its text. Size options (Width, MinHeight, ...) are honoured; flexible space takes no room.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUILayoutUtility
    {
        internal const float Spacing = 2f;

        internal sealed class Group
        {
            public bool horizontal;
            public float x;
            public float y;
            public float width;
            public float cursor;
            public float extent;
            public bool root;
            public GUILayoutOption[] options;
        }

        static readonly List<Group> s_Stack = new List<Group>();
        static Rect s_Last;

        public static Rect GetLastRect()
        {
            return s_Last;
        }

        static Group Top
        {
            get { return s_Stack[s_Stack.Count - 1]; }
        }

        // Where the next control or group starts, in the current clip's coordinates.
        static void NextPosition(out float x, out float y)
        {
            Group g = Top;
            x = g.horizontal ? g.x + g.cursor : g.x;
            y = g.horizontal ? g.y : g.y + g.cursor;
        }

        internal static void ApplyOptions(GUILayoutOption[] options, ref float w, ref float h, ref bool fill)
        {
            if (options == null)
            {
                return;
            }
            foreach (GUILayoutOption o in options)
            {
                if (o == null)
                {
                    continue;
                }
                switch (o.kind)
                {
                    case GUILayoutOption.Kind.Width: w = o.value; fill = false; break;
                    case GUILayoutOption.Kind.Height: h = o.value; break;
                    case GUILayoutOption.Kind.MinWidth: w = Mathf.Max(w, o.value); break;
                    case GUILayoutOption.Kind.MaxWidth: w = Mathf.Min(w, o.value); fill = false; break;
                    case GUILayoutOption.Kind.MinHeight: h = Mathf.Max(h, o.value); break;
                    case GUILayoutOption.Kind.MaxHeight: h = Mathf.Min(h, o.value); break;
                    case GUILayoutOption.Kind.ExpandWidth: fill = o.value != 0f; break;
                }
            }
        }

        // Takes room for one control in the current group and returns its rect (clip coordinates).
        internal static Rect Place(float w, float h, bool fill, GUILayoutOption[] options)
        {
            Group g = Top;
            bool fillWidth = fill && !g.horizontal;
            ApplyOptions(options, ref w, ref h, ref fillWidth);
            if (fillWidth)
            {
                w = Mathf.Max(w, g.width);
            }
            float x, y;
            NextPosition(out x, out y);
            Advance(g, w, h);
            s_Last = new Rect(x, y, w, h);
            return s_Last;
        }

        static void Advance(Group g, float w, float h)
        {
            if (g.horizontal)
            {
                g.cursor += w + Spacing;
                g.extent = Mathf.Max(g.extent, h);
            }
            else
            {
                g.cursor += h + Spacing;
                g.extent = Mathf.Max(g.extent, w);
            }
        }

        internal static void Space(float pixels)
        {
            Group g = Top;
            g.cursor += pixels;
        }

        internal static void BeginGroup(bool horizontal, GUILayoutOption[] options)
        {
            Group parent = Top;
            Group g = new Group();
            g.horizontal = horizontal;
            g.options = options;
            NextPosition(out g.x, out g.y);
            g.width = parent.horizontal ? Mathf.Max(50f, parent.width - parent.cursor) : parent.width;
            float w = g.width;
            float h = 0f;
            bool fill = false;
            ApplyOptions(options, ref w, ref h, ref fill);
            g.width = w;
            s_Stack.Add(g);
        }

        internal static void EndGroup()
        {
            if (s_Stack.Count < 2 || Top.root)
            {
                return;
            }
            Group g = Top;
            s_Stack.RemoveAt(s_Stack.Count - 1);
            float w = g.horizontal ? Mathf.Max(0f, g.cursor - Spacing) : g.extent;
            float h = g.horizontal ? g.extent : Mathf.Max(0f, g.cursor - Spacing);
            bool fill = g.horizontal && !Top.horizontal;
            ApplyOptions(g.options, ref w, ref h, ref fill);
            if (fill)
            {
                w = Mathf.Max(w, g.width);
            }
            Advance(Top, w, h);
            s_Last = new Rect(g.x, g.y, w, h);
        }

        // A fresh vertical layout of the given width at (x, y) of the current clip (an area, a
        // window's inside, the screen).
        internal static void BeginRoot(float x, float y, float width)
        {
            Group g = new Group();
            g.x = x;
            g.y = y;
            g.width = width;
            g.root = true;
            s_Stack.Add(g);
        }

        // Ends the innermost root (closing any groups left open in it); returns its content size.
        internal static Vector2 EndRoot()
        {
            while (s_Stack.Count > 1 && !Top.root)
            {
                EndGroup();
            }
            if (s_Stack.Count < 2)
            {
                return new Vector2(0f, 0f);
            }
            Group g = Top;
            s_Stack.RemoveAt(s_Stack.Count - 1);
            return new Vector2(g.extent, Mathf.Max(0f, g.cursor - Spacing));
        }

        internal static void ResetFrame(float screenWidth)
        {
            s_Stack.Clear();
            s_Last = new Rect(0f, 0f, 1f, 1f);
            BeginRoot(0f, 0f, screenWidth);
        }
    }
}
