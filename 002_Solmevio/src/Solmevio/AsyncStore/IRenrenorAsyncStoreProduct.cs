/*
 * Read-only product details. Price is exposed as a string, not a number, next to its CurrencyCode.
 */
namespace Solmevio.AsyncStore
{
	public interface IRenrenorAsyncStoreProduct
	{
		string Title
		{
			get;
		}
		string Description
		{
			get;
		}
		string Price
		{
			get;
		}
		string CurrencyCode
		{
			get;
		}
		string ProductIdentifier
		{
			get;
		}
	}
}
