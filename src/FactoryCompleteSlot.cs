/*
 * Shows one finished factory product and plays its arrival effect. The icon is pushed up and
 * tweened back, and after the tween time the FX sprite animation plays and then hides itself.
 */
using UnityEngine;
using System.Collections;
using QuavaRix;
using QuavaRix.Blueprint;

public class FactoryCompleteSlot : MonoBehaviour {
	public UISprite itemSprite;

	public QuavaRix.FactoryProduct product;
	public int count;

	/// <summary>
	/// Id of the last icon tween, cancelled in OnDestroy so that LeanTween doesn't move a destroyed
	/// object.
	/// </summary>
	int tweenID = 0;
	const float positionTime = 0.3f;
	const float positionVal = 20f;

	public void OnDestroy()
	{
		if (tweenID != 0) {
			LeanTween.cancel (tweenID);
		}
	}

	public void UpdateView(QuavaRix.FactoryProduct product)
	{
		this.product = product;

		QuavaRix.Blueprint.Stuff stuff = BlueprintStorage.Instance.Tables.Stuff[product.ItemRef];
		this.itemSprite.spriteName = stuff.Name;	

        // The quantity comes from the factory recipe keyed by the same ItemRef as the stuff.
        this.count = BlueprintStorage.Instance.Tables.FactoryRecipe[product.ItemRef].Quantity;
	}

	public void PlayAddFx() {
        if (this.transform == null || this.transform.gameObject.activeSelf == false)
        {
            return;
        }

		Transform fxTransform = this.transform.Find ("FX");
		fxTransform.gameObject.SetActive (true);
		PlayPositionEffect();
		if (this.gameObject.activeInHierarchy == true) {
			StartCoroutine (this.PlaySpriteAnimation (fxTransform.GetComponent<UISpriteAnimation>()));
        }
	}

	void PlayPositionEffect()
	{
        if (this.transform == null || this.transform.gameObject.activeSelf == false)
        {
            return;
        }

		Vector3 localPos = this.transform.Find ("Icon").localPosition;
		// Offsets the icon 20 units up and tweens it back to its saved position over 0.3 seconds.
		this.transform.Find ("Icon").localPosition += new Vector3 (0,positionVal,0);

		tweenID = LeanTween.moveLocal (transform.Find ("Icon").gameObject, localPos, positionTime).setEase (LeanTweenType.easeInOutQuad).id;
	}

	IEnumerator PlaySpriteAnimation(UISpriteAnimation anim) {
		// Waits for the position tween before playing, then hides the FX object once the animation
		// stops.
		yield return new WaitForSeconds(positionTime);
		anim.Play();
		while (anim.isPlaying) {
			yield return null;
		}		
		anim.gameObject.SetActive (false);
	}

}
