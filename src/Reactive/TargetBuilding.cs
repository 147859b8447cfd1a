/*
 * A building target held by buildingID and printed as Building(id) through InstanceID's own string
 * form.
 */
namespace Reactive
{
    public class TargetBuilding : TargetBase
    {
        public InstanceID buildingID;

        public TargetBuilding(InstanceID buildingID) : base(Targets.Building)
        {
            this.buildingID = buildingID;
        }

        public override string ToString()
        {
            return string.Format("Building({0})", buildingID);
        }
    }
}
