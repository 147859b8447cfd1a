/*
 * A spawn point target held by name and printed as SpawnPoint(name); a null name prints
 * SpawnPoint().
 */
namespace Reactive
{
    public class TargetSpawnPoint : TargetBase
    {
        public string name;

        public TargetSpawnPoint(string name) : base(Targets.SpawnPoint)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return string.Format("SpawnPoint({0})", name);
        }
    }
}
