// Stand-in for the iOS StoreKit plugin (no App Store on this machine): payments are never available.
using UnityEngine;

public class StoreKitBinding
{
	/// <summary>
	/// There is no App Store here, so payments can never be made.
	/// </summary>
	public static bool canMakePayments ()
	{
		return false;
	}

	public static void purchaseProduct (string productIdentifier, int quantity)
	{
		Debug.Log("StoreKit stand-in: payments unavailable, not buying " + quantity + " x " + productIdentifier);
	}
}

public class StoreKitProduct
{
	public string productIdentifier;
	public string title;
	public string description;
	public string price;
	public string currencySymbol;
	public string currencyCode;
	public string formattedPrice;

	public override string ToString ()
	{
		return string.Format("<StoreKitProduct>\nID: {0}\ntitle: {1}\ndescription: {2}\nprice: {3}\ncurrencysymbol: {4}\ncurrencyCode: {5}\nformattedPrice: {6}",
			productIdentifier, title, description, price, currencySymbol, currencyCode, formattedPrice);
	}
}

public class StoreKitTransaction
{
	public string productIdentifier;
	public string base64EncodedTransactionReceipt;
	public int quantity;
}
