/*
 * Keeps three HUD money counters in step with the avatar's money and plays a sprite animation on a
 * counter on request. Each frame Update compares the money with the values it last drew and
 * rewrites only the labels that changed. Show makes the counters visible, turns off any FX and
 * resets the cached values, so the next draw rewrites all three at once.
 */
using UnityEngine;

/// <summary>
/// Coin, crystal and heart counters of the HUD. Update polls the avatar's money and redraws a
/// label only when its value changed; the FX play when goods fly into a counter.
/// </summary>
public class MainHUDMoney : MonoBehaviour {

	private UILabel uiCoin;
	private UILabel uiCrystal;
	private UILabel uiHeart;

	/// <summary>
	/// -1 marks a counter as not drawn yet, so the first Update writes it whenever the money is
	/// zero or more.
	/// </summary>
	private int currentCoin = -1;
	private int currentCrystal = -1;
	private int currentHeart = -1;

	private void Awake() {
		uiCoin = GetCoinTarget().Find("Value").GetComponent<UILabel>();
		uiCrystal = GetCrystalTarget().Find("Value").GetComponent<UILabel>();
		uiHeart = GetHeartTarget().Find("Value").GetComponent<UILabel>();
	}

	public void Show() {
		GetCoinTarget().gameObject.SetActive(true);
		GetCrystalTarget().gameObject.SetActive(true);
		GetHeartTarget().gameObject.SetActive(true);

		ResetFX();
		currentCoin = currentCrystal = currentHeart = -1;
		// Called directly so the labels are right at once, not one frame later.
		Update();
	}

	private void Update() {
		AvatarMoneyData money = DataManager.Instance.GetMyAvatar().Money;
		if (money.Coin != currentCoin) {
			currentCoin = money.Coin;
			uiCoin.text = currentCoin.ToNumberString();
		}
		if (money.Crystal != currentCrystal) {
			currentCrystal = money.Crystal;
			uiCrystal.text = currentCrystal.ToNumberString();
		}
		if (money.Heart != currentHeart) {
			currentHeart = money.Heart;
			uiHeart.text = currentHeart.ToNumberString();
		}
	}

	#region FX

	public void PlayCoinFX() {
		PlayFX(GetCoinTarget());
	}

	public void PlayCrystalFX() {
		PlayFX(GetCrystalTarget());
	}

	public void PlayHeartFX() {
		PlayFX(GetHeartTarget());
	}

	private void PlayFX(Transform target) {
		Transform fx = target.Find("FX");
		// The FX object is switched on before its animation starts; ResetFX in Show hides it
		// again.
		fx.gameObject.SetActive(true);
		StartCoroutine(GUIUtil.PlaySpriteAnimation(fx.GetComponent<UISpriteAnimation>()));
	}

	private void ResetFX() {
		GetCoinTarget().Find("FX").gameObject.SetActive(false);
		GetCrystalTarget().Find("FX").gameObject.SetActive(false);
		GetHeartTarget().Find("FX").gameObject.SetActive(false);
	}

	#endregion

	#region GetTarget

	public Transform GetCoinTarget() {
		return transform.Find("T/V/Coin");
	}

	public Transform GetCrystalTarget() {
		return transform.Find("T/V/Crystal");
	}

	/// <summary>
	/// Where flying hearts land.
	/// </summary>
	public Transform GetHeartTarget() {
		return transform.Find("T/V/Heart");
	}

	#endregion
}
