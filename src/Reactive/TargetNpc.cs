/*
 * An NPC target held by npcRefID and printed as Npc(npcRefID); for example, 42 prints Npc(42).
 */
namespace Reactive
{
    public class TargetNpc : TargetBase
    {
        public int npcRefID;

        public TargetNpc(int npcRefID) : base(Targets.Npc)
        {
            this.npcRefID = npcRefID;
        }

        public override string ToString()
        {
            return string.Format("Npc({0})", npcRefID);
        }
    }
}
