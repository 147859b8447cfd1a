/*
 * Turns a message type into an int id: djb2 hash of its full name.
 */
using System;

public static class MessageHash
{
	public static int ToId(Type msgtype)
	{
		return GetHashCode(msgtype.FullName);
	}

	internal static int GetHashCode(string str)
	{
		uint hash = 5381;
		foreach (var i in str)
		{
			hash = (hash << 5) + hash + i;
		}
		return (int)hash;
	}
}
