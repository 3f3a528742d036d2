using System;

namespace ACCESS.Attributes
{
    /// <summary>
    /// Names the group a handler component is listed under.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class GroupAttribute : Attribute
    {
        public readonly string group;

        public GroupAttribute(string group)
        {
            this.group = group;
        }
    }
}
