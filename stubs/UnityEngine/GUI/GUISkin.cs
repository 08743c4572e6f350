// Stand-in for UnityEngine.GUISkin (Unity 4): the builtin styles by name plus customStyles.
// The host builds one (e.g. for Resources "Skin") and fills customStyles.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Holds twenty named builtin styles plus customStyles, and finds a style by name by searching
    /// the builtins before the custom ones.
    /// </summary>
    public class GUISkin : Object
    {
        public GUIStyle box = new GUIStyle("box");
        public GUIStyle button = new GUIStyle("button");
        public GUIStyle toggle = new GUIStyle("toggle");
        public GUIStyle label = new GUIStyle("label");
        public GUIStyle textField = new GUIStyle("textfield");
        public GUIStyle textArea = new GUIStyle("textarea");
        public GUIStyle window = new GUIStyle("window");
        public GUIStyle horizontalSlider = new GUIStyle("horizontalslider");
        public GUIStyle horizontalSliderThumb = new GUIStyle("horizontalsliderthumb");
        public GUIStyle verticalSlider = new GUIStyle("verticalslider");
        public GUIStyle verticalSliderThumb = new GUIStyle("verticalsliderthumb");
        public GUIStyle horizontalScrollbar = new GUIStyle("horizontalscrollbar");
        public GUIStyle horizontalScrollbarThumb = new GUIStyle("horizontalscrollbarthumb");
        public GUIStyle horizontalScrollbarLeftButton = new GUIStyle("horizontalscrollbarleftbutton");
        public GUIStyle horizontalScrollbarRightButton = new GUIStyle("horizontalscrollbarrightbutton");
        public GUIStyle verticalScrollbar = new GUIStyle("verticalscrollbar");
        public GUIStyle verticalScrollbarThumb = new GUIStyle("verticalscrollbarthumb");
        public GUIStyle verticalScrollbarUpButton = new GUIStyle("verticalscrollbarupbutton");
        public GUIStyle verticalScrollbarDownButton = new GUIStyle("verticalscrollbardownbutton");
        public GUIStyle scrollView = new GUIStyle("scrollview");
        /// <summary>
        /// Unlike Unity's GUISkin, this one has no font or settings fields.
        /// </summary>
        public GUIStyle[] customStyles = new GUIStyle[0];

        public GUISkin()
        {
            label.stretchWidth = false;
            label.wordWrap = true;
            box.normal.textColor = Color.white;
            button.normal.textColor = Color.white;
            toggle.normal.textColor = Color.white;
            label.normal.textColor = Color.white;
            textField.normal.textColor = Color.white;
            textArea.normal.textColor = Color.white;
            window.normal.textColor = Color.white;
            textArea.wordWrap = true;
        }

        GUIStyle[] Builtins()
        {
            return new GUIStyle[] {
                box, button, toggle, label, textField, textArea, window,
                horizontalSlider, horizontalSliderThumb, verticalSlider, verticalSliderThumb,
                horizontalScrollbar, horizontalScrollbarThumb, horizontalScrollbarLeftButton,
                horizontalScrollbarRightButton, verticalScrollbar, verticalScrollbarThumb,
                verticalScrollbarUpButton, verticalScrollbarDownButton, scrollView };
        }

        // Builtin and custom styles by name (case-insensitive), or null.
        public GUIStyle FindStyle(string styleName)
        {
            foreach (GUIStyle s in Builtins())
            {
                if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
                {
                    return s;
                }
            }
            if (customStyles != null)
            {
                foreach (GUIStyle s in customStyles)
                {
                    if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
                    {
                        return s;
                    }
                }
            }
            return null;
        }

        // Like FindStyle, but a missing style logs a warning and gives an empty style, as Unity does.
        public GUIStyle GetStyle(string styleName)
        {
            GUIStyle s = FindStyle(styleName);
            if (s == null)
            {
                Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
                return GUIStyle.none;
            }
            return s;
        }
    }
}
