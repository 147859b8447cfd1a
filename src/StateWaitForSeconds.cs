using UnityEngine;

/// <summary>
/// A wait of game seconds inside a state or a cutscene coroutine, counted from the first frame
/// it is asked; an infinite length never ends.
/// </summary>
public class StateWaitForSeconds : CustomYieldInstruction
{
	private float seconds;
	private float endTime = -1f;

	public StateWaitForSeconds(float seconds)
	{
		this.seconds = seconds;
	}

	public override bool keepWaiting
	{
		get
		{
			if (endTime < 0f)
			{
				endTime = Time.time + seconds;
			}
			return Time.time < endTime;
		}
	}
}
