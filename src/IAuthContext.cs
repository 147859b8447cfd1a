using System.Collections;
using QuavaRix;

/// <summary>
/// One login or town-visit flow. NetworkManager and NetworkHelper hand it each step's ack (dispatch
/// server auth, town booking, town server auth, login prepare, town visit) and the drops of either
/// connection; the flow decides the next step.
/// </summary>
public interface IAuthContext
{
	long UserID { get; }
	long AvatarID { get; }
	long TownID { get; }
	ConnectionMode ConnectionMode { get; }

	void OnDSDisconnected();
	void OnDSAccountAuthAck(DSAccountAuthAck po);
	void OnDSTownBookingAck(DSTownBookingAck po);
	void OnAvatarTownLoginPrepare(AvatarTownLoginPrepareAck po);

	void OnTSDisconnected();
	void OnTSAccountAuthAck(TSAccountAuthAck po);
	void OnAvatarRegisterAck(AvatarRegisterAck po);
	void OnAvatarUnregisterAck(AvatarUnregisterAck po);

	/// <summary>
	/// Runs as a job: applies the visit and configures the town step by step.
	/// </summary>
	IEnumerator OnAvatarTownLoginVisitAck(AvatarTownLoginVisitAck po);
}
