using Nettention.Proud;
using QuavaRix;
using UnityEngine;

/// <summary>
/// Keeps the player's character in step on the other players' screens: NotifySpawn announces
/// where it stands to a P2P group (or one member), and while the town is up each move of more
/// than MoveThreshold is sent to the group at most every SendInterval seconds.
/// </summary>
public class CharacterNetSync : MonoBehaviour
{
	public const float SendInterval = 0.5f;
	public const float MoveThreshold = 0.1f;

	private long syncID;
	private Vector2 lastSentPos;
	private float lastSentAngle;
	private float nextSendTime;

	public void NotifySpawn(int p2pGroupID)
	{
		var character = GetComponent<CharacterBase>();
		var interiorID = ManagerBase<DataManager>.Instance.GetWorldScene().InteriorID;
		NetworkHelper.P2P.SendPositionSpawn(p2pGroupID, interiorID.idType, interiorID.id, character.currentPosition, character.currentHeight, character.currentAngle, new PeerInfo(), new SpawnAction());
		lastSentPos = character.currentPosition;
		lastSentAngle = character.currentAngle;
	}

	void Update()
	{
		if (!GameManager.IsTownConfigured() || ManagerBase<DataManager>.Instance.GetP2PGroupID() == (int)HostID.HostID_None || Time.time < nextSendTime)
			return;
		var character = GetComponent<CharacterBase>();
		if (Vector2.Distance(character.currentPosition, lastSentPos) <= MoveThreshold && Mathf.Abs(CharacterBase.DeltaAngle(lastSentAngle, character.currentAngle)) < 1f)
			return;
		nextSendTime = Time.time + SendInterval;
		lastSentPos = character.currentPosition;
		lastSentAngle = character.currentAngle;
		NetworkHelper.P2P.SendPositionMove(++syncID, lastSentPos, lastSentAngle);
	}
}
