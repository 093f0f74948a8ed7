public class Product
{
    public class ExternalPrice
    {
        public string sku;
        public decimal quantity;

        public ExternalPrice(string _sku, decimal _quantity)
        {
            sku = _sku;
            quantity = _quantity;
        }
    }

    public ExternalPrice externalPrice;

    /// <summary>Currency code the store gave for the price; empty when the store gave none.</summary>
    public string price_currency;

    public Product(string _sku, decimal _quantity, string _priceCurrency)
    {
        externalPrice = new ExternalPrice(_sku, _quantity);
        price_currency = _priceCurrency;
    }
}
