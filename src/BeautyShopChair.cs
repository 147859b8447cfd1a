using UnityEngine;

/// <summary>
/// The beauty shop's chair; its model is the child "m", which the beauty shop state turns.
/// </summary>
public class BeautyShopChair : MonoBehaviour
{
}
