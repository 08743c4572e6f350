// Stand-in for UnityEngine.GUIContent (Unity 4): the text, image and tooltip of one control.
namespace UnityEngine
{
    public class GUIContent
    {
        public static GUIContent none
        {
            get { return new GUIContent(""); }
        }

        public string text;
        public Texture image;
        public string tooltip;

        public GUIContent()
            : this("", null, "")
        {
        }

        public GUIContent(string text)
            : this(text, null, "")
        {
        }

        public GUIContent(Texture image)
            : this("", image, "")
        {
        }

        public GUIContent(Texture image, string tooltip)
            : this("", image, tooltip)
        {
        }

        public GUIContent(string text, Texture image, string tooltip)
        {
            this.text = text ?? "";
            this.image = image;
            this.tooltip = tooltip ?? "";
        }

        // The text shown for the control on the recorded screen: its text, or else its image's name.
        internal string Shown
        {
            get
            {
                if (!string.IsNullOrEmpty(text))
                {
                    return text;
                }
                if ((object)image != null)
                {
                    return "<" + image.name + ">";
                }
                return "";
            }
        }
    }
}
