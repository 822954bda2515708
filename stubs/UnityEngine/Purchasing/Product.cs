// Stand-in for the Unity service: UnityEngine.Purchasing.Product. It has a receipt only after a paid purchase.
namespace UnityEngine.Purchasing
{
	public class Product
	{
		internal Product(ProductDefinition pDefinition, ProductMetadata pMetadata)
		{
			definition = pDefinition;
			metadata = pMetadata;
			availableToPurchase = true;
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get; private set; }
		public string receipt { get; private set; }
		public string transactionID { get; private set; }

		public bool hasReceipt
		{
			get { return !string.IsNullOrEmpty(receipt); }
		}

		internal void SetPaid(string sReceipt, string sTransactionId)
		{
			receipt = sReceipt;
			transactionID = sTransactionId;
		}
	}
}
