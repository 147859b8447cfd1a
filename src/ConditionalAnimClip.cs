/// <summary>
/// A clip a prop's actor may play, with the blackboard expression under which it is chosen
/// (empty: always). Of a list, the last clip whose condition holds is played.
/// </summary>
[System.Serializable]
public class ConditionalAnimClip
{
	public string clip;
	public string selectIf;
}
