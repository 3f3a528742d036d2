// Part of the stand-in for the Unity engine: IMGUI control ids and the hot / keyboard controls.
namespace UnityEngine
{
    public static class GUIUtility
    {
        /// <summary>The control that owns the mouse (set on press, cleared on release); 0 for none.</summary>
        public static int hotControl { get; set; }

        /// <summary>The control with keyboard focus; 0 for none.</summary>
        public static int keyboardControl { get; set; }

        static int _next;
        static bool _inOnGUI;
        static int _outside = 1000000000;

        // Ids run in call order from a base the driver keeps per behaviour, so the same control
        // gets the same id in every event of a frame and across frames.
        internal static void BeginOnGUI(int idBase)
        {
            _next = idBase;
            _inOnGUI = true;
        }

        internal static void EndOnGUI()
        {
            _inOnGUI = false;
        }

        internal static int NextID()
        {
            return _inOnGUI ? ++_next : ++_outside;
        }

        public static int GetControlID(int hint, FocusType focus)
        {
            return NextID();
        }

        public static int GetControlID(FocusType focus, Rect position)
        {
            return NextID();
        }
    }
}
