// Part of the stand-in for the Unity engine: how GUI.DrawTexture fits an image into its rect.
namespace UnityEngine
{
    public enum ScaleMode
    {
        StretchToFill = 0,
        ScaleAndCrop = 1,
        ScaleToFit = 2,
    }
}
