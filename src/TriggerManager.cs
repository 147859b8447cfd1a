/// <summary>
/// What the NPCs do on what they perceive: an NPC the player comes near for the first time greets
/// with a bubble, its UI string "Greeting_&lt;Npc name&gt;" (an NPC without one stays silent).
/// </summary>
public class TriggerManager : ManagerBase<TriggerManager>
{
	public const string GreetingPrefix = "Greeting_";

	public void OnPerceived(NPC npc, Talkative.EventBits events)
	{
		if ((events & Talkative.EventBits.Approach) == 0)
			return;
		var data = npc.GetNpcData();
		if (data.spokeGreeting)
			return;
		string greeting = BlueprintStorage.Instance.GetUIString(GreetingPrefix + data.npcRef.Name);
		if (string.IsNullOrEmpty(greeting))
			return;
		data.spokeGreeting = true;
		ManagerBase<DialogManager>.Instance.Speak(npc, greeting);
	}
}
