using Solmevio.Patterns;
using Solmevio.Plugins.DataCollector;

/// <summary>
/// Keeps the description of this device (DeviceData) for the player's save: the stored copy when
/// there is one, brought up to date with what the device reports now.
/// </summary>
public class DeviceDataManager : SingletonComponent<DeviceDataManager>
{
	protected DeviceData m_pDeviceData;

	protected override void Awake()
	{
		base.Awake();
		Refresh();
	}

	public object Serialize()
	{
		if (m_pDeviceData == null)
		{
			Refresh();
		}
		return m_pDeviceData;
	}

	protected void Refresh()
	{
		m_pDeviceData = new DeviceData().Load();
		m_pDeviceData.DeepInfo = new RenrenorDeviceInfo();
		m_pDeviceData.Save();
	}
}
