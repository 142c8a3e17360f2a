// Stand-in for the billing plugin. It answers unpaid: every purchase request is refused, nothing
// is bought or restored and no transaction stays pending.
using System.Collections.Generic;
using UnityEngine;

public class InAppPurchaseItemData
{
	public string itemId, title, description, price, currency;

	public InAppPurchaseItemData(string itemId, string title, string description, string price, string currency)
	{
		this.itemId = itemId;
		this.title = title;
		this.description = description;
		this.price = price;
		this.currency = currency;
	}
}

public class InAppPurchaseManager
{
	static InAppPurchaseManager instance = new InAppPurchaseManager();
	InAppPurchaseItemData[] items = new InAppPurchaseItemData[0];
	Dictionary<string, int> purchased = new Dictionary<string, int>();

	public static InAppPurchaseManager Get() { return instance; }

	public void InitWithItems(InAppPurchaseItemData[] newItems) { items = newItems; }

	public int GetAvailableItemCount() { return items.Length; }

	public InAppPurchaseItemData GetAvailableItemData(int i)
	{
		return i >= 0 && i < items.Length ? items[i] : null;
	}

	public int GetPurchasedQuantity(string itemId)
	{
		int n;
		return purchased.TryGetValue(itemId, out n) ? n : 0;
	}

	public int GetTotalNumberOfPurchasedItems()
	{
		int total = 0;
		foreach (int n in purchased.Values)
			total += n;
		return total;
	}

	public int CountPendingTransactions() { return 0; }

	public void RequestPurchase(string itemId)
	{
		Debug.Log("Billing: purchase of " + itemId + " refused (unpaid)");
	}

	public void RestorePurchases()
	{
		Debug.Log("Billing: nothing to restore");
	}

	// For tests only: what the store reports as bought.
	public void SetPurchasedQuantity(string itemId, int quantity) { purchased[itemId] = quantity; }
}
