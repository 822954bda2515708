/*
 * Singleton store for the current list of RewardData. Lists arrive either as an array or as JSON
 * parsed into a chosen RewardData subtype. Each replacement or Clear raises
 * REWARD_EVENT.OnSetItems, and the getters then search or cast the stored array.
 */
using UnityEngine;
using System.Collections;

using Solmevio.Patterns;
using Solmevio.JSON;
using Solmevio.Trigger;

namespace Solmevio.RewardCenter
{
	public class RewardManager : SingletonClass<RewardManager>
	{
		protected RewardData[] m_vRewardDatas;

		public RewardManager()
		{
		}

		/// <summary>
		/// Key of a wrapping object; when it is absent, SetRewards&lt;T&gt; parses the whole JSON
		/// text as the array.
		/// </summary>
		protected static string JSON_VALUE_KEY = "result";

		public void Clear() {
			m_vRewardDatas = null;
			RenrenorTriggerManager.TriggerEvent(REWARD_EVENT.OnSetItems, null);
		}

		public void SetRewards(RewardData[] vRewardDatas) {
			m_vRewardDatas = vRewardDatas;
			// The array is wrapped in an object[] as the event parameters, whereas Clear passes
			// null.
			object[] oParams = new object[]{vRewardDatas};
			RenrenorTriggerManager.TriggerEvent(REWARD_EVENT.OnSetItems, oParams);
		}

		public void SetRewards<T>(string sJson) where T : RewardData, new() {	
			JsonObjectHelper _helper = new JsonObjectHelper(sJson);
			
			if ( _helper.ContainsKey(JSON_VALUE_KEY) ) {
				ArrayList _arr = _helper.ToArray(JSON_VALUE_KEY);
				SetRewards<T>(_arr);
			} else {
				T[] _objects = JsonObjectHelper.ParseJsonArray<T>(_helper);
				SetRewards(_objects);
			}
		}

		public void SetRewards<T>(ArrayList lObjects) where T : RewardData, new() {
			T[] _objects = JsonObjectHelper.ParseJsonArray<T>(lObjects);
			SetRewards(_objects);
		}

		/// <summary>
		/// Uses as, so an entry of another type comes back null at the same index. Null storage
		/// gives an empty array here, while the untyped GetRewardAll returns null.
		/// </summary>
		public T[] GetRewardAll<T>() where T : RewardData {
			T[] _returnObjs;
			if ( m_vRewardDatas != null ) {
				_returnObjs = new T[m_vRewardDatas.Length];
				for (int i=0; i<m_vRewardDatas.Length; i++) {
					_returnObjs[i] = m_vRewardDatas[i] as T;
				}
			} else {
				_returnObjs = new T[0];
			}
			return _returnObjs;
		}
		
		public RewardData[] GetRewardAll() {
			return m_vRewardDatas;
		}

		/// <summary>
		/// Linear search that returns the first entry with the id, or null if none matches.
		/// </summary>
		public RewardData GetReward(int iId) {
			RewardData pReturn = null;

			if ( m_vRewardDatas != null ) {
				for (int i = 0; i < m_vRewardDatas.Length; i++) {
					if ( m_vRewardDatas[i].GetId() == iId ) {
						pReturn = m_vRewardDatas[i];
						break;
					}
				}
			}

			return pReturn;
		}

		/// <summary>
		/// True when at least one stored reward is not yet collected; null or empty storage gives
		/// false.
		/// </summary>
		public bool HasReward() {
			bool bReturn = false;

			if ( m_vRewardDatas != null && m_vRewardDatas.Length > 0 ) {
				for (int i = 0; i < m_vRewardDatas.Length; i++) {
					if ( !m_vRewardDatas[i].IsCollected() ) {
						bReturn = true;
						break;
					}
				}
			}

			return bReturn;
		}
	}

}
