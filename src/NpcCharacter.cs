/// <summary>
/// The character of an NPC, driven by its agent.
/// </summary>
public class NpcCharacter : CharacterBase
{
	protected NpcData npcData;

	public void Setup(NpcData npcData)
	{
		this.npcData = npcData;
		npcData.npc = this as NPC;
		identity.instanceID = npcData.id;
		identity.refID = npcData.npcRef.ID;
	}

	public NpcData GetNpcData()
	{
		return npcData;
	}
}
