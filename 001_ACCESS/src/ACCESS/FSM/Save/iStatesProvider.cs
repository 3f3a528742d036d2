/*
 * Contract with parameterless Save and Load for state persistence.
 */
namespace ACCESS.FSM.Save
{
    public interface iStatesProvider
    {
        void Save();
        void Load();
    }
}
