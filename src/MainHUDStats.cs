/*
 * Keeps the HUD's level, experience gauge, field point and interior point readouts in step with
 * avatar, town and house data. OnEnable fetches the data objects, and Update polls them each
 * frame, redrawing only when a cached value differs. Experience animates toward its target and
 * fills to the old maximum before a level change. Points are copied straight in.
 */
using UnityEngine;

public class MainHUDStats : MonoBehaviour {

	private UILabel uiLevel;
	private UISlider uiExpSlider;
	private UILabel uiExpRate;

	private UILabel uiFPRate;
	private UILabel uiIPRate;

	private int currentLevel = 0;
	private float currentExp = 0;
	private int currentMaxExp = 0;

	private MyAvatarData avatarData;
	private TownData townData;

	/// <summary>
	/// Starting at -1 makes the first Update refresh the label for any real value other than -1.
	/// </summary>
	private int currentFieldPoint = -1;
	private int currentInteriorPoint = -1;


    #region Unity

    private void Awake() {
		Transform expTarget = GetExpTarget();
		uiLevel = expTarget.Find("Value").GetComponent<UILabel>();
		uiExpSlider = expTarget.parent.GetComponent<UISlider>();
		uiExpRate = expTarget.parent.Find("Rate").GetComponent<UILabel>();

		uiFPRate = GetFieldPointTarget().Find("Rate").GetComponent<UILabel>();
		uiIPRate = GetInteriorPointTarget().Find("Rate").GetComponent<UILabel>();
	}

	/// <summary>
	/// Update and ForceUpdate depend on these being fetched first.
	/// </summary>
	private void OnEnable() {
		avatarData = DataManager.Instance.GetMyAvatar();
		townData = DataManager.Instance.GetTown();
	}

	public void Show(bool exp = false, bool fp = false, bool ip = false) {
		GetExpTarget().gameObject.SetActive(exp);
		GetFieldPointTarget().gameObject.SetActive(fp);
		GetInteriorPointTarget().gameObject.SetActive(ip);

		// Snaps the gauge to the current values without animation.
		ResetFX();
		ForceUpdate();
	}

	public void Hide() {
		GetExpTarget().gameObject.SetActive(false);
		GetFieldPointTarget().gameObject.SetActive(false);
		GetInteriorPointTarget().gameObject.SetActive(false);
	}

	public void ForceUpdate() {
		UpdateExp(avatarData.FXLevel, avatarData.Stat.FxExp, avatarData.Stat.FxMaxExp, false);
	}

	private void Update() {
		if (DataManager.Instance.IsInMyTown()) {
			// The float display value is compared with the integer target, so UpdateExp runs every
			// frame until currentExp lands exactly on FxExp.
			if (avatarData.FXLevel != currentLevel || avatarData.Stat.FxExp != currentExp)
				UpdateExp(avatarData.FXLevel, avatarData.Stat.FxExp, avatarData.Stat.FxMaxExp);

			if (townData.FieldPoint != currentFieldPoint)
				UpdateFieldPoint();

			var myHouse = DataManager.Instance.GetMyHouse();
			if (myHouse != null && myHouse.InteriorPoint != currentInteriorPoint)
				UpdateInteriorPoint(myHouse);
		} else if (DataManager.Instance.GetTown().ID != -1) {
			if (townData.FieldPoint != currentFieldPoint)
				UpdateFieldPoint();

			var house = DataManager.Instance.GetHouse();
			if (house != null && house.InteriorPoint != currentInteriorPoint)
				UpdateInteriorPoint(house);
		}
	}

	#endregion

	#region Exp

	/// <summary>
	/// With progress false the display snaps to the targets. Otherwise each call moves currentExp
	/// by one frame step, at 200 per second times max(rValue / 10, 1).
	/// </summary>
	private void UpdateExp(int targetLevel, int targetExp, int maxExp, bool progress = true) {
		if (progress) {
			float rValue = currentMaxExp - currentExp;

			// level up
			if (currentLevel < targetLevel) {
				// A level-up first fills the bar to the old maximum. On the next frame the level
				// jumps straight to targetLevel, even across several levels, and the bar refills
				// from 0.
				if (currentExp == currentMaxExp) {
					currentLevel = targetLevel;
					currentMaxExp = maxExp;
					currentExp = 0;
				} else {
					// Example: max 1000 and exp 200 give rValue 800 and a factor of 80, so at
					// deltaTime 0.016 the step is 256.
					currentExp += Time.deltaTime * 200 * FloatMax(rValue / 10, 1);
					if (currentExp > currentMaxExp)
						currentExp = currentMaxExp;
				}
			} else {
				currentExp += Time.deltaTime * 200 * FloatMax(rValue / 10, 1);
				// If the target is below the display with no level change, the gauge drops
				// straight to the target.
				if (currentExp > targetExp)
					currentExp = targetExp;
			}
		} else {
			currentLevel = targetLevel;
			currentExp = targetExp;
			currentMaxExp = maxExp;
		}

		uiLevel.text = currentLevel.ToString();
		// A zero maximum shows an empty bar rather than dividing by zero.
		float ratio = currentMaxExp == 0 ? 0 : Mathf.Min(currentExp / currentMaxExp, 1f);
		uiExpSlider.value = ratio;
		uiExpRate.text = currentExp.ToNumberString() + "/" + currentMaxExp.ToNumberString();

		SetLandExpand();
	}

	private float FloatMax (float v1, float v2) {
		return v1 > v2 ? v1 : v2;
	}

	#endregion

	#region Point

	private void UpdateFieldPoint() {
		// Leaves currentFieldPoint stale while the section is hidden, so Update keeps retrying
		// until the section is shown.
		if (!GetFieldPointTarget().gameObject.activeSelf)
			return;

		int nextFieldPoint = DataManager.Instance.GetTown().FieldPoint;
		uiFPRate.text = nextFieldPoint.ToNumberString();
		currentFieldPoint = nextFieldPoint;

		SetLandExpand();
	}

	private void UpdateInteriorPoint(HouseData houseData) {
		if (!GetInteriorPointTarget().gameObject.activeSelf)
			return;

		int nextInteriorPoint = houseData.InteriorPoint;
		uiIPRate.text = nextInteriorPoint.ToNumberString();
		currentInteriorPoint = nextInteriorPoint;
	}

	#endregion

	public Transform GetExpTarget() {
		return transform.Find("LT/H/Profile/Gauge/Lv");
	}

	public Transform GetFieldPointTarget() {
		return transform.Find("LT/H/FieldPoint");
	}

	public Transform GetInteriorPointTarget() {
		return transform.Find("LT/H/InteriorPoint");
	}

	public Transform GetLandExpandTarget() {
		return transform.Find("LB/H/Grid/LandExpansion");
	}

	private void ResetFX() {
		Transform expTarget = GetExpTarget();
		if (expTarget.gameObject.activeSelf)
			expTarget.Find("FX").gameObject.SetActive(false);
	}

	#region FX

	public void PlayExpFX() {
		Transform expTarget = GetExpTarget();
		if (expTarget.gameObject.activeSelf)
			StartCoroutine(GUIUtil.PlaySpriteAnimation(expTarget.Find("FX").GetComponent<UISpriteAnimation>()));
	}

	#endregion

	/// <summary>
	/// Re-evaluated on every experience or field point redraw.
	/// </summary>
	private void SetLandExpand() {
		Transform landExpand = GetLandExpandTarget();
		if (SiteManager.Instance.GetOpenSiteEnough())
			landExpand.gameObject.SetActive(true);
		else
			landExpand.gameObject.SetActive(false);
	}
}
