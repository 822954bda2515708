/*
 * Joins array items by separator; a null array gives empty text.
 */
namespace Solmevio.Utils
{
	public static class RenrenorArrayUtility
	{
		public static string Join<T>(string sSeparator, T[] vValues)
		{
			return vValues == null ? string.Empty : string.Join(sSeparator, vValues);
		}
	}
}
