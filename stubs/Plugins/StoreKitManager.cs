// Stand-in for the StoreKitManager store-billing plugin: answers unpaid. No product is owned and Buy never completes; only a test's own assignment to PurchaseList/SignatureList makes a pending purchase.
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoreKitManager : MonoBehaviour
{
	public static bool enableSccessStore = true;
	public static string receptFilePath;
	public static string[] PurchaseList = new string[0];
	public static string[] SignatureList = new string[0];

	public static void OnGetSkuDetails(string[] productIds, Action success, Action failure) { if (success != null) success(); }

	public static string GetSkuDetail(string productId) { return "{\"productId\":\"" + productId + "\"}"; }

	public static void OnGetPurchase(Action success, Action failure) { if (success != null) success(); }

	public static void Buy(string productId, string payload, Action success, Action failure) { if (failure != null) failure(); }

	// Consuming a pending purchase removes it from the lists.
	public static void Consume(string purchase, string signature, string payload, Action success, Action failure)
	{
		int i = Array.IndexOf(PurchaseList, purchase);
		if (i < 0) { if (failure != null) failure(); return; }
		List<string> purchases = new List<string>(PurchaseList), signatures = new List<string>(SignatureList);
		purchases.RemoveAt(i);
		if (i < signatures.Count) signatures.RemoveAt(i);
		PurchaseList = purchases.ToArray();
		SignatureList = signatures.ToArray();
		if (success != null) success();
	}
}
