/// <summary>
/// The kinds of event that the event popup lists; a special item event is told apart as an item
/// or a random box event when the list is built.
/// </summary>
public enum PayEventType
{
	Attendance,
	AttendanceEvent,
	AttendanceComebackEvent,
	PaymentFirstEvent,
	SpecialItemEvent,
	SpecialItemEvent_Item,
	SpecialItemEvent_Random,
	LuxuryItemEvent,
	MoneyAchieveEvent,
	CafeEvent,
	GoalItemEvent,
	GoalAchieveEvent,
	GachaPeriodTicketShop,
}
