// Stand-in for the billing plug-in's product record: a store product id and its price as the store formats it.
namespace GooglePlay
{
    public class ProductData
    {
        public string ProductId;
        public string FormattedPrice;
    }
}
