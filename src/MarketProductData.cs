/*
 * Links a store product to its Payment blueprint row and keeps the price and display details the
 * store reports. Set finds the row and stores the price. SetProductInfo fills the title, country,
 * currency and amount separately.
 */
using QuavaRix.Blueprint;

public class MarketProductData
{
    public MarketProductData() { }

    public Payment PaymentRef { get; private set; }
    public string Price { get; private set; }
    public string Title { get; private set; }
    public string CountryCode { get; private set; }
    public string CurrencyCode { get; private set; }
    public string Amount { get; private set; }

    public bool Set(string productId, string price)
    {
        // Every Payment record is scanned without stopping early, so if two rows share a product
        // code, the last match wins.
        foreach (var item in BlueprintStorage.Instance.Tables.Payment.Records)
        {
            switch (GameConfig.Build.MarketType)
            {
                // Every market other than AppleAppStore falls into the default branch and is
                // matched by the Google product code.
                default:
                    if (item.Value.GoogleProductCode.Equals(productId))
                        PaymentRef = item.Value;
                    break;
                case QuavaRix.MarketType.AppleAppStore:
                    if (item.Value.AppleProductCode.Equals(productId))
                        PaymentRef = item.Value;
                    break;
            }
        }

        // Unity IAP apple store doesn't provide price currency info...
        Price = price;

        // Returns whether PaymentRef is non-null once the scan ends. The price is stored either
        // way.
        return (PaymentRef != null);
    }

    public void SetProductInfo(string title, string countryCode, string currencyCode, string amount)
    {
        Title = title;
        CountryCode = countryCode;
        CurrencyCode = currencyCode;
        Amount = amount;
    }
}
