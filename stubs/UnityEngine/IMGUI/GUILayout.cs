// Part of the stand-in for the Unity engine: automatic GUI layout, as a single column placed top to bottom.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUILayout
    {
        const float LineHeight = 16f;

        // A layout area: its size, the next free y and the widest control in it.
        class Area
        {
            public float width, height, y, usedWidth;
            public int scrollId;
        }

        static readonly Stack<Area> _areas = new Stack<Area>();
        static Area _area = new Area();
        // Content size of each scroll view (by control id), measured when it last ended.
        static readonly Dictionary<int, Vector2> _contentSizes = new Dictionary<int, Vector2>();

        internal static void ResetState()
        {
            _areas.Clear();
            _area = new Area { width = Screen.width, height = Screen.height };
        }

        internal static void Forget()
        {
            _contentSizes.Clear();
        }

        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption(GUILayoutOption.Kind.Width, width);
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption(GUILayoutOption.Kind.Height, height);
        }

        public static GUILayoutOption ExpandWidth(bool expand)
        {
            return new GUILayoutOption(GUILayoutOption.Kind.ExpandWidth, expand ? 1 : 0);
        }

        public static GUILayoutOption ExpandHeight(bool expand)
        {
            return new GUILayoutOption(GUILayoutOption.Kind.ExpandHeight, expand ? 1 : 0);
        }

        /// <summary>Next rect of the column: the area's width and the natural height unless an option
        /// sets them; ExpandHeight stretches to the rest of the area.</summary>
        static Rect Place(float naturalHeight, GUILayoutOption[] options)
        {
            float w = _area.width, h = naturalHeight;
            bool fixedHeight = false, expandHeight = false;
            foreach (GUILayoutOption o in options ?? new GUILayoutOption[0])
            {
                if (o.kind == GUILayoutOption.Kind.Width) w = o.value;
                else if (o.kind == GUILayoutOption.Kind.Height) { h = o.value; fixedHeight = true; }
                else if (o.kind == GUILayoutOption.Kind.ExpandHeight) expandHeight = o.value != 0;
            }
            if (expandHeight && !fixedHeight) h = System.Math.Max(h, _area.height - _area.y);
            Rect r = new Rect(0, _area.y, w, h);
            _area.y += h;
            _area.usedWidth = System.Math.Max(_area.usedWidth, w);
            return r;
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical,
            params GUILayoutOption[] options)
        {
            int id = GUIUtility.NextID();
            Rect r = Place(_area.height - _area.y, options);
            Vector2 content;
            bool measured = _contentSizes.TryGetValue(id, out content);
            if (!measured) content = new Vector2(r.width, r.height);
            Vector2 scroll = GUI.BeginScrollView(r, scrollPosition, new Rect(0, 0, content.x, content.y),
                GUI.skin.horizontalScrollbar, GUI.skin.verticalScrollbar);
            _areas.Push(_area);
            _area = new Area { width = r.width, height = r.height, scrollId = id };
            // Until the contents were measured once, the offset is handed back as it came.
            return measured ? scroll : scrollPosition;
        }

        public static void EndScrollView()
        {
            if (_areas.Count == 0) return;
            _contentSizes[_area.scrollId] = new Vector2(_area.usedWidth, _area.y);
            _area = _areas.Pop();
            GUI.EndScrollView(true);
        }

        public static string TextArea(string text, params GUILayoutOption[] options)
        {
            int lines = string.IsNullOrEmpty(text) ? 1 : text.Split('\n').Length;
            return GUI.TextArea(Place(lines * LineHeight + 4, options), text, GUI.skin.textArea);
        }
    }
}
