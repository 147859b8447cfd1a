/*
 * Controls the top-left HUD buttons for ranking, login events and the billing box. Show and Hide
 * set their visibility and then re-lay out TGrid, while the update methods set the New badges and
 * the fame icon from avatar data.
 */
using System.Text;
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

public class MainHUDTopMenu : MonoBehaviour {

	/// <summary>
	/// The ranking and login event buttons follow the arguments, the billing box follows the
	/// avatar's billing list, and the ranking FX is switched off.
	/// </summary>
	public void Show(bool ranking = false, bool loginEvent = false) {
		GetRankingTarget().gameObject.SetActive(ranking);
		GetLoginEventTarget().gameObject.SetActive(loginEvent);
		UpdateBillingBox();
        UpdatePosition();
        ResetFX();
	}

	public void Hide() {
		GetRankingTarget().gameObject.SetActive(false);
		GetLoginEventTarget().gameObject.SetActive(false);
		GetBillingBoxTarget().gameObject.SetActive(false);
        UpdatePosition();   // 순서 조심. Billing Icon 숨김 처리 후 UpdatePosition
	}

    #region Position

    public void UpdatePosition() {
        transform.Find("LT/V/TGrid").GetComponent<UIGrid>().Reposition();
    }

    #endregion

    #region New Icon

    public void UpdateNewIcons() {  // Event
        GetLoginEventTarget().Find("New").gameObject.SetActive(IsNewEvent());
    }

    public void UpdateFameIcons() {    // Fame
        // Builds the sprite name from the Fame table's FameIcon for the avatar's fame reference,
        // so star becomes star_50.
        int fameRef = DataManager.Instance.GetMyAvatar().AvatarFame.FameRef;
        var fame = BlueprintStorage.Instance.Tables.Fame[fameRef];

        StringBuilder spriteName = new StringBuilder(fame.FameIcon);
        spriteName.Append("_50");  //sprite 리소스 50으로 고정
        
        GetRankingTarget().Find("Icon").GetComponent<UISprite>().spriteName = spriteName.ToString();
    }

    public void UpdateNewFameRanking(bool isUpdate) {
        GetRankingTarget().Find("New").gameObject.SetActive(isUpdate);
    }

    private bool IsNewEvent() {
        MyAvatarData avatar = DataManager.Instance.GetMyAvatar();
        // A null event list gives no badge. Otherwise the badge is lit if any event reports IsNew.
        return avatar.EventData.EventList != null ? avatar.EventData.EventList.Exists(a => a.IsNew()) : false;
    }
	
	public void UpdateBillingBox() {
		GetBillingBoxTarget().gameObject.SetActive(IsNewBilling());
	}

	private bool IsNewBilling() {
		BillingBox BillingBox = DataManager.Instance.GetMyAvatar().BillingBox;
		// Visible only for a non-null box with a non-empty billing list.
		if (BillingBox != null && BillingBox.BillingList != null && BillingBox.BillingList.Count > 0)
			return true;

		return false;
	}

    #endregion

    private void ResetFX() {
        GetRankingTarget().Find("FX").gameObject.SetActive(false);
    }


    #region GetTarget

    public Transform GetRankingTarget() {
        return transform.Find("LT/V/TGrid/Ranking");
    }

    public Transform GetLoginEventTarget() {
        return transform.Find("LT/V/TGrid/LoginEvent");
    }

	public Transform GetBillingBoxTarget() {
		return transform.Find("LT/V/BillingBox");
	}
    
    #endregion

	#region FX

	public void PlayFameFX() {
		// Unlike the sub-menu FX methods, this turns the effect on whether or not the ranking
		// button is active.
		Transform fx = GetRankingTarget().Find("FX");
		fx.gameObject.SetActive(true);
		StartCoroutine(GUIUtil.PlaySpriteAnimation(fx.GetComponent<UISpriteAnimation>()));
	}

	#endregion
}
