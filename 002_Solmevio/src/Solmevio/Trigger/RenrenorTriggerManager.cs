using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

using UnityEngine;

namespace Solmevio.Trigger
{
	/// <summary>
	/// Static event hub: handlers listen to a key (a string, or an enum, whose key is the name
	/// EnumToName gives, so "GAME_TRIGGER.OnInitGame" and GAME_TRIGGER.OnInitGame are the same
	/// event) and TriggerEvent calls them in the order they were added.
	/// </summary>
	public static class RenrenorTriggerManager
	{
		#region Types

		private class Listener
		{
			public Action<RenrenorTriggerEvent> m_dHandler;
			public int m_iTimesLeft;
			public bool m_bRemoved;
		}

		#endregion
		#region Fields

		private static readonly Dictionary<string, List<Listener>> m_dEvents = new Dictionary<string, List<Listener>>();

		#endregion
		#region Public interface

		/// <summary>
		/// The key of an enum event: its type name and member, e.g. "GAME_TRIGGER.OnInitGame", so
		/// members of the same name in two enums stay apart.
		/// </summary>
		public static string EnumToName(Enum eEvent)
		{
			return eEvent.GetType().Name + "." + eEvent.ToString();
		}

		public static void AddEvent(Enum eEvent, Action<RenrenorTriggerEvent> dHandler, TRIGGER_TIMING eTiming = TRIGGER_TIMING.ALWAYS)
		{
			AddEvent(EnumToName(eEvent), dHandler, eTiming == TRIGGER_TIMING.ONCE ? 1 : 0);
		}

		public static void AddEvent(Enum eEvent, Action<RenrenorTriggerEvent> dHandler, int iTimes)
		{
			AddEvent(EnumToName(eEvent), dHandler, iTimes);
		}

		public static void AddEvent(string sEvent, Action<RenrenorTriggerEvent> dHandler, TRIGGER_TIMING eTiming = TRIGGER_TIMING.ALWAYS)
		{
			AddEvent(sEvent, dHandler, eTiming == TRIGGER_TIMING.ONCE ? 1 : 0);
		}

		/// <summary>
		/// The handler is removed after iTimes calls (0: it stays until removed). A handler
		/// already listening to the key is not added twice.
		/// </summary>
		public static void AddEvent(string sEvent, Action<RenrenorTriggerEvent> dHandler, int iTimes)
		{
			if (string.IsNullOrEmpty(sEvent) || dHandler == null)
			{
				return;
			}

			List<Listener> lListeners;
			if (!m_dEvents.TryGetValue(sEvent, out lListeners))
			{
				lListeners = new List<Listener>();
				m_dEvents.Add(sEvent, lListeners);
			}

			for (int i = 0; i < lListeners.Count; i++)
			{
				if (lListeners[i].m_dHandler == dHandler)
				{
					return;
				}
			}

			lListeners.Add(new Listener { m_dHandler = dHandler, m_iTimesLeft = iTimes > 0 ? iTimes : -1 });
		}

		public static void RemoveEvent(Enum eEvent, Action<RenrenorTriggerEvent> dHandler)
		{
			RemoveEvent(EnumToName(eEvent), dHandler);
		}

		public static void RemoveEvent(string sEvent, Action<RenrenorTriggerEvent> dHandler)
		{
			List<Listener> lListeners;
			if (sEvent != null && m_dEvents.TryGetValue(sEvent, out lListeners))
			{
				RemoveWhere(lListeners, pListener => pListener.m_dHandler == dHandler);
			}
		}

		/// <summary>
		/// Removes this handler from every key.
		/// </summary>
		public static void RemoveEvent(Action<RenrenorTriggerEvent> dHandler)
		{
			foreach (List<Listener> lListeners in m_dEvents.Values)
			{
				RemoveWhere(lListeners, pListener => pListener.m_dHandler == dHandler);
			}
		}

		/// <summary>
		/// Removes, from every key, each handler that is a method of pListener or a lambda
		/// written in it (one that captured it).
		/// </summary>
		public static void RemoveEvent(object pListener)
		{
			if (pListener == null)
			{
				return;
			}

			foreach (List<Listener> lListeners in m_dEvents.Values)
			{
				RemoveWhere(lListeners, pEntry => BelongsTo(pEntry.m_dHandler, pListener));
			}
		}

		public static void TriggerEvent(Enum eEvent, params object[] vParams)
		{
			Raise(EnumToName(eEvent), eEvent, vParams);
		}

		public static void TriggerEvent(string sEvent, params object[] vParams)
		{
			Raise(sEvent, null, vParams);
		}

		#endregion
		#region Private methods

		/// <summary>
		/// Calls the handlers listening when the trigger starts; handlers added meanwhile wait for
		/// the next trigger, and handlers removed meanwhile are skipped. Stops at Cancel().
		/// </summary>
		private static void Raise(string sEvent, Enum eEvent, object[] vParams)
		{
			List<Listener> lListeners;
			if (sEvent == null || !m_dEvents.TryGetValue(sEvent, out lListeners) || lListeners.Count == 0)
			{
				return;
			}

			// An array of another element type (UIViewProfileData[]) binds as the params array
			// itself; its listeners read it as the one parameter it is.
			if (vParams != null && vParams.GetType() != typeof(object[]))
			{
				vParams = new object[] { vParams };
			}

			RenrenorTriggerEvent pEvent = new RenrenorTriggerEvent(sEvent, eEvent, vParams);
			Listener[] vListeners = lListeners.ToArray();

			for (int i = 0; i < vListeners.Length && !pEvent.IsCanceled; i++)
			{
				Listener pListener = vListeners[i];
				if (pListener.m_bRemoved)
				{
					continue;
				}

				// A destroyed component that never removed its handlers stops listening.
				UnityEngine.Object pTarget = pListener.m_dHandler.Target as UnityEngine.Object;
				if (!object.ReferenceEquals(pTarget, null) && pTarget == null)
				{
					RemoveWhere(lListeners, pEntry => pEntry == pListener);
					continue;
				}

				if (pListener.m_iTimesLeft > 0 && --pListener.m_iTimesLeft == 0)
				{
					RemoveWhere(lListeners, pEntry => pEntry == pListener);
				}

				try
				{
					pListener.m_dHandler(pEvent);
				}
				catch (Exception pException)
				{
					Debug.LogException(pException);
				}
			}
		}

		/// <summary>
		/// A lambda that also captured local variables runs on a compiler-made closure object,
		/// which holds the listener in one of its fields.
		/// </summary>
		private static bool BelongsTo(Action<RenrenorTriggerEvent> dHandler, object pListener)
		{
			object pTarget = dHandler.Target;
			if (object.ReferenceEquals(pTarget, pListener))
			{
				return true;
			}

			if (pTarget == null || !pTarget.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false))
			{
				return false;
			}

			foreach (FieldInfo pField in pTarget.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (object.ReferenceEquals(pField.GetValue(pTarget), pListener))
				{
					return true;
				}
			}

			return false;
		}

		private static void RemoveWhere(List<Listener> lListeners, Predicate<Listener> dMatch)
		{
			for (int i = lListeners.Count - 1; i >= 0; i--)
			{
				if (dMatch(lListeners[i]))
				{
					lListeners[i].m_bRemoved = true;
					lListeners.RemoveAt(i);
				}
			}
		}

		#endregion
	}
}
