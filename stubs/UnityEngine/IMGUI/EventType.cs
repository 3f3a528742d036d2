// Part of the stand-in for the Unity engine: IMGUI event types, with Unity's numbers.
namespace UnityEngine
{
    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        MouseMove = 2,
        MouseDrag = 3,
        KeyDown = 4,
        KeyUp = 5,
        Repaint = 7,
        Layout = 8,
        Ignore = 11,
        Used = 12,
        DragExited = 15,
        ContextClick = 16,

        // Legacy lowercase names the scripts still use.
        mouseDown = 0,
        mouseUp = 1,
        mouseDrag = 3,
        repaint = 7,
    }
}
