using System.Collections;
using UnityEngine;

/// <summary>
/// The balloon beside the order board that carries supplied orders away: it rises out of sight
/// and comes back down once the order is delivered.
/// </summary>
public class HotAirBalloon : MonoBehaviour
{
	const float FlyHeight = 30f;
	const float FlySeconds = 3f;

	Vector3 groundPos;
	bool away;

	void Awake()
	{
		groundPos = transform.localPosition;
	}

	public void FlyAway()
	{
		if (!away)
		{
			away = true;
			StopAllCoroutines();
			StartCoroutine(Fly(groundPos + Vector3.up * FlyHeight));
		}
	}

	public void Land()
	{
		if (away)
		{
			away = false;
			StopAllCoroutines();
			StartCoroutine(Fly(groundPos));
		}
	}

	IEnumerator Fly(Vector3 to)
	{
		Vector3 from = transform.localPosition;
		for (float t = 0f; t < 1f; )
		{
			t = Mathf.Clamp01(t + Time.deltaTime / FlySeconds);
			transform.localPosition = from + (to - from) * t;
			yield return null;
		}
	}
}
