/*
 * Shows and hides one shared loading-screen frame, using a RenrenorLocker to track who asked for
 * it. Each ShowLoading locks, either with a key or without one, and each CloseLoading unlocks the
 * same way. The frame closes only once the locker reports nothing locked, so callers must pair
 * their calls with matching keys. The timeout helpers add a scheduled close, so a forgotten close
 * still ends after fTime seconds.
 */
using Solmevio.Localization;
using Solmevio.Patterns;
using Solmevio.Utils;

public class Loading
{
	protected static readonly RenrenorLocker m_pCloseLocker = new RenrenorLocker();
	private static LoadingScreenFrame m_pOpenFrame = null;

	public static void ShowLoading(string sLockKey = null, string sTitle = null)
	{
		if (string.IsNullOrEmpty(sLockKey))
		{
			m_pCloseLocker.Lock();
		}
		else
		{
			m_pCloseLocker.Lock(sLockKey);
		}

		if (sTitle == null)
		{
			sTitle = Lokaki.GetText(25); // ID_UI_LOADER_LOADING
		}

		// The title is applied only when the frame is opened. A later call while the frame is
		// already open keeps the earlier message.
		if (m_pOpenFrame == null || !m_pOpenFrame.IsOpen())
		{
			m_pOpenFrame = UIFrameManager.GetFrame<LoadingScreenFrame>(false);
			if (m_pOpenFrame != null)
			{
				m_pOpenFrame.SetMessage(sTitle);
				m_pOpenFrame.Open();
			}
		}
	}

	public static void ClearLoading()
	{
		m_pCloseLocker.Clear();

		CloseLoading(null);
	}

	public static void CloseLoading(string sLockKey = null, bool bUnlockAll = false)
	{
		if (string.IsNullOrEmpty(sLockKey))
		{
			m_pCloseLocker.Unlock();
		}
		else
		{
			m_pCloseLocker.Unlock(sLockKey, bUnlockAll);
		}

		if (!m_pCloseLocker.IsLocked() && m_pOpenFrame != null)
		{
			m_pOpenFrame.Close();
		}
	}
	
	public static bool IsShowLoading()
	{
		return m_pCloseLocker.IsLocked();
	}

	public static bool IsShowLoading(string sKey)
	{
		return m_pCloseLocker.IsLocked(sKey);
	}

	/// <summary>
	/// Skips everything if a command is already scheduled under sKey. Otherwise it locks "Timeout."
	/// plus sKey and schedules CloseLoadingWithTimeout after fTime seconds, 5 by default.
	/// </summary>
	public static void ShowLoadingWithTimeout(string sKey, float fTime=5f)
	{
		if(!Solmevio.Utils.Scheduler.IsExecuting(sKey))
		{
			string lockKey = "Timeout." + sKey;
			ShowLoading(lockKey);

			Solmevio.Utils.Scheduler.ManagedExecute(sKey, () =>
											{
												CloseLoadingWithTimeout(sKey);
											}, fTime);
		}
	}

	/// <summary>
	/// Can be called early or by the scheduler. It unlocks with bUnlockAll set, then cancels the
	/// pending command so it will not fire later.
	/// </summary>
	public static void CloseLoadingWithTimeout(string sKey)
	{
		string lockKey = "Timeout." + sKey;
		CloseLoading(lockKey, true);

		Solmevio.Utils.Scheduler.CancelManagedCommand(sKey);
	}
}
