using System.Collections.Generic;
using QuavaRix.Blueprint;

/// <summary>
/// The tickets the avatar holds, by ticket ref.
/// </summary>
public class TicketData
{
	public TicketData()
	{
		Items = new Dictionary<int, TicketItemData>();
	}

	public Dictionary<int, TicketItemData> Items { get; private set; }

	public TicketItemData GetItem(int ticketRefID)
	{
		TicketItemData item;
		Items.TryGetValue(ticketRefID, out item);
		return item;
	}

	public int FindItemByRefID(int ticketRefID)
	{
		TicketItemData item = GetItem(ticketRefID);
		return item != null ? item.Count : 0;
	}

	public int FindItemByRefType(TicketType type)
	{
		return FindItemByRefType(type, null);
	}

	/// <summary>
	/// How many tickets of a type the avatar holds; the items are added to found when given.
	/// </summary>
	public int FindItemByRefType(TicketType type, List<TicketItemData> found)
	{
		int count = 0;
		foreach (TicketItemData item in Items.Values)
		{
			if (item.TicketRef.Type != type)
				continue;
			count += item.Count;
			if (found != null)
				found.Add(item);
		}
		return count;
	}

	public bool HasItem(int ticketRefID, int count)
	{
		return FindItemByRefID(ticketRefID) >= count;
	}

	/// <summary>
	/// Sets the count of a ticket; one with none left is dropped.
	/// </summary>
	public void SetItemCount(int ticketRefID, int count)
	{
		TicketItemData item = GetItem(ticketRefID);
		if (item == null)
		{
			item = new TicketItemData { RefID = ticketRefID, TicketRef = BlueprintStorage.Instance.Tables.Ticket[ticketRefID] };
			Items.Add(ticketRefID, item);
		}
		item.Count = count;
		if (count <= 0)
			Items.Remove(ticketRefID);
	}
}
