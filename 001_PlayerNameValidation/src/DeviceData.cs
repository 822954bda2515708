using System;
using System.Diagnostics;
using Solmevio.Plugins.DataCollector;
using UnityEngine;

/// <summary>
/// Device details saved to a persistent file; the hardware fields are refilled from SystemInfo
/// whenever an instance is constructed.
/// </summary>
[Serializable]
[DebuggerDisplay("{DebuggerDisplay}")]
public class DeviceData : PersistentData
{
	public const string FileName = "RenrenorDeviceData";

	public string DeviceUid;
	public string DeviceModel;
	public string DeviceOs;
	public string DeviceGraphicName;
	public string DeviceGraphicVendor;
	public string CarrierName;	
	public int Memory;
	
	
	//deep device Info
	[NonSerialized]
	private RenrenorDeviceInfo pDeepInfo;
	public string AndroidId;
	public string InstallNonMarketApps;
	public string DevSettingsEnabled;
	public string DeviceInfoJson;
	public string CarrierNetworkOperatorName;
	public string IDFA;
	public string IDFV;
	public bool LimitAdTrackingEnabled;	
	
	/// <summary>
	/// Initializes a new instance of the <see cref="DeviceData"/> class.
	/// </summary>
	public DeviceData() : base(FileName)
	{
		DeviceUid = UnityEngine.SystemInfo.deviceUniqueIdentifier;
		DeviceModel = UnityEngine.SystemInfo.deviceModel;
		DeviceOs = UnityEngine.SystemInfo.operatingSystem;
		DeviceGraphicName = UnityEngine.SystemInfo.graphicsDeviceName;
		DeviceGraphicVendor = UnityEngine.SystemInfo.graphicsDeviceVendor;		

	}
	
	/// <summary>
	/// Sets the native device info.
	/// </summary>
	/// <value>The platform device info.</value>
	public RenrenorDeviceInfo DeepInfo
	{
		// Copies the native fields into serializable ones, since the native object itself is not
		// serialized. A null value throws.
		set {
			pDeepInfo = value;
			AndroidId = value.DeviceId;
			InstallNonMarketApps = value.InstallNonMarketApps;
			DevSettingsEnabled = value.DevSettingsEnabled;
			DeviceInfoJson = value.DeviceInfoJson;
			CarrierNetworkOperatorName = value.CarrierNetworkOperatorName;
			IDFA = value.IDFA;
			IDFV = value.IDFV;
			LimitAdTrackingEnabled = value.LimitAdTrackingEnabled;
		}		
	}
	
	/// <summary>
	/// Load this instance from the device settings.
	/// </summary>
	public DeviceData Load ()
	{
		// Returns the stored copy when one exists, otherwise a fresh instance built from the
		// current device; this instance itself is not changed.
		DeviceData data = Read<DeviceData> ();
		if (data == null) {
			//No existing data to read
			return new DeviceData();
		}
		
		return data;
	}
	
	/// <summary>
	/// Save the data.
	/// </summary>
	public void Save()
	{
		Write ();
	}

	/// <summary>
	/// Clear device data.
	/// </summary>
	public void Clear()
	{
		DeleteXML ();
	}
	
	/// <summary>
	/// The debugger display.
	/// </summary>
	/// <value>The debugger display.</value>
	public string DebuggerDisplay
	{
		get {
			return string.Format ("DeviceUid = \"{0}\", DeviceModel = {1}", DeviceUid,  DeviceModel);
		}
	}
}
