// Part of the stand-in for the Unity engine: a named control style (looks only; nothing is rendered).
namespace UnityEngine
{
    [System.Serializable]
    public class GUIStyle
    {
        public string name = "";
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState hover = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();

        public GUIStyle() { }

        internal GUIStyle(string name)
        {
            this.name = name;
        }

        /// <summary>A copy with its own states, so editing it leaves the original alone.</summary>
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name;
            normal = new GUIStyleState(other.normal);
            hover = new GUIStyleState(other.hover);
            active = new GUIStyleState(other.active);
        }

        public static GUIStyle none { get; } = new GUIStyle();

        /// <summary>A style name looked up in GUI.skin; an unknown name gives GUIStyle.none.</summary>
        public static implicit operator GUIStyle(string str)
        {
            return str == null ? null : GUI.skin.FindStyle(str) ?? none;
        }

        public override string ToString()
        {
            return name;
        }
    }
}
