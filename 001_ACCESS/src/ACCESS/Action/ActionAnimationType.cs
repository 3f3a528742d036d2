/*
 * Four commands an animation can receive: run, stop, pause, continue.
 */
namespace ACCESS.Action
{
    public enum ActionAnimationType
    {
        Run,
        Stop,
        Pause,
        Continue
    }
}
