/*
 * Converts an object to a JSON string and fills it back from one.
 */
namespace Solmevio.JSON
{
	public interface IJsonObject
	{
		string ToJson();
		void FromJson(string sJson);
	}
}
