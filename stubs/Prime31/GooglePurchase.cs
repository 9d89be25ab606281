// Stand-in for the Prime31 Google Play billing plug-in: one owned product.
using System;
using System.Text.Json;

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId { get; }
		public string originalJson { get; }
		// no store key signs a purchase made here
		public string signature { get; } = string.Empty;

		internal GooglePurchase(string productId)
		{
			this.productId = productId;
			originalJson = JsonSerializer.Serialize(new { productId, purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), purchaseState = 0 });
		}

		public override string ToString()
		{
			return "productId: " + productId + ", originalJson: " + originalJson + ", signature: " + signature;
		}
	}
}
