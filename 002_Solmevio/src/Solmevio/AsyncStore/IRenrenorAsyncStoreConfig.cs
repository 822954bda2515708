/*
 * Read-only store settings: an on/off switch, a checkout URL, the accepted currencies as a flag
 * set, a game id and player tags.
 */
using System.Collections.Generic;
namespace Solmevio.AsyncStore
{
	public interface IRenrenorAsyncStoreConfig
	{
		bool Enabled
		{
			get;
		}
		string AsyncStoreCheckoutURL
		{
			get;
		}
		RenrenorAsyncStoreCurrency AcceptedCurrencies
		{
			get;
		}
		int GameID
		{
			get;
		}
		List<string> PlayerTags
		{
			get;
		}
	}
}
