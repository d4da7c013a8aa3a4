// Stand-in for the Prime31 Amazon billing plugin's purchase receipt.
public class AmazonReceipt
{
	public string type;
	public string token;
	public string sku;

	public override string ToString()
	{
		return "<AmazonReceipt> type: " + type + ", sku: " + sku + ", token: " + token;
	}
}
