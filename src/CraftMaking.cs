using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The making place of the craft shop: its particle objects light up one by one while a craft is
/// made (UIStateCraftShop).
/// </summary>
public class CraftMaking : MonoBehaviour
{
	public List<GameObject> partcles = new List<GameObject>();
}
