/*
 * Contract for saving a list of FSMStates and loading one back.
 */
using ACCESS.FSM;
using System.Collections.Generic;

namespace ACCESS.FSM.Save
{
    public interface iStatesDB {
        void Save(List<FSMStates> states);
        List<ACCESS.FSM.FSMStates> Load();
    }
}
