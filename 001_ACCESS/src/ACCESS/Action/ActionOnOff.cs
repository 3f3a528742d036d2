/*
 * Switch states On and Off, plus PingPong and a None value.
 */
namespace ACCESS.Action
{
    public enum ActionOnOff
    {
        On,
        Off,
        PingPong,
        None
    }
}
