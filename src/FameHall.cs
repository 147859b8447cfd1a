/*
 * Empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;
using QuavaRix;
public class FameHall : MonoBehaviour
{
}
