using System;

/// <summary>
/// Names one world object: its kind and its number within that kind. Used as a dictionary key, so
/// two ids are equal when both parts are.
/// </summary>
public struct InstanceID : IEquatable<InstanceID>
{
	public static readonly InstanceID InvalidID = new InstanceID(IdentifierType.Undefined, 0);

	public IdentifierType idType;
	public long id;

	public InstanceID(IdentifierType idType, long id)
	{
		this.idType = idType;
		this.id = id;
	}

	public bool Equals(InstanceID other)
	{
		return idType == other.idType && id == other.id;
	}

	public override bool Equals(object obj)
	{
		return obj is InstanceID && Equals((InstanceID)obj);
	}

	public override int GetHashCode()
	{
		return ((int)idType * 397) ^ id.GetHashCode();
	}

	public static bool operator ==(InstanceID a, InstanceID b)
	{
		return a.Equals(b);
	}

	public static bool operator !=(InstanceID a, InstanceID b)
	{
		return !a.Equals(b);
	}

	public override string ToString()
	{
		return idType + ":" + id;
	}
}
