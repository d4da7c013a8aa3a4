// Stand-in for the Prime31 Google billing plugin's event hub: GoogleIAB raises the store's answers here.
using System;
using System.Collections.Generic;

public class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	/// <summary>
	/// Nothing in this stub raises this event or queryInventoryFailedEvent, so listeners never hear
	/// of unsupported billing or a failed query, unlike the plugin, which reports both.
	/// </summary>
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void BillingSupported()
	{
		if (billingSupportedEvent != null)
			billingSupportedEvent();
	}

	internal static void QueryInventorySucceeded(List<GooglePurchase> iPurchases, List<GoogleSkuInfo> iSkus)
	{
		if (queryInventorySucceededEvent != null)
			queryInventorySucceededEvent(iPurchases, iSkus);
	}

	internal static void PurchaseCompleteAwaitingVerification(string iPurchaseData, string iSignature)
	{
		if (purchaseCompleteAwaitingVerificationEvent != null)
			purchaseCompleteAwaitingVerificationEvent(iPurchaseData, iSignature);
	}

	internal static void PurchaseSucceeded(GooglePurchase iPurchase)
	{
		if (purchaseSucceededEvent != null)
			purchaseSucceededEvent(iPurchase);
	}

	internal static void PurchaseFailed(string iError)
	{
		if (purchaseFailedEvent != null)
			purchaseFailedEvent(iError);
	}

	internal static void ConsumePurchaseSucceeded(GooglePurchase iPurchase)
	{
		if (consumePurchaseSucceededEvent != null)
			consumePurchaseSucceededEvent(iPurchase);
	}

	internal static void ConsumePurchaseFailed(string iError)
	{
		if (consumePurchaseFailedEvent != null)
			consumePurchaseFailedEvent(iError);
	}
}
