/*
 * Floating bubble showing the sprites of completed factory products, hidden each frame while
 * indoors or while the Factory Widget is open.
 */
using UnityEngine;
using System.Collections.Generic;
using QuavaRix;
using QuavaRix.Blueprint;

public class FactoryCompleteWidget : MonoBehaviour {
	public UIGrid itemsGrid;
	Transform childView;

	const int bgWidthDefault = 81;
	const int bgWidthGap = 65;

	void Awake () {
		childView = transform.Find ("Child");
	}

	public void ShowCompleteProducts(List<int> productRefs)
	{
		// Three or more products get a UIPanel at depth 1 on the child view; with fewer, any panel
		// there is removed.
		if (productRefs.Count >= 3) {
			UIPanel panel = GOHelper.GetComponent<UIPanel> (childView.gameObject);
			panel.depth = 1;
		} else {
			UIPanel panel = childView.GetComponent<UIPanel> ();
			if (panel != null) {
				Destroy (panel);
			}
		}

		Transform bgTransform = this.transform.Find ("Child/BG");
		// Width grows by 65 per extra product: 1 product gives 81, 3 give 211.
		bgTransform.GetComponent<UISprite> ().width = bgWidthDefault + (bgWidthGap * (productRefs.Count -1));

		for (int i=0; i < itemsGrid.transform.childCount; i++) {
			itemsGrid.transform.GetChild(i).gameObject.SetActive(false);
		}

		// Assumes the grid has at least as many children as productRefs; the remaining children
		// stay hidden.
		for (int i=0; i < productRefs.Count; i++) {
			Transform transform = itemsGrid.transform.GetChild(i);
			transform.gameObject.SetActive(true);

			QuavaRix.Blueprint.Stuff stuff = BlueprintStorage.Instance.Tables.Stuff[productRefs[i]];

			if (stuff != null) {
				transform.GetComponent<UISprite>().spriteName = stuff.Name;
			}
		}

		this.itemsGrid.Reposition ();
	}

	void LateUpdate () {
		UpdatePosition ();
	}

	private void UpdatePosition()
	{
		// Toggles only when the state changes, and repositions the grid when the view reappears.
		if (DataManager.Instance.IsOutdoor() == false || ManagerBase<WidgetManager>.Instance.IsWidgetActive("Factory Widget")) {
			if (childView.gameObject.activeSelf) {
				childView.gameObject.SetActive (false);
			}
		} else {
			if (childView.gameObject.activeSelf == false) {
				childView.gameObject.SetActive (true);
				this.itemsGrid.Reposition ();
			}
		}
	}
}
