// Part of the stand-in for the Unity engine: the IMGUI event that OnGUI handles (Event.current).
namespace UnityEngine
{
    public sealed class Event
    {
        /// <summary>The event OnGUI is handling; null outside OnGUI.</summary>
        public static Event current { get; set; }

        public EventType type { get; set; }
        public int button { get; set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }

        // Pointer in screen pixels with a top-left origin, and its move since the last mouse event.
        internal Vector2 screenMouse;
        internal Vector2 screenDelta;

        /// <summary>Pointer in the current GUI space: through the inverse of GUI.matrix, then local to the open groups.</summary>
        public Vector2 mousePosition
        {
            get { return GUI.ToLocal(screenMouse); }
        }

        public Vector2 delta
        {
            get { return GUI.ToLocal(screenMouse) - GUI.ToLocal(screenMouse - screenDelta); }
        }

        /// <summary>Marks the event handled: later controls and behaviours see it as Used.</summary>
        public void Use()
        {
            type = EventType.Used;
        }

        /// <summary>Mouse events belong to the hot control only while one is hot; others get Ignore.</summary>
        public EventType GetTypeForControl(int controlID)
        {
            int hot = GUIUtility.hotControl;
            if (hot != 0 && hot != controlID && IsMouse(type))
            {
                return EventType.Ignore;
            }
            return type;
        }

        internal static bool IsMouse(EventType t)
        {
            return t == EventType.MouseDown || t == EventType.MouseUp || t == EventType.MouseMove ||
                   t == EventType.MouseDrag || t == EventType.ContextClick;
        }
    }
}
