/*
 * Tab cell in a reusable scroll grid. It writes its data's name into both the On and Off states
 * and shows the one that matches Activated. A click on the Off tab passes the cell's index to the
 * parent FAQWidget.
 */
using UnityEngine;

public class FAQTabSlot : UIReuseScrollViewCell
{
    public FAQTabCellData data;

    public override void UpdateData(IReuseCellData cellData)
    {
        // If cellData is not an FAQTabCellData, data becomes null and the label lines below throw.
        data = cellData as FAQTabCellData;

        this.transform.Find("On/Label").GetComponent<UILabel>().text = this.data.Name;
        this.transform.Find("Off/Label").GetComponent<UILabel>().text = this.data.Name;

        this.transform.Find("On").gameObject.SetActive(this.data.Activated);
        this.transform.Find("Off").gameObject.SetActive(!this.data.Activated);
    }

    public void OnClickOffTab()
    {
        FAQWidget widget = this.GetComponentInParent<FAQWidget>();
        if (widget != null)
        {
            widget.OnClickTab(data.Index);
        }
    }
}

public class FAQTabCellData : IReuseCellData
{
    /// <summary>
    /// The index of this cell
    /// </summary>
    public int Index { get; set; }

    public int ID { get; set; }

    public string Name { get; set; }

    public bool Activated { get; set; }
}
