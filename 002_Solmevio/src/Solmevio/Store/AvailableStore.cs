/*
 * Store backends. PCTest is 0 and therefore the default value.
 */
namespace Solmevio.Store
{
	public enum AvailableStore
	{
		PCTest,
		GoogleIAB,
		AppleStore,
		MovileAndroid,
		MovileIOS,
		MovileCarrier
	}
}
