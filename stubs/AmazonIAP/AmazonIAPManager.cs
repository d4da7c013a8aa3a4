// Stand-in for the Prime31 Amazon billing plugin's event hub: AmazonIAP raises the store's answers here.
using System;
using System.Collections.Generic;

public class AmazonIAPManager
{
	public static event Action itemDataRequestFailedEvent;
	public static event Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<AmazonReceipt> purchaseSuccessfulEvent;
	/// <summary>
	/// Nothing in this stub raises this event, the next one, onSdkAvailableEvent or
	/// itemDataRequestFailedEvent, unlike the plugin, which raises them from store callbacks.
	/// </summary>
	public static event Action purchaseUpdatesRequestFailedEvent;
	public static event Action<List<string>, List<AmazonReceipt>> purchaseUpdatesRequestSuccessfulEvent;
	public static event Action<bool> onSdkAvailableEvent;
	public static event Action<string> onGetUserIdResponseEvent;

	internal static void ItemDataRequestFinished(List<string> iUnavailableSkus, List<AmazonItem> iAvailableSkus)
	{
		if (itemDataRequestFinishedEvent != null)
			itemDataRequestFinishedEvent(iUnavailableSkus, iAvailableSkus);
	}

	internal static void PurchaseFailed(string iReason)
	{
		if (purchaseFailedEvent != null)
			purchaseFailedEvent(iReason);
	}

	internal static void PurchaseSuccessful(AmazonReceipt iReceipt)
	{
		if (purchaseSuccessfulEvent != null)
			purchaseSuccessfulEvent(iReceipt);
	}

	internal static void GetUserIdResponse(string iUserId)
	{
		if (onGetUserIdResponseEvent != null)
			onGetUserIdResponseEvent(iUserId);
	}
}
