using System.Collections;
using Solmevio.JSON;
using UnityEngine;

namespace Solmevio.Plugins.DataCollector
{
	/// <summary>
	/// What the device tells about itself beyond SystemInfo (ids, carrier, developer settings), read
	/// when the object is made. A desktop player has no carrier and no advertising ids, so those stay
	/// empty and ad tracking counts as limited.
	/// </summary>
	public class RenrenorDeviceInfo
	{
		public string DeviceId;
		public string InstallNonMarketApps;
		public string DevSettingsEnabled;
		public string DeviceInfoJson;
		public string CarrierNetworkOperatorName;
		public string IDFA;
		public string IDFV;
		public bool LimitAdTrackingEnabled;

		public RenrenorDeviceInfo()
		{
			DeviceId = SystemInfo.deviceUniqueIdentifier;
			InstallNonMarketApps = string.Empty;
			DevSettingsEnabled = string.Empty;
			CarrierNetworkOperatorName = string.Empty;
			IDFA = string.Empty;
			IDFV = string.Empty;
			LimitAdTrackingEnabled = true;

			Hashtable pInfo = new Hashtable();
			pInfo["name"] = SystemInfo.deviceName;
			pInfo["model"] = SystemInfo.deviceModel;
			pInfo["os"] = SystemInfo.operatingSystem;
			pInfo["processor"] = SystemInfo.processorType;
			pInfo["processors"] = SystemInfo.processorCount;
			pInfo["memory"] = SystemInfo.systemMemorySize;
			DeviceInfoJson = LegacyMiniJSON.JsonEncode(pInfo);
		}
	}
}
