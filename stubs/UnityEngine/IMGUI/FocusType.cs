// Part of the stand-in for the Unity engine: how a control takes keyboard focus.
namespace UnityEngine
{
    public enum FocusType
    {
        Keyboard = 1,
        Passive = 2,
    }
}
