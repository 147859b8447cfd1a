/*
 * Fades a posy's model from opaque to invisible over about two-thirds of a second. After the fade
 * it deletes the posy's record from DataManager and destroys its controller through PosyManager.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(TraitTouchable))]
[RequireComponent(typeof(TraitTimeTrigger))]
[RequireComponent(typeof(TraitCoroutineQ))]
public class PosyObject : FieldObject
{
    IEnumerator Disappear()
    {
        float speed = 1.5f;
        float alphaTime = 0f;

        GameObject onObj = null;
        onObj = transform.Find("DRT/m").gameObject;

        // alphaTime grows by deltaTime × 1.5 and is clamped to 1. At 60 fps each step is 0.025, so
        // the fade takes about 40 frames.
        while (alphaTime < 1f)
        {
            alphaTime = Mathf.Clamp01(alphaTime + Time.deltaTime * speed);
            // The eased value runs from 0 to 1, so the alpha written runs from 1 down to 0.
            SetPosyAlpha(onObj, 1f - MathFunctions.TweenCurve(LeanTweenType.easeOutQuad, 0f, 1f, alphaTime));
            yield return null;
        }

        // The cleanup runs only after the fade loop ends. The posy's data is deleted by its ID
        // cast to int, then its controller is destroyed.
        InstanceID posyID = GetComponent<Identity>().instanceID;
        ManagerBase<DataManager>.Instance.DelPosy((int)posyID.id);
        ManagerBase<PosyManager>.Instance.DestroyController(posyID);
    }

    void SetPosyAlpha(GameObject obj, float alpha)
    {
        Renderer[] r = obj.GetComponentsInChildren<Renderer>();
        if (r == null) return;

        for (int i = 0; i < r.Length; i++)
            r[i].material.SetFloat("_Alpha", Mathf.Clamp01(alpha));
    }

	public override Vector3 GetTargetLookAtPosition()
	{
		// The look-at target sits 2 units above the object's pivot.
		return transform.position + Vector3.up*2f;
	}
}
