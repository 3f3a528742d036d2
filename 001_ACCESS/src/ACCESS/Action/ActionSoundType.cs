/*
 * Sound commands: play, stop or PingPong; Play is the zero default.
 */
namespace ACCESS.Action
{
    public enum ActionSoundType
    {
        Play,
        Stop,
        PingPong
    }
}
