// Stand-in for the Unity service: UnityEngine.Purchasing.IAppleExtensions.
using System;

namespace UnityEngine.Purchasing
{
	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
	}
}
