// Stand-in for the old store's in-app billing plug-in. There is no billing here: a purchase is
// never completed and nothing is given; each one answers failed (an error without an item).
using System;

/// <summary>
/// The old store's in-app billing. OnPurchaseCompleted would give the item (Store); it is never
/// raised, since billing is not available.
/// </summary>
public static class InAppPurchase
{
	public class Exception : System.Exception
	{
		public Exception(string sMessage) : base(sMessage)
		{
		}
	}

	public static event Action<InAppItem> OnPurchaseCompleted;
	public static event Action<string> OnPurchaseCancelled;
	public static event Action<string> OnPurchaseFailed;
	public static event Action<InAppPurchase.Exception> OnError;

	/// <summary>
	/// Asks billing for pItem's product; always ends unpaid.
	/// </summary>
	public static Store.Status Purchase(InAppItem pItem)
	{
		if (pItem == null)
		{
			Action<InAppPurchase.Exception> dOnError = OnError;
			if (dOnError != null)
			{
				dOnError(new InAppPurchase.Exception("No product to purchase"));
			}
			return Store.Status.Error;
		}

		Action<string> dOnFailed = OnPurchaseFailed;
		if (dOnFailed != null)
		{
			dOnFailed(pItem.name + ": billing is not available");
		}
		return Store.Status.Error;
	}
}
