/*
 * Extension shortcuts that forward to RenrenorGeneralUtility, with invariant thousands formatting.
 */
namespace Solmevio.Utils.Extensions
{
	public static class NumberExtensions
	{
		public static string ThousandFormat(this long iValue)
		{
			return RenrenorGeneralUtility.ThousandFormat(iValue);
		}

		public static long SecondsToTick(this float fSeconds)
		{
			return RenrenorGeneralUtility.SecondsToTick(fSeconds);
		}
	}
}
