// Stand-in for the Unity service: the store extensions of UnityPurchasing. Restoring Apple transactions
// finishes successfully but restores nothing, since nothing was ever paid.
using System;

namespace UnityEngine.Purchasing
{
	internal class UnpaidStoreExtensions : IExtensionProvider, IAppleExtensions
	{
		public T GetExtension<T>()
		{
			return this is T ? (T)(object)this : default(T);
		}

		public void RestoreTransactions(Action<bool> callback)
		{
			if (callback != null)
				callback(true);
		}
	}
}
