/*
 * Fills one FAQ entry view: the subtitle label, a body that is either plain text or an image with
 * text, and a coupon button. Afterwards it fits the slot's 2D collider to the widget bounds.
 * FAQWidget calls UpdateView once per entry, right after creating the slot, and passes the entry's
 * group ID.
 */
using System.Collections.Generic;
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

public class FAQContentSlot : MonoBehaviour
{
    public void UpdateView(FAQ faqRef, int GroupID)
    {
        transform.Find("T/Label").GetComponent<UILabel>().text = faqRef.L10N().SubTitle;

        List<QuavaRix.MarketOption> marketOption = ManagerBase<DataManager>.Instance.GetMyAvatar().MarketOptions;
        MarketType currentMarket = GameConfig.Build.MarketType;

        // The coupon button may show only when the avatar's market options hold an active Coupon
        // option for the market this build targets. A null option list leaves it hidden.
        bool isLegal = false;
        if (marketOption != null)
        {
            MarketOption couponOption = marketOption.Find(obj => obj.MarketType == currentMarket && obj.OptionType == MarketOptionType.Coupon);
            if (couponOption != null && couponOption.Active == true)
            {
                isLegal = true;
            }
        }
        
        // Only group 9000 can show the coupon button. For any other group it stays hidden whatever
        // the coupon option says.
        if (GroupID == 9000)
        {
            transform.Find("C_Button").gameObject.SetActive(isLegal);
        }
        else
        {
            transform.Find("C_Button").gameObject.SetActive(false);
        }

        if (faqRef.Image == null)
        {
            transform.Find("C/Label").GetComponent<UILabel>().text = faqRef.L10N().Info;

            transform.Find("C").gameObject.SetActive(true);
            transform.Find("C_Image").gameObject.SetActive(false);
        }
        else
        {
            // Entries with Level 5 or below pass -1 as the first texture argument, and higher
            // levels pass 0. If no texture comes back, the image keeps its earlier texture and
            // size, but the image layout is still shown.
            Texture texture = ResourceHelper.GetFAQTexture(faqRef.Level <= 5 ? -1 : 0, faqRef.Image);
            if (texture != null)
            {
                UITexture image = transform.Find("C_Image/Image").GetComponent<UITexture>();
                image.mainTexture = texture;
                image.width = faqRef.Width;
                image.height = faqRef.Height;
                
            }
            transform.Find("C_Image/Label").GetComponent<UILabel>().text = faqRef.L10N().Info;

            transform.Find("C").gameObject.SetActive(false);
            transform.Find("C_Image").gameObject.SetActive(true);
        }

        // Bounds are measured relative to this slot after the active states above are set, so the
        // collider's offset and size follow the content chosen for this entry.
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(transform, transform, true);
        BoxCollider2D collider = GetComponent<BoxCollider2D>();
        collider.offset = bounds.center;
        collider.size = bounds.size;
    }

    public void OnClickCoupon()
    {
        ManagerBase<WidgetManager>.Instance.ShowWidget("Coupon Widget");
    }
}
