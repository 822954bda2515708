using System;

namespace Solmevio.Store
{
	/// <summary>
	/// Marks a constant naming a key of the saved validation data that identifies a purchase;
	/// two PurchaseValidationData are the same purchase when these keys hold the same values.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class ValidationDataKey : Attribute
	{
	}
}
