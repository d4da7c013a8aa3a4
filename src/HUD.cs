/*
 * Shows the store menu and keeps its bank items in step with the IAP promotion. Opening a tab
 * first closes what is open; the Store tab then builds one item per BankItemID from Coins1 to
 * FreeDiamond and lays them out in rows of four. A static IAPHandler delegate calls
 * ShowBonusAmounts when the promotion changes.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The HUD: opens its menu on a tab; the Store tab lists one bank item per BankItemID.
/// </summary>
public class HUD : MonoBehaviour
{
	/// <summary>
	/// Read only by IsMenuOpen; the last HUD to wake replaces it.
	/// </summary>
	static HUD instance;
	bool menuOpen;
	public List<BankMenuItemScript> bankItems = new List<BankMenuItemScript>();

	void Awake()
	{
		instance = this;
		IAPHandler.iAPPromotionStateChangeDelegate += ShowBonusAmounts;
	}

	void OnDestroy()
	{
		// The delegate is static, so without this a destroyed HUD would still be called.
		IAPHandler.iAPPromotionStateChangeDelegate -= ShowBonusAmounts;
	}

	public static bool IsMenuOpen()
	{
		return instance && instance.menuOpen;
	}

	public void OpenMenuToTab(HUDTab iTab)
	{
		CloseMenu();
		menuOpen = true;
		if (iTab == HUDTab.Store)
		{
			Object hotIcon = Resources.Load("HUD/HotIcon");
			for (BankItemID id = BankItemID.Coins1; id <= BankItemID.FreeDiamond; id++)
			{
				BankMenuItemScript item = (Instantiate(Resources.Load("HUD/BankMenuItem")) as GameObject).GetComponent<BankMenuItemScript>();
				item.transform.parent = transform;
				// Example: the sixth item (Count 5) goes to column 1, row 1, at x 0.5, y -0.5.
				item.transform.localPosition = new Vector3(bankItems.Count % 4 * 0.5f, bankItems.Count / 4 * -0.5f, -1f);
				item.InitScript(id, BankItemClicked);
				bankItems.Add(item);
				// The biggest packs carry the pulsing hot icon.
				if ((id == BankItemID.Coins6 || id == BankItemID.Diamonds6) && hotIcon != null)
				{
					item.AddHotIcon(Instantiate(hotIcon) as GameObject);
					item.StartPulsateHotIcon();
				}
			}
			ShowBonusAmounts(GameModel.instance.iAPHandler.NeedToRewardBonusIAP());
		}
	}

	public void CloseMenu()
	{
		menuOpen = false;
		foreach (BankMenuItemScript item in bankItems)
			Destroy(item.gameObject);
		// Clearing the list keeps ShowBonusAmounts from reaching destroyed items.
		bankItems.Clear();
	}

	void ShowBonusAmounts(bool iIsOn)
	{
		foreach (BankMenuItemScript item in bankItems)
		{
			// Removing first means repeated calls never stack a second bonus label.
			item.RemoveBonusAmount();
			if (iIsOn)
				item.AddBonusAmount();
		}
	}

	void BankItemClicked(BankItemID iBankItemID)
	{
		AdsHandler adsHandler = GameModel.instance.adsHandler;
		IAPHandler iAPHandler = GameModel.instance.iAPHandler;
		if (iBankItemID == BankItemID.FreeCoin)
			adsHandler.FreeCoinButtonAction();
		else if (iBankItemID == BankItemID.FreeDiamond)
			adsHandler.FreeDiamondButtonAction();
		else
			iAPHandler.PurchaseIAP(iAPHandler.ConvertBankMenuItemToIAPItem(iBankItemID), IAPConvertType.Store, iBankItemID.ToString());
	}
}
