/// <summary>
/// Pairs a store product id with a paid flag; the one-argument constructor leaves the flag false,
/// and both values can be changed later.
/// </summary>
public class GoogleProductItem
{
    private string productId;
    private bool isPaidItem;

    public GoogleProductItem(string productId, bool isPaidItem)
    {
        this.productId = productId;
        this.isPaidItem = isPaidItem;
    }

    public GoogleProductItem(string productId)
    {
        this.productId = productId;
    }

    public string ProductId
    {
        get { return productId; }
        set { productId = value; }
    }

    public bool IsPaidItem
    {
        get { return isPaidItem; }
        set { isPaidItem = value; }
    }
}
