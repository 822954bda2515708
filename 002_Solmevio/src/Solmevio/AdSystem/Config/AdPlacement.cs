/*
 * Seven ad positions. Fullscreen is 0 and so the default value; the others name screen edges and
 * corners.
 */
namespace Solmevio.AdSystem.Config
{
	public enum AdPlacement
	{
		Fullscreen,
		Top,
		Bottom,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight
	}
}
