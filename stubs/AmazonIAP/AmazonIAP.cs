// Stand-in for the Prime31 Amazon billing plugin: answers through AmazonIAPManager as the store would.
// A purchase answers unpaid unless a test approved it with ApproveNextPurchaseForTest.
using System;
using System.Collections.Generic;

public class AmazonIAP
{
	private static readonly string userId = "amzn1.account." + Guid.NewGuid().ToString("N");
	private static bool approveNextPurchase;

	// For tests only: the next purchase is paid.
	public static void ApproveNextPurchaseForTest()
	{
		approveNextPurchase = true;
	}

	public static void initiateItemDataRequest(string[] iItems)
	{
		List<AmazonItem> items = new List<AmazonItem>();
		foreach (string sku in iItems)
			items.Add(new AmazonItem { sku = sku });
		AmazonIAPManager.ItemDataRequestFinished(new List<string>(), items);
	}

	public static void initiateGetUserIdRequest()
	{
		AmazonIAPManager.GetUserIdResponse(userId);
	}

	public static void initiatePurchaseRequest(string iSku)
	{
		if (!approveNextPurchase)
		{
			AmazonIAPManager.PurchaseFailed("unpaid");
			return;
		}
		approveNextPurchase = false;
		AmazonIAPManager.PurchaseSuccessful(new AmazonReceipt { type = "CONSUMABLE", sku = iSku, token = Guid.NewGuid().ToString("N") });
	}
}
