using QuavaRix.Blueprint;

/// <summary>
/// One kind of ticket the avatar holds, and how many of it.
/// </summary>
public class TicketItemData
{
	public int RefID;
	public Ticket TicketRef;
	public int Count;
}
