// Part of the stand-in for the Unity engine: IMGUI controls; nothing is rendered, Repaint records GUIDrawList items.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        static GUISkin _skin, _defaultSkin;

        /// <summary>Never null: setting null goes back to the default skin.</summary>
        public static GUISkin skin
        {
            get
            {
                if (_skin != null) return _skin;
                if (_defaultSkin == null) _defaultSkin = new GUISkin();
                return _defaultSkin;
            }
            set { _skin = value; }
        }

        #region Groups and coordinates

        static readonly Rect Unbounded = new Rect(-1e7f, -1e7f, 2e7f, 2e7f);
        // Open groups, scroll views and windows: offset of the local origin and the clip rect,
        // both in GUI space before GUI.matrix.
        static readonly Stack<(Vector2 offset, Rect clip)> _groups = new Stack<(Vector2, Rect)>();
        static Vector2 _offset;
        static Rect _clip = Unbounded;

        // The window whose function runs: its rect (moved by DragWindow) and where it was entered.
        static bool _inWindow;
        static Rect _windowRect;
        static Vector2 _windowOrigin, _dragMouseStart, _dragWindowStart;
        // A dragged window's rect by id, with the rect the caller passed then: while the caller
        // still passes that rect (a layout cached for the frame), the window stays where it was moved.
        static readonly Dictionary<int, (Rect given, Rect moved)> _movedWindows = new Dictionary<int, (Rect, Rect)>();

        /// <summary>Called by the driver before each OnGUI call.</summary>
        internal static void ResetState()
        {
            color = Color.white;
            backgroundColor = Color.white;
            enabled = true;
            matrix = Matrix4x4.identity;
            _skin = null;
            _groups.Clear();
            _offset = Vector2.zero;
            _clip = Unbounded;
            _inWindow = false;
            GUILayout.ResetState();
        }

        static void Push(Rect r, Vector2 scroll)
        {
            _groups.Push((_offset, _clip));
            Rect abs = new Rect(r.x + _offset.x, r.y + _offset.y, r.width, r.height);
            _clip = Intersect(_clip, abs);
            _offset = new Vector2(abs.x - scroll.x, abs.y - scroll.y);
        }

        static void Pop()
        {
            if (_groups.Count > 0) (_offset, _clip) = _groups.Pop();
        }

        static Rect Intersect(Rect a, Rect b)
        {
            float x = System.Math.Max(a.x, b.x), y = System.Math.Max(a.y, b.y);
            float xMax = System.Math.Min(a.x + a.width, b.x + b.width), yMax = System.Math.Min(a.y + a.height, b.y + b.height);
            return new Rect(x, y, System.Math.Max(0, xMax - x), System.Math.Max(0, yMax - y));
        }

        /// <summary>Screen point (top-left origin) to the current local GUI space.</summary>
        internal static Vector2 ToLocal(Vector2 screen)
        {
            Matrix4x4 m = matrix;
            float det = m.m00 * m.m11 - m.m01 * m.m10;
            if (System.Math.Abs(det) < 1e-6f) return new Vector2(-1e7f, -1e7f);
            float x = screen.x - m.m03, y = screen.y - m.m13;
            return new Vector2((m.m11 * x - m.m01 * y) / det - _offset.x, (m.m00 * y - m.m10 * x) / det - _offset.y);
        }

        // A point hits a local rect only where the open groups leave it visible.
        static bool Hit(Rect r, Vector2 local)
        {
            return r.Contains(local) && _clip.Contains(local + _offset);
        }

        static bool IsRepaint
        {
            get { return Event.current != null && Event.current.type == EventType.Repaint; }
        }

        /// <summary>At Repaint, adds the local rect (clipped by the groups, through GUI.matrix) to the draw list.</summary>
        static void Record(string kind, Rect r, string text, string state = null)
        {
            if (!IsRepaint) return;
            Rect abs = new Rect(r.x + _offset.x, r.y + _offset.y, r.width, r.height);
            Rect vis = Intersect(abs, _clip);
            bool clipped = vis.width < abs.width - 0.01f || vis.height < abs.height - 0.01f;
            Matrix4x4 m = matrix;
            float xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue;
            for (int i = 0; i < 4; i++)
            {
                float px = (i & 1) == 0 ? vis.x : vis.x + vis.width, py = (i & 2) == 0 ? vis.y : vis.y + vis.height;
                float sx = m.m00 * px + m.m01 * py + m.m03, sy = m.m10 * px + m.m11 * py + m.m13;
                xMin = System.Math.Min(xMin, sx); xMax = System.Math.Max(xMax, sx);
                yMin = System.Math.Min(yMin, sy); yMax = System.Math.Max(yMax, sy);
            }
            string s = (enabled ? "" : " disabled") + (clipped ? " clipped" : "") + (RenderTexture.active != null ? " to-texture" : "")
                + (state != null ? " " + state : "");
            GUIDrawList.Items.Add(new GUIDrawItem
            {
                kind = kind,
                screenRect = new Rect(xMin, yMin, xMax - xMin, yMax - yMin),
                text = text,
                color = color,
                state = s.Trim(),
            });
        }

        /// <summary>GL quads drawn during a Repaint (GL.End) are listed like the controls, in GL.Color.</summary>
        internal static void RecordGL(Rect r, string text)
        {
            Color keep = color;
            color = GL.color;
            Record("GLQuads", r, text);
            color = keep;
        }

        static string Describe(GUIContent c)
        {
            if (c == null) return "";
            return (c.text ?? "") + (c.image != null ? " [" + c.image.name + "]" : "");
        }

        #endregion

        #region Groups, scroll views, windows

        public static void BeginGroup(Rect position)
        {
            Push(position, Vector2.zero);
        }

        public static void EndGroup()
        {
            Pop();
        }

        /// <summary>The offset is clamped so the visible part stays inside viewRect; contents are
        /// drawn at position minus the offset and clipped to position.</summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect,
            GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar)
        {
            float maxX = System.Math.Max(0, viewRect.x + viewRect.width - position.width);
            float maxY = System.Math.Max(0, viewRect.y + viewRect.height - position.height);
            Vector2 scroll = new Vector2(System.Math.Clamp(scrollPosition.x, 0, maxX), System.Math.Clamp(scrollPosition.y, 0, maxY));
            Record("ScrollView", position, string.Format(CultureInfo.InvariantCulture,
                "offset {0:0.##},{1:0.##} of {2:0.##}x{3:0.##}", scroll.x, scroll.y, viewRect.width, viewRect.height));
            Push(position, scroll);
            return scroll;
        }

        /// <summary>
        /// handleScrollWheel is ignored and no scroll wheel input is read, while Unity's
        /// EndScrollView with it set to true scrolls the view on wheel events.
        /// </summary>
        public static void EndScrollView(bool handleScrollWheel = true)
        {
            Pop();
        }

        /// <summary>Calls func(id) with the window rect as a group and returns the rect, moved if
        /// DragWindow was dragged.</summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content, GUIStyle style)
        {
            Rect rect = clientRect;
            (Rect given, Rect moved) m;
            if (_movedWindows.TryGetValue(id, out m))
            {
                if (Same(m.given, clientRect)) rect = m.moved;
                else _movedWindows.Remove(id);
            }
            Record("Window", rect, Describe(content));
            bool outerIn = _inWindow;
            Rect outerRect = _windowRect;
            Vector2 outerOrigin = _windowOrigin;
            _inWindow = true;
            _windowRect = rect;
            _windowOrigin = new Vector2(rect.x, rect.y);
            Push(rect, Vector2.zero);
            try
            {
                // The window function runs here at once, inside this call, while Unity queues
                // windows and calls their functions after the rest of OnGUI, drawing them above
                // the other controls.
                if (func != null) func(id);
            }
            finally
            {
                Pop();
            }
            Rect result = _windowRect;
            if (!Same(result, rect)) _movedWindows[id] = (clientRect, result);
            _inWindow = outerIn;
            _windowRect = outerRect;
            _windowOrigin = outerOrigin;
            return result;
        }

        static bool Same(Rect a, Rect b)
        {
            return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
        }

        internal static void ForgetWindows()
        {
            _movedWindows.Clear();
        }

        /// <summary>Inside a window function: pressing in position (window space) and dragging moves the window.</summary>
        public static void DragWindow(Rect position)
        {
            int id = GUIUtility.NextID();
            Event e = Event.current;
            if (e == null || !_inWindow) return;
            Vector2 local = e.mousePosition;
            // The pointer in the window's parent space; the window's own move does not change it.
            Vector2 outer = local + _windowOrigin;
            switch (e.GetTypeForControl(id))
            {
                case EventType.MouseDown:
                    if (enabled && Hit(position, local))
                    {
                        GUIUtility.hotControl = id;
                        _dragMouseStart = outer;
                        _dragWindowStart = new Vector2(_windowRect.x, _windowRect.y);
                        e.Use();
                    }
                    break;
                case EventType.MouseDrag:
                    if (GUIUtility.hotControl == id)
                    {
                        _windowRect.x = _dragWindowStart.x + outer.x - _dragMouseStart.x;
                        _windowRect.y = _dragWindowStart.y + outer.y - _dragMouseStart.y;
                        e.Use();
                    }
                    break;
                case EventType.MouseUp:
                    if (GUIUtility.hotControl == id)
                    {
                        GUIUtility.hotControl = 0;
                        e.Use();
                    }
                    break;
            }
        }

        #endregion

        #region Controls

        /// <summary>
        /// The style argument is ignored here, as in the Box overloads and the other controls: the
        /// recorded item carries no font, padding or background, while Unity lays out and draws
        /// each control with its style.
        /// </summary>
        public static void Label(Rect position, GUIContent content, GUIStyle style)
        {
            Record("Label", position, Describe(content));
        }

        public static void Box(Rect position, string text)
        {
            Record("Box", position, text);
        }

        public static void Box(Rect position, string text, GUIStyle style)
        {
            Record("Box", position, text);
        }

        public static void Box(Rect position, GUIContent content, GUIStyle style)
        {
            Record("Box", position, Describe(content));
        }

        /// <summary>True on a release inside the rect after a press inside it; never while disabled.</summary>
        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            int id = GUIUtility.NextID();
            Event e = Event.current;
            if (e == null) return false;
            switch (e.GetTypeForControl(id))
            {
                case EventType.MouseDown:
                    if (enabled && Hit(position, e.mousePosition))
                    {
                        GUIUtility.hotControl = id;
                        e.Use();
                    }
                    break;
                case EventType.MouseDrag:
                    if (GUIUtility.hotControl == id) e.Use();
                    break;
                case EventType.MouseUp:
                    if (GUIUtility.hotControl == id)
                    {
                        GUIUtility.hotControl = 0;
                        e.Use();
                        return enabled && Hit(position, e.mousePosition);
                    }
                    break;
                case EventType.Repaint:
                    Record("Button", position, Describe(content), GUIUtility.hotControl == id ? "pressed" : null);
                    break;
            }
            return false;
        }

        public static string TextField(Rect position, string text, GUIStyle style)
        {
            return EditText("TextField", position, text, -1, '\0');
        }

        public static string PasswordField(Rect position, string password, char maskChar, int maxLength, GUIStyle style)
        {
            return EditText("PasswordField", position, password, maxLength, maskChar);
        }

        public static string TextArea(Rect position, string text, GUIStyle style)
        {
            return EditText("TextArea", position, text, -1, '\0');
        }

        public static string TextArea(Rect position, string text, int maxLength, GUIStyle style)
        {
            return EditText("TextArea", position, text, maxLength, '\0');
        }

        /// <summary>Takes one keyboard control id; a press inside focuses it (a press elsewhere drops
        /// the focus); while focused, typed characters append (up to maxLength when above 0) and
        /// Backspace deletes the last one.</summary>
        static string EditText(string kind, Rect position, string text, int maxLength, char mask)
        {
            text = text ?? "";
            int id = GUIUtility.NextID();
            Event e = Event.current;
            if (e == null) return text;
            switch (e.GetTypeForControl(id))
            {
                case EventType.MouseDown:
                    if (enabled && Hit(position, e.mousePosition))
                    {
                        GUIUtility.keyboardControl = id;
                        GUIUtility.hotControl = id;
                        e.Use();
                    }
                    else if (GUIUtility.keyboardControl == id)
                    {
                        GUIUtility.keyboardControl = 0;
                    }
                    break;
                case EventType.MouseUp:
                    if (GUIUtility.hotControl == id)
                    {
                        GUIUtility.hotControl = 0;
                        e.Use();
                    }
                    break;
                case EventType.KeyDown:
                    if (!enabled || GUIUtility.keyboardControl != id) break;
                    char c = e.character;
                    // Characters only append at the end and Backspace only removes the last one:
                    // there is no caret, selection, arrow-key movement or clipboard, all of which
                    // Unity's text fields have.
                    if (e.keyCode == KeyCode.Backspace || c == '\b')
                    {
                        if (text.Length > 0) text = text.Substring(0, text.Length - 1);
                        e.Use();
                    }
                    else if (!char.IsControl(c) || (kind == "TextArea" && (c == '\n' || c == '\r')))
                    {
                        if (maxLength <= 0 || text.Length < maxLength) text += c == '\r' ? '\n' : c;
                        e.Use();
                    }
                    break;
                case EventType.Repaint:
                    Record(kind, position, mask != '\0' ? new string(mask, text.Length) : text,
                        GUIUtility.keyboardControl == id ? "focused" : null);
                    break;
            }
            return text;
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue,
            GUIStyle slider, GUIStyle thumb)
        {
            return Slider(position, value, leftValue, rightValue, true);
        }

        public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue,
            GUIStyle slider, GUIStyle thumb)
        {
            return Slider(position, value, topValue, bottomValue, false);
        }

        /// <summary>The value is clamped to the range; while pressed it follows the pointer along the rect.</summary>
        static float Slider(Rect r, float value, float start, float end, bool horizontal)
        {
            int id = GUIUtility.NextID();
            value = System.Math.Clamp(value, System.Math.Min(start, end), System.Math.Max(start, end));
            Event e = Event.current;
            if (e == null) return value;
            EventType t = e.GetTypeForControl(id);
            if (t == EventType.MouseDown && enabled && Hit(r, e.mousePosition))
            {
                GUIUtility.hotControl = id;
            }
            if (GUIUtility.hotControl == id && (t == EventType.MouseDown || t == EventType.MouseDrag || t == EventType.MouseUp))
            {
                Vector2 m = e.mousePosition;
                float f = horizontal ? (r.width > 0 ? (m.x - r.x) / r.width : 0) : (r.height > 0 ? (m.y - r.y) / r.height : 0);
                value = start + (end - start) * System.Math.Clamp(f, 0f, 1f);
                if (t == EventType.MouseUp) GUIUtility.hotControl = 0;
                e.Use();
            }
            if (t == EventType.Repaint)
            {
                Record(horizontal ? "HorizontalSlider" : "VerticalSlider", r, value.ToString("0.###", CultureInfo.InvariantCulture),
                    GUIUtility.hotControl == id ? "pressed" : null);
            }
            return value;
        }

        /// <summary>Records the area the image covers: the whole rect, or for ScaleToFit the part that keeps its aspect.</summary>
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode = ScaleMode.StretchToFill,
            bool alphaBlend = true, float imageAspect = 0)
        {
            if (image == null || !IsRepaint) return;
            Rect r = position;
            float aspect = imageAspect != 0 ? imageAspect : (image.height != 0 ? (float)image.width / image.height : 1);
            if (scaleMode == ScaleMode.ScaleToFit && aspect > 0 && position.height > 0)
            {
                if (position.width / position.height > aspect)
                {
                    r.width = position.height * aspect;
                    r.x += (position.width - r.width) * 0.5f;
                }
                else
                {
                    r.height = position.width / aspect;
                    r.y += (position.height - r.height) * 0.5f;
                }
            }
            Record("Texture", r, image.name + " " + scaleMode);
        }

        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend = true)
        {
            if (image == null) return;
            Record("Texture", position, string.Format(CultureInfo.InvariantCulture, "{0} uv {1:0.###},{2:0.###} {3:0.###}x{4:0.###}",
                image.name, texCoords.x, texCoords.y, texCoords.width, texCoords.height));
        }

        #endregion
    }
}
