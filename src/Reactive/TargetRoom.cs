/*
 * A room target held by interiorID and printed as Room(id) through InstanceID's own string form.
 */
namespace Reactive
{
    public class TargetRoom : TargetBase
    {
        public InstanceID interiorID;

        public TargetRoom(InstanceID interiorID) : base(Targets.Room)
        {
            this.interiorID = interiorID;
        }

        public override string ToString()
        {
            return string.Format("Room({0})", interiorID);
        }
    }
}
