using Solmevio.Utils;

/// <summary>
/// The UI camera with an input lock: each LockInput key must be released with UnlockInput of the
/// same key (locks are counted per key), and input stays locked while any key holds a lock.
/// </summary>
public class UIRenrenorCamera : UICamera
{
	private static UIRenrenorCamera m_pInstance = null;

	protected readonly RenrenorLocker m_pInputLocker = new RenrenorLocker();

	#region Singleton
	public static UIRenrenorCamera GetInstance()
	{
		if (m_pInstance == null)
		{
			m_pInstance = FindObjectOfType<UIRenrenorCamera>();
		}
		return m_pInstance;
	}

	public static bool HasInstance()
	{
		return GetInstance() != null;
	}
	#endregion

	#region Input lock
	public void LockInput(string sKey)
	{
		m_pInputLocker.Lock(sKey);
	}

	/// <summary>
	/// Takes one lock of the key away, or all of them with bUnlockAll.
	/// </summary>
	public void UnlockInput(string sKey, bool bUnlockAll)
	{
		m_pInputLocker.Unlock(sKey, bUnlockAll);
	}

	public bool IsInputLocked()
	{
		return m_pInputLocker.IsLocked();
	}
	#endregion
}
