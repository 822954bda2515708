/*
 * Keeps named coroutine tree instances, plus one optional success callback and one optional
 * failure callback per tree, in three dictionaries built in Awake. No member may be used before
 * this component has woken. The manager stores trees here by instance name when it loads them and
 * sets their callbacks on every run request. It looks the callbacks up again by tree object when a
 * tree reports its outcome.
 */
namespace Solmevio.CoroutineTrees
{
	using System;
	using System.Collections.Generic;

	using UnityEngine;

	public class CoroutineTreeContainer : MonoBehaviour
	{
		#region Protected fields

		/// <summary>
		/// Maps instance name to tree. The indexer setter replaces an entry silently, while Add
		/// throws on a duplicate name.
		/// </summary>
		protected Dictionary<String, CoroutineTree> m_dTreeMapping;

		/// <summary>
		/// Callbacks are keyed by the tree object rather than its name.
		/// </summary>
		protected Dictionary<CoroutineTree, Action> m_dOnSuccessEvents;

		protected Dictionary<CoroutineTree, Action> m_dOnFailureEvents;

		#endregion // Protected fields
		#region MonoBehaviour

		private void Awake()
		{
			m_dTreeMapping = new Dictionary<String, CoroutineTree>();
			m_dOnSuccessEvents = new Dictionary<CoroutineTree, Action>();
			m_dOnFailureEvents = new Dictionary<CoroutineTree, Action>();
		}

		#endregion // MonoBehaviour
		#region Container access

		public CoroutineTree this[String key]
		{
			get
			{
				return m_dTreeMapping[key];
			}
			set
			{
				m_dTreeMapping[key] = value;
			}
		}

		public void Add(String key, CoroutineTree value)
		{
			m_dTreeMapping.Add(key, value);
		}

		public Boolean TryGetValue(String key, out CoroutineTree value)
		{
			return m_dTreeMapping.TryGetValue(key, out value);
		}

		public Boolean ContainsKey(String key)
		{
			return m_dTreeMapping.ContainsKey(key);
		}

		/// <summary>
		/// Both status queries throw for an unknown key, unlike RenrenorCoroutineTrees.IsTreeExecuting,
		/// which returns false.
		/// </summary>
		public Boolean IsTreeExecuting(String key)
		{
			return m_dTreeMapping[key].IsExecuting;
		}

		public Boolean IsTreeDone(String key)
		{
			return m_dTreeMapping[key].IsDone;
		}

		/// <summary>
		/// Returns null both when no callback was ever set for the tree and when null was stored
		/// for it.
		/// </summary>
		public Action GetFailureEventHandler(CoroutineTree pTargetTree)
		{
			return (this.m_dOnFailureEvents.ContainsKey(pTargetTree)) ? this.m_dOnFailureEvents[pTargetTree] : null;
		}

		public Action GetSuccessEventHandler(CoroutineTree pTargetTree)
		{
			return (this.m_dOnSuccessEvents.ContainsKey(pTargetTree)) ? this.m_dOnSuccessEvents[pTargetTree] : null;
		}

		/// <summary>
		/// Overwrites any earlier callback, so passing null clears the one set before.
		/// </summary>
		public void SetFailureEventHandler(CoroutineTree pTargetTree, Action dFailureHandler)
		{
			if (m_dOnFailureEvents.ContainsKey(pTargetTree))
			{
				m_dOnFailureEvents[pTargetTree] = dFailureHandler;
			}
			else
			{
				m_dOnFailureEvents.Add(pTargetTree, dFailureHandler);
			}
		}

		public void SetSuccessEventHandler(CoroutineTree pTargetTree, Action dSuccessHandler)
		{
			if (m_dOnSuccessEvents.ContainsKey(pTargetTree))
			{
				m_dOnSuccessEvents[pTargetTree] = dSuccessHandler;
			}
			else
			{
				m_dOnSuccessEvents.Add(pTargetTree, dSuccessHandler);
			}
		}

		#endregion // Container access
	}
}
