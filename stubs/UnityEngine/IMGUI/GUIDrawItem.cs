// Part of the stand-in for the Unity engine: one thing a Repaint drew, as GUIDrawList records it.
namespace UnityEngine
{
    public struct GUIDrawItem
    {
        /// <summary>Label, Box, Button, TextField, PasswordField, TextArea, HorizontalSlider,
        /// VerticalSlider, Texture, Window, ScrollView, or GLQuads (GL quads drawn at Repaint).</summary>
        public string kind;
        /// <summary>Screen pixels, top-left origin: after groups, scroll offsets, clipping and GUI.matrix.</summary>
        public Rect screenRect;
        /// <summary>The text shown (masked for passwords), a slider's value, a texture's name.</summary>
        public string text;
        public Color color;
        /// <summary>Space-separated flags: disabled, clipped (cut by a group), to-texture (a RenderTexture
        /// is active), focused, pressed.</summary>
        public string state;
    }
}
