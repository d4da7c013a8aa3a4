// Stand-in for the Prime31 Google billing plugin: answers through GoogleIABManager as the store would.
// A purchase answers unpaid unless a test approved it with ApproveNextPurchaseForTest.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

public class GoogleIAB
{
	private static string publicKey;
	private static bool autoVerifySignatures = true;
	private static bool approveNextPurchase;
	private static readonly HashSet<string> owned = new HashSet<string>();

	// For tests only: the next purchase is paid.
	public static void ApproveNextPurchaseForTest()
	{
		approveNextPurchase = true;
	}

	public static void init(string iPublicKey)
	{
		publicKey = iPublicKey;
		GoogleIABManager.BillingSupported();
	}

	public static void setAutoVerifySignatures(bool iShouldVerify)
	{
		autoVerifySignatures = iShouldVerify;
	}

	public static void queryInventory(string[] iSkus)
	{
		List<GoogleSkuInfo> skus = new List<GoogleSkuInfo>();
		for (int i = 0; i < iSkus.Length; i++)
		{
			skus.Add(new GoogleSkuInfo { productId = iSkus[i] });
		}
		GoogleIABManager.QueryInventorySucceeded(new List<GooglePurchase>(), skus);
	}

	public static void purchaseProduct(string iSku, string iDeveloperPayload)
	{
		if (!approveNextPurchase)
		{
			GoogleIABManager.PurchaseFailed("unpaid");
			return;
		}
		approveNextPurchase = false;
		owned.Add(iSku);
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "orderId", "GPA." + Guid.NewGuid().ToString("N") },
			{ "productId", iSku },
			{ "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
			{ "purchaseState", 0 },
			{ "purchaseToken", Guid.NewGuid().ToString("N") }
		};
		if (iDeveloperPayload != null)
			data["developerPayload"] = iDeveloperPayload;
		string json = JsonSerializer.Serialize(data);
		// A digest in place of the store's RSA signature.
		string signature = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(publicKey + json)));
		GooglePurchase purchase = new GooglePurchase { orderId = (string)data["orderId"], productId = iSku, purchaseToken = (string)data["purchaseToken"] };
		if (!autoVerifySignatures)
			GoogleIABManager.PurchaseCompleteAwaitingVerification(json, signature);
		GoogleIABManager.PurchaseSucceeded(purchase);
	}

	// As the store does, only an owned item can be consumed.
	public static void consumeProduct(string iSku)
	{
		if (owned.Remove(iSku))
			GoogleIABManager.ConsumePurchaseSucceeded(new GooglePurchase { productId = iSku });
		else
			GoogleIABManager.ConsumePurchaseFailed("Item not owned: " + iSku);
	}
}
