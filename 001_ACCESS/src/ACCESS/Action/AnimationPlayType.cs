/*
 * Playback mode: once or PingPong; Once is the zero default.
 */
namespace ACCESS.Action
{
    public enum AnimationPlayType
    {
        Once,
        PingPong
    }
}
