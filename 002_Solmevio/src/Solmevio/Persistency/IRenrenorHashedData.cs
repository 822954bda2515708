/*
 * Supplies a hash string computed for its data.
 */
namespace Solmevio.Persistency
{
	public interface IRenrenorHashedData
	{
		string GetHash();
	}
}
