/*
 * Pairs a billing entry with its row index, for display in a reusable scroll view cell.
 */
using QuavaRix;

public class BillingBoxData : IReuseCellData
{
    public BillingBoxData(int index, Billing billing)
    {
        this.Index = index;
        this.Billing = billing;
    }

    // IReuseCellData
    public int Index { get; set; }

    public Billing Billing { get; set; }
}
