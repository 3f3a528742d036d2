// Part of the stand-in for the Unity engine: the look of a GUIStyle in one state.
namespace UnityEngine
{
    [System.Serializable]
    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor = Color.black;

        public GUIStyleState() { }

        internal GUIStyleState(GUIStyleState other)
        {
            if (other == null) return;
            background = other.background;
            textColor = other.textColor;
        }
    }
}
