/*
 * A target at float x and y. ToString uses the invariant culture, so 1.5 and 2 print Pos(1.5,2) on
 * any locale.
 */
using System.Globalization;

namespace Reactive
{
    public class TargetPos : TargetBase
    {
        public float x;
        public float y;

        public TargetPos(float x, float y) : base(Targets.Pos)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Pos({0},{1})", x, y);
        }
    }
}
