namespace Solmevio.Utils.Extensions
{
	public static class RenrenorColorExtensions
	{
		/// <summary>
		/// The text in that colour, in NGUI's encoding ([RRGGBB]text[-]); see RenrenorNGUITools.
		/// </summary>
		public static string BuildColouredText(this string sText, RenrenorColor pColor)
		{
			return RenrenorNGUITools.BuildColouredText(sText, pColor);
		}
	}
}
