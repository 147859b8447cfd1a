using UnityEngine;

/// <summary>
/// Data assets made in the editor and linked from prefabs.
/// </summary>
public static class CData
{
	/// <summary>
	/// A map of bytes, one a cell, row by row (a room's grid attributes or its edges).
	/// </summary>
	public class GridByteData : ScriptableObject
	{
		public byte[] bytes;
	}
}
