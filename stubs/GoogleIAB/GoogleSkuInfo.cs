// Stand-in for the Prime31 Google billing plugin's product details.
public class GoogleSkuInfo
{
	public string productId { get; set; }
}
