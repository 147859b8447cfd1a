using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A history of fixed capacity, oldest first: once full, each Add drops the oldest entry.
/// </summary>
public class ConsoleBuffer<T> : IEnumerable<T>
{
	private Queue<T> items;
	private int capacity;

	public ConsoleBuffer(int capacity)
	{
		this.capacity = capacity;
		items = new Queue<T>(capacity);
	}

	public int Count
	{
		get { return items.Count; }
	}

	public void Add(T item)
	{
		if (items.Count >= capacity)
		{
			items.Dequeue();
		}
		items.Enqueue(item);
	}

	public IEnumerator<T> GetEnumerator()
	{
		return items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
