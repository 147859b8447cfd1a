using UnityEngine;

/// <summary>
/// The point where characters play a prop together: one slot for each of its points, each with
/// the place the character steps off to when the play ends.
/// </summary>
public class TraitPropActionPointPlay : TraitPropActionPoint
{
	[System.Serializable]
	public class Point
	{
		public Transform end;
	}

	public Point[] points = new Point[0];

	protected override int SlotCount
	{
		get { return points.Length; }
	}
}
