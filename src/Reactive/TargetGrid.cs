/*
 * A grid-cell target with integer x and y, printed as Grid(x,y); for example, x 3 and y -2 print
 * Grid(3,-2).
 */
namespace Reactive
{
    public class TargetGrid : TargetBase
    {
        public int x;
        public int y;

        public TargetGrid(int x, int y) : base(Targets.Grid)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString()
        {
            return string.Format("Grid({0},{1})", x, y);
        }
    }
}
