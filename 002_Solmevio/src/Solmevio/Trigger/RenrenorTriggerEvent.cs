using System;

namespace Solmevio.Trigger
{
	/// <summary>
	/// One raised trigger as its handlers see it: the key it was raised with and its parameters.
	/// A handler calls Cancel() to keep the handlers after it from hearing this event.
	/// </summary>
	public class RenrenorTriggerEvent
	{
		#region Fields

		private readonly string m_sName;

		private readonly Enum m_eEvent;

		private readonly object[] m_vParams;

		private bool m_bCanceled;

		#endregion
		#region Public interface

		public RenrenorTriggerEvent(string sName, Enum eEvent, object[] vParams)
		{
			m_sName = sName;
			m_eEvent = eEvent;
			m_vParams = vParams ?? new object[0];
		}

		public bool IsCanceled
		{
			get { return m_bCanceled; }
		}

		public void Cancel()
		{
			m_bCanceled = true;
		}

		public object[] GetParams()
		{
			return m_vParams;
		}

		/// <summary>
		/// True when parameter i exists and is a T (a null parameter is no T).
		/// </summary>
		public bool HasParam<T>(int i = 0)
		{
			return i >= 0 && i < m_vParams.Length && m_vParams[i] is T;
		}

		/// <summary>
		/// Parameter i as a T, or default(T) when it is missing or of another type.
		/// </summary>
		public T GetParam<T>(int i = 0)
		{
			return HasParam<T>(i) ? (T)m_vParams[i] : default(T);
		}

		/// <summary>
		/// The enum the event was raised with; an event raised by the name that EnumToName gives
		/// ("GAME_TRIGGER.OnInitGame") is read back into the enum too.
		/// </summary>
		public T GetEventEnum<T>() where T : struct, Enum
		{
			if (m_eEvent is T)
			{
				return (T)(object)m_eEvent;
			}

			T eResult;
			string sPrefix = typeof(T).Name + ".";
			if (m_sName != null && m_sName.StartsWith(sPrefix, StringComparison.Ordinal)
				&& Enum.TryParse<T>(m_sName.Substring(sPrefix.Length), out eResult))
			{
				return eResult;
			}

			throw new InvalidOperationException("Trigger [" + m_sName + "] is not a " + typeof(T).Name + ".");
		}

		#endregion
	}
}
