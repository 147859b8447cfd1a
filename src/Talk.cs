using UnityEngine;

/// <summary>
/// Marks a character that the player can talk to; the dialog state and its events carry it as
/// the talk that opened the dialog.
/// </summary>
public class Talk : MonoBehaviour
{
}
