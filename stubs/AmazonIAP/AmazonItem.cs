// Stand-in for the Prime31 Amazon billing plugin's product item.
public class AmazonItem
{
	public string sku;
}
