// Stand-in for the Prime31 Google billing plugin's purchase: the store's purchase JSON and its fields.
public class GooglePurchase
{
	public string orderId { get; set; }
	public string productId { get; set; }
	public string purchaseToken { get; set; }

	public override string ToString()
	{
		return "<GooglePurchase> productId: " + productId + ", orderId: " + orderId + ", purchaseToken: " + purchaseToken;
	}
}
