namespace Reactive
{
    public class TargetWaypoint : TargetBase
    {
        /// <summary>
        /// Path group in the waypoint pool; id 0 asks for any path of the group.
        /// </summary>
        public string group;
        public int id;

        public TargetWaypoint(string group, int id) : base(Targets.Waypoint)
        {
            this.group = group;
            this.id = id;
        }

        public override string ToString()
        {
            return string.Format("Waypoint({0},{1})", group, id);
        }
    }
}
