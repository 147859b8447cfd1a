/// <summary>
/// The kinds of event that the event popup lists; a special item event is told apart as a basic
/// (SpecialItemEvent) or a luxury one (LuxuryItemEvent) when the list is built.
/// </summary>
public enum PayEventType
{
	Attendance,
	AttendanceEvent,
	AttendanceComebackEvent,
	PaymentFirstEvent,
	SpecialItemEvent,
	LuxuryItemEvent,
	MoneyAchieveEvent,
	CafeEvent,
	GoalItemEvent,
	GoalAchieveEvent,
	GachaPeriodTicketShop,
}
