/*
 * FSM state IDs; NONE is zero, the value of unset fields.
 */
using ACCESS.FSM;

namespace ACCESS.FSM
{
    public enum FSMStates
    {
        NONE = 0,

        Mouse_Mobile_OnDragDisable = 1,
        Mouse_Mobile_OnDragEnable = -2,
    }
}
