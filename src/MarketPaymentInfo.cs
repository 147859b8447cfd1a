/*
 * Carries the details of one store purchase: product, price, transaction, receipt and signature.
 * ToProtocol copies the subset needed into a PaymentInfo message.
 */
using QuavaRix;

public class MarketPaymentInfo
{
    public MarketPaymentInfo()
    {
    }

    public string MarketType { get; set; }
    public string TransanctionID { get; set; }
    public int PaymentRefID { get; set; }
    public int SaleItemRefID { get; set; }
    public string ProductID { get; set; }
    public string Title { get; set; }
    public string Currency { get; set; }
    public string Amount { get; set; }
    public bool IsInAppType { get; set; }
    public string ReceiptData { get; set; }
    public string Signature { get; set; }
    public string IxnelixJson { get; set; }

    /// <summary>
    /// Only market code, order id, payment reference, receipt and signature are copied. ProductID,
    /// Title, Currency, Amount, IsInAppType, SaleItemRefID and IxnelixJson stay behind.
    /// TransanctionID becomes OrderId.
    /// </summary>
    public PaymentInfo ToProtocol()
    {
        return new PaymentInfo() {
            MarketCode = MarketType,
            OrderId = TransanctionID,
            PaymentRef = PaymentRefID,
            ReceiptData = ReceiptData,
            Signature = Signature,
        };
    }
}
