using UnityEngine;

/// <summary>
/// The face of a character: each expression is a child of "Face" named after it ("Idle", "Smile",
/// "Murmur" ...); the chosen one shows and the others hide. An expression that is not held goes
/// back to Idle after one play of the face clip.
/// </summary>
public class CharacterFace : MonoBehaviour
{
	public const float ExpressionTime = 2f;

	private string current = "Idle";
	private float backToIdleAt = -1f;

	public string CurrentExpr
	{
		get { return current; }
	}

	/// <summary>
	/// With hold the expression stays until changed; with immediately it shows at once even if the
	/// same one shows now (restarting its time).
	/// </summary>
	public void ChangeFacialExpr(string expr, bool hold, bool immediately)
	{
		if (expr == current && !immediately)
			return;

		var faces = transform.Find("Face");
		if (faces != null)
		{
			bool found = faces.Find(expr) != null;
			foreach (Transform child in faces)
				child.gameObject.SetActive(found ? child.name == expr : child.name == "Idle");
		}
		current = expr;
		backToIdleAt = hold || expr == "Idle" ? -1f : Time.time + ExpressionTime;
	}

	void Update()
	{
		if (backToIdleAt >= 0f && Time.time >= backToIdleAt)
			ChangeFacialExpr("Idle", false, true);
	}
}
