/*
 * Holds a relation's settings: its mode (OneWay by default), a synced flag, a name and two untyped
 * update conditions. The three virtual update methods are empty, so calling them on this class has
 * no effect and overrides supply the work.
 */
namespace AlriDex.Common
{
    public class RelationBase
    {
        public RelationMode Mode { get; set; }
        public bool IsSynced { get; set; }
        public string Name { get; set; }

        public object UpdateDestinationCondition { get; set; }
        public object UpdateSourceCondition { get; set; }

        public RelationBase(RelationMode mode = RelationMode.OneWay, bool isSynced = false,string name = "")
        {
            Mode = mode;
            IsSynced = isSynced;
            Name = name;
        }

        public virtual void UpdateDestination(object target)
        {

        }

        public virtual void UpdateSource(object target)
        {

        }

        public virtual void Sync(object target)
        {

        }
    }
}
