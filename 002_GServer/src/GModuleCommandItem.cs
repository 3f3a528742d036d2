namespace GServer
{
    /// <summary>
    /// A handler added for a module: the command it is attached to and the handler itself.
    /// </summary>
    public class GModuleCommandItem
    {
        public UIN CommandID { get; set; }
        public object CommandEvent { get; set; }
    }
}
