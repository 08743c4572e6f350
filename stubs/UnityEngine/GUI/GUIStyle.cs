// Stand-in for UnityEngine.GUIStyle and GUIStyleState (Unity 4): plain look data of a control.
// Nothing is drawn; CalcSize/CalcHeight give a rough size from the text length.
namespace UnityEngine
{
    /// <summary>
    /// Styles are only stored and copied, and CalcSize sizes text from its length, using 0.55 and
    /// 1.3 times fontSize per character and line when fontSize is positive.
    /// </summary>
    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor;

        public GUIStyleState()
        {
            textColor = Color.black;
        }

        internal GUIStyleState Copy()
        {
            GUIStyleState s = new GUIStyleState();
            s.background = background;
            s.textColor = textColor;
            return s;
        }
    }

    public class GUIStyle
    {
        // Rough character and line sizes used by CalcSize, CalcHeight and the layout.
        internal const float CharWidth = 7f;
        internal const float LineHeight = 18f;

        public static GUIStyle none
        {
            // Each read builds a new style here, while Unity returns one shared instance.
            get { return new GUIStyle(); }
        }

        public string name;
        public GUIStyleState normal;
        public GUIStyleState hover;
        public GUIStyleState active;
        public GUIStyleState focused;
        public GUIStyleState onNormal;
        public GUIStyleState onHover;
        public GUIStyleState onActive;
        public GUIStyleState onFocused;
        public int fontSize;
        public bool wordWrap;
        public bool richText;
        public float fixedWidth;
        public float fixedHeight;
        public bool stretchWidth;
        public bool stretchHeight;
        public Vector2 contentOffset;

        public GUIStyle()
        {
            name = "";
            normal = new GUIStyleState();
            hover = new GUIStyleState();
            active = new GUIStyleState();
            focused = new GUIStyleState();
            onNormal = new GUIStyleState();
            onHover = new GUIStyleState();
            onActive = new GUIStyleState();
            onFocused = new GUIStyleState();
            stretchWidth = true;
        }

        public GUIStyle(GUIStyle other)
        {
            name = other.name;
            normal = other.normal.Copy();
            hover = other.hover.Copy();
            active = other.active.Copy();
            focused = other.focused.Copy();
            onNormal = other.onNormal.Copy();
            onHover = other.onHover.Copy();
            onActive = other.onActive.Copy();
            onFocused = other.onFocused.Copy();
            fontSize = other.fontSize;
            wordWrap = other.wordWrap;
            richText = other.richText;
            fixedWidth = other.fixedWidth;
            fixedHeight = other.fixedHeight;
            stretchWidth = other.stretchWidth;
            stretchHeight = other.stretchHeight;
            contentOffset = other.contentOffset;
        }

        internal GUIStyle(string name)
            : this()
        {
            this.name = name;
        }

        float CharW
        {
            get { return fontSize > 0 ? fontSize * 0.55f : CharWidth; }
        }

        float LineH
        {
            get { return fontSize > 0 ? fontSize * 1.3f : LineHeight; }
        }

        // Width and height of the content on one line (plus a small padding), or the image size.
        public Vector2 CalcSize(GUIContent content)
        {
            // Unity measures the font and adds the style's padding; here "OK" at fontSize 0 with
            // no image gives 2 × 7 + 8 = 22 by 18 + 4 = 22.
            float w = 0f;
            float h = LineH;
            if (content != null)
            {
                w = content.text.Length * CharW;
                if ((object)content.image != null)
                {
                    w += content.image.width;
                    h = Mathf.Max(h, content.image.height);
                }
            }
            if (fixedWidth > 0f)
            {
                w = fixedWidth;
            }
            else
            {
                w += 8f;
            }
            if (fixedHeight > 0f)
            {
                h = fixedHeight;
            }
            else
            {
                h += 4f;
            }
            return new Vector2(w, h);
        }

        public override string ToString()
        {
            return "GUIStyle '" + name + "'";
        }
    }
}
