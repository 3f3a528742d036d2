// Part of the stand-in for the Unity engine: how a control takes keyboard focus.
namespace UnityEngine
{
    public enum FocusType
    {
        Native = 0,
        Keyboard = 1,
        Passive = 2,
    }
}
