// Stand-in for the Prime31 Google Play billing plug-in: one product on sale.
namespace Prime31
{
	public class GoogleSkuInfo
	{
		public string productId { get; }
		public string price { get; }
		public string priceCurrencyCode { get; }

		internal GoogleSkuInfo(string productId, string price, string priceCurrencyCode)
		{
			this.productId = productId;
			this.price = price;
			this.priceCurrencyCode = priceCurrencyCode;
		}

		public override string ToString()
		{
			return "productId: " + productId + ", price: " + price + " " + priceCurrencyCode;
		}
	}
}
