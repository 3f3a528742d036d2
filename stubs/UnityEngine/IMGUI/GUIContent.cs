// Part of the stand-in for the Unity engine: the text and image a control shows.
namespace UnityEngine
{
    [System.Serializable]
    public class GUIContent
    {
        public string text = "";
        public Texture image;

        public GUIContent() { }

        public GUIContent(string text) : this(text, null) { }

        public GUIContent(string text, Texture image)
        {
            this.text = text;
            this.image = image;
        }
    }
}
