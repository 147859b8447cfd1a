using System.Globalization;
using BehaviorTree;

namespace Reactive
{
    /// <summary>
    /// A scene object named through a blackboard variable. A positive distance stops short of the
    /// object; the offsets move the spot in logic space.
    /// </summary>
    public class TargetObject : TargetBase
    {
        public IBValue objectRef;
        public float distance;
        public float offsetX;
        public float offsetY;

        public TargetObject(IBValue objectRef, float distance, float offsetX, float offsetY) : base(Targets.Object)
        {
            this.objectRef = objectRef;
            this.distance = distance;
            this.offsetX = offsetX;
            this.offsetY = offsetY;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Object({0},{1})", objectRef, distance);
        }
    }
}
