// Part of the stand-in for the Unity engine: a set of GUI styles looked up by name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUISkin : ScriptableObject
    {
        public GUIStyle box = new GUIStyle("box");
        public GUIStyle label = new GUIStyle("label");
        public GUIStyle button = new GUIStyle("button");
        public GUIStyle textField = new GUIStyle("textfield");
        public GUIStyle textArea = new GUIStyle("textarea");
        public GUIStyle window = new GUIStyle("window");
        public GUIStyle horizontalSlider = new GUIStyle("horizontalslider");
        public GUIStyle horizontalSliderThumb = new GUIStyle("horizontalsliderthumb");
        public GUIStyle verticalSlider = new GUIStyle("verticalslider");
        public GUIStyle verticalSliderThumb = new GUIStyle("verticalsliderthumb");
        public GUIStyle horizontalScrollbar = new GUIStyle("horizontalscrollbar");
        public GUIStyle verticalScrollbar = new GUIStyle("verticalscrollbar");
        public GUIStyle[] customStyles = new GUIStyle[0];

        /// <summary>The style of that name (case ignored), or null when the skin has none.</summary>
        public GUIStyle FindStyle(string styleName)
        {
            if (string.IsNullOrEmpty(styleName)) return null;
            foreach (GUIStyle s in Styles())
            {
                if (s != null && string.Equals(s.name, styleName, System.StringComparison.OrdinalIgnoreCase)) return s;
            }
            return null;
        }

        /// <summary>
        /// Only the twelve named styles and customStyles are searched; this skin has no toggle,
        /// scrollView or other built-in styles, so FindStyle gives null for names that Unity's
        /// default skin has.
        /// </summary>
        IEnumerable<GUIStyle> Styles()
        {
            yield return box; yield return label; yield return button; yield return textField;
            yield return textArea; yield return window; yield return horizontalSlider;
            yield return horizontalSliderThumb; yield return verticalSlider; yield return verticalSliderThumb;
            yield return horizontalScrollbar; yield return verticalScrollbar;
            if (customStyles == null) yield break;
            foreach (GUIStyle s in customStyles) yield return s;
        }
    }
}
