using UnityEngine;

/// <summary>
/// The town's ground: it links the fixed objects of the outdoor map, which the game reaches
/// through GameManager.Scene.GetGround().
/// </summary>
public class Ground : MonoBehaviour
{
	public Pond pond;
	public OrderBoard orderBoard;
	public HotAirBalloon hotAirBalloon;
	public GameObject roadShop;
	public DeliveryPot deliveryPot;
	public FishGuidebook fishguideBook;
	public Gacha gacha;
	public CallDweller callDweller;
	public FameStatue fameStatue;
	public TrainStation trainStation;
	public GameObject dock;

	/// <summary>
	/// Shows the railroad as the town's data has it, without the opening effect.
	/// </summary>
	public void UpdateRailroad()
	{
		trainStation.UpdateRailroad(false);
	}
}
