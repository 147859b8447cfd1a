using UnityEngine;

/// <summary>
/// A place on a prop where characters act (sit, lie, play). It has slots for the characters
/// using it; a character takes a free slot with Occupy and gives it back with Release.
/// </summary>
public class TraitPropActionPoint : MonoBehaviour
{
	CharacterBase[] slots;

	/// <summary>
	/// How many characters can use the point at once.
	/// </summary>
	protected virtual int SlotCount
	{
		get { return 1; }
	}

	public CharacterBase[] GetOccupantSlots()
	{
		if (slots == null || slots.Length != SlotCount)
		{
			slots = new CharacterBase[SlotCount];
		}
		return slots;
	}

	public int GetOccupantCount()
	{
		int count = 0;
		foreach (CharacterBase c in GetOccupantSlots())
		{
			if (c != null)
				count++;
		}
		return count;
	}

	/// <summary>
	/// The slot the character holds, or -1.
	/// </summary>
	public int GetOccupantIndex(CharacterBase character)
	{
		return System.Array.IndexOf(GetOccupantSlots(), character);
	}

	/// <summary>
	/// Gives the character the first free slot; false when every slot is taken.
	/// </summary>
	public bool Occupy(CharacterBase character)
	{
		CharacterBase[] s = GetOccupantSlots();
		if (System.Array.IndexOf(s, character) >= 0)
		{
			return true;
		}
		int free = System.Array.IndexOf(s, null);
		if (free < 0)
		{
			return false;
		}
		s[free] = character;
		return true;
	}

	public void Release(CharacterBase character)
	{
		int index = GetOccupantIndex(character);
		if (index >= 0)
		{
			GetOccupantSlots()[index] = null;
		}
	}
}
