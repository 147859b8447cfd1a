using UnityEngine;

/// <summary>
/// The beauty shop's room: the camera looks in through its front or its rear wall, so one of them
/// is hidden while the shop's state is on.
/// </summary>
public class IndoorBeautyShop : MonoBehaviour
{
	public Transform frontWall;
	public Transform rearWall;
}
