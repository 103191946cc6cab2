using System;

namespace AlriDex.WPF
{
    /// <summary>
    /// A handler to attach to the named event of controls whose type is TargetType or derives from it.
    /// </summary>
    public class EventDefinition
    {
        public Type TargetType { get; set; }
        public string EventName { get; set; }
        public Delegate Handler { get; set; }
    }
}
