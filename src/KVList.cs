using System.Collections.Generic;

/// <summary>
/// Key and value pairs kept in the order they were added, walked by index and looked up by key.
/// A key may be added more than once; Remove takes out its first pair.
/// </summary>
public class KVList<TKey, TValue>
{
	private List<KeyValuePair<TKey, TValue>> pairs;

	public KVList()
	{
		pairs = new List<KeyValuePair<TKey, TValue>>();
	}

	public KVList(int capacity)
	{
		pairs = new List<KeyValuePair<TKey, TValue>>(capacity);
	}

	public int Count
	{
		get { return pairs.Count; }
	}

	public KeyValuePair<TKey, TValue> this[int index]
	{
		get { return pairs[index]; }
	}

	public void Add(TKey key, TValue value)
	{
		pairs.Add(new KeyValuePair<TKey, TValue>(key, value));
	}

	public bool Remove(TKey key)
	{
		int index = IndexOf(key);
		if (index < 0)
		{
			return false;
		}
		pairs.RemoveAt(index);
		return true;
	}

	public bool TryGetValue(TKey key, out TValue value)
	{
		int index = IndexOf(key);
		value = index < 0 ? default(TValue) : pairs[index].Value;
		return index >= 0;
	}

	public void Clear()
	{
		pairs.Clear();
	}

	private int IndexOf(TKey key)
	{
		EqualityComparer<TKey> comparer = EqualityComparer<TKey>.Default;
		for (int i = 0; i < pairs.Count; ++i)
		{
			if (comparer.Equals(pairs[i].Key, key))
			{
				return i;
			}
		}
		return -1;
	}
}
