/*
 * Keeps one AnimationCurve as an inspector-editable field on an object.
 */
using UnityEngine;
public class TAnimationCurve : MonoBehaviour
{
    public AnimationCurve curve;
}
