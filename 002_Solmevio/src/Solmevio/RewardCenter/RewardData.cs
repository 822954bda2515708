/*
 * Holds one reward read from JSON. FromJsonObject fills an id, an optional end time, text ids, the
 * raw "data" table and the parsed items. The title and description are then resolved either from
 * the Lokaki text table or from per-language fields in that raw table. A collect cycle starts with
 * DoCollectStart and ends with DoCollectSuccess or DoCollectCancel; each updates the waiting and
 * collected flags and raises REWARD_EVENT triggers with this object as the argument.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Diagnostics;

using Solmevio.JSON;
using Solmevio.Trigger;
using Solmevio.Localization;

namespace Solmevio.RewardCenter
{
	[DebuggerDisplay("{DebuggerDisplay}")]
	public class RewardData : JsonObjectData 
	{
		protected int m_iId;
		protected DateTime m_stDateEnd;
		protected int m_iLokakiIdName;
		protected int m_iLokakiIdDescription;
		protected RewardDataItem[] m_vRewardItems;
		/// <summary>
		/// Raw "data" table from a parse; while it is null, every GetLocalizedString lookup returns
		/// an empty string.
		/// </summary>
		protected Hashtable m_pRawData;
		/// <summary>
		/// Filled once by GetDescriptionRaw and never cleared in this class.
		/// </summary>
		protected string m_sDescription;

		protected bool m_bExpires;

		protected bool m_bWaitCollect;
		protected bool m_bCollected;

		public RewardData()
		{
		}

		public override Hashtable ToJsonHashtable ()
		{
			return base.ToJsonHashtable ();
		}

		public override void FromJsonObject (JsonObjectHelper pData)
		{
			// A null or uninitialized helper leaves every field as it was.
			if (pData != null && pData.IsInitialized ()) {
				m_iId = pData.GetInt ("id", -1);
				// remaining is a count of seconds, and a missing or negative value means no
				// expiry. Example: 3600 sets the end to one hour after the local clock at parse
				// time.
				int remaining = pData.GetInt ("remaining", -1);
				if (remaining < 0) {
					m_bExpires = false;
				} else {
					m_stDateEnd = DateTime.Now.AddSeconds(remaining);
					m_bExpires = true;
				}

				// Reset to -1 before the optional "data" block, so ids from an earlier parse are
				// not kept.
				m_iLokakiIdName = -1;
				m_iLokakiIdDescription = -1;

				// data
				if (pData.ContainsKey("data")) {
					m_pRawData = pData.GetHastable ("data");

					JsonObjectHelper _data = new JsonObjectHelper (m_pRawData);
					m_iLokakiIdName = _data.GetInt ("name_tid", -1);
					m_iLokakiIdDescription = _data.GetInt ("description_tid", -1);
				}

				// reward items
				if ( pData.ContainsKey("reward_json") ) {
					ArrayList _array = pData.ToArray("reward_json");
					m_vRewardItems = ParseRewardItem(_array);
				} else {
					m_vRewardItems = new RewardDataItem[0];
				}

				// start with false.
				m_bWaitCollect = false;
				m_bCollected = false;
			}
		}

		// ####################################################
		// Public accessors.
		public int GetId() {
			return m_iId;
		}

		public DateTime GetDate() {
			return m_stDateEnd;
		}

		/// <summary>
		/// The title is not cached, unlike the description. Only the fallback path runs
		/// ReplaceDynamicTags; Lokaki text is returned as GetText gives it.
		/// </summary>
		public string GetTitle() {
			string sString = null;
			if ( Lokaki.HasText(m_iLokakiIdName) ) {
				sString = Lokaki.GetText(m_iLokakiIdName, false);
			} else {
				sString = GetLocalizedString("name");
				sString = Lokaki.ReplaceDynamicTags(sString);
			}

			return sString;
		}

		protected string GetDescriptionRaw() {
			if ( m_sDescription == null ) {
				if ( Lokaki.HasText(m_iLokakiIdDescription) ) {
					m_sDescription = Lokaki.GetText(m_iLokakiIdDescription);
				} else {
					m_sDescription = GetLocalizedString("description");
				}
			}

			return m_sDescription;
		}

		/// <summary>
		/// Expands dynamic tags, then replaces &lt;Param1&gt;, &lt;Param2&gt;, ... with the entries
		/// of the params array for the current language. Example: params ["10","gold"] turns "Win
		/// &lt;Param1&gt; &lt;Param2&gt;" into "Win 10 gold". At index 2 GetLocalizedString returns
		/// null and the loop stops.
		/// </summary>
		public string GetDescription() {
			String sString = GetDescriptionRaw();
			sString = Lokaki.ReplaceDynamicTags(sString);

			string sParam;
			string sPatternTag;
			int iCount = 0;
			while ( true ) {
				sParam = GetLocalizedString("params", iCount);
				if ( !string.IsNullOrEmpty(sParam) ) {
					sPatternTag = "<Param" + (iCount+1) + ">";
					sParam = Lokaki.ReplaceDynamicTags(sParam);
					sString = sString.Replace(sPatternTag, sParam);
					iCount++;
				} else {
					break;
				}
			}
			return sString;
		}

		/// <summary>
		/// Looks up sPrefix_ plus the current language, falling back to sPrefix_English. With
		/// iIndex -1 the whole value is turned into a string. Otherwise the value must be an
		/// ArrayList, and an out-of-range index returns null. A missing key, missing raw data or a
		/// non-list value with an index gives an empty string.
		/// </summary>
		public string GetLocalizedString(string sPrefix, int iIndex = -1) {
			string sString = string.Empty;

			if ( m_pRawData != null ) {
				string sLanguageAppended = sPrefix + "_" + Lokaki.GetUsingLanguage();
				if (!m_pRawData.ContainsKey( sLanguageAppended )) {
					sLanguageAppended = sPrefix + "_English";
				}

				if ( m_pRawData.ContainsKey(sLanguageAppended) ) {
					object _ret = m_pRawData[sLanguageAppended];
					if ( _ret != null ) {
						if ( iIndex == -1 ) {
							sString = _ret.ToString();
						} else if ( _ret is ArrayList ) {
							ArrayList _arr = (ArrayList)_ret;
							if ( iIndex < 0 || iIndex >= _arr.Count) {
								sString = null;
							} else {
								sString = _arr[iIndex].ToString();
							}
						}
					}
				}
			}

			return sString;
		}

		// ####################################################
		// Reward Items.
		public RewardDataItem[] GetRewardsAll() {
			return m_vRewardItems;
		}

		// ####################################################
		// Internal logic.

		// Items.
		protected virtual RewardDataItem[] ParseRewardItem(ArrayList lList) {
			// Virtual, so a subclass can parse the items into its own RewardDataItem subtype.
			return JsonObjectHelper.ParseJsonArray<RewardDataItem>(lList);
		}

		// Collectable method section.
		public virtual void DoCollectStart() {
			// DoCollectSuccess and DoCollectCancel both clear this wait flag again.
			m_bWaitCollect = true;

			// Trigger event.
			RenrenorTriggerManager.TriggerEvent(REWARD_EVENT.OnItemCollectStart, this);
		}

		/// <summary>
		/// OnItemCollectFinish fires before REWARD_OBTAINED, and both listeners already see
		/// IsCollected as true.
		/// </summary>
		public virtual void DoCollectSuccess() {
			m_bWaitCollect = false;
			m_bCollected = true;

			// Trigger event.
			RenrenorTriggerManager.TriggerEvent(REWARD_EVENT.OnItemCollectFinish, this);
			RenrenorTriggerManager.TriggerEvent(REWARD_EVENT.REWARD_OBTAINED, this);
		}

		/// <summary>
		/// Cancel fires only OnItemCollectFinish, so a listener tells the two outcomes apart by
		/// IsCollected.
		/// </summary>
		public virtual void DoCollectCancel() {
			m_bWaitCollect = false;
			m_bCollected = false;

			// Trigger event.
			RenrenorTriggerManager.TriggerEvent(REWARD_EVENT.OnItemCollectFinish, this);
		}

		// ####################################################
		// Handy methods.
		public bool HasExpiration() {
			return m_bExpires;
		}

		public bool IsWaitCollect() {
			return m_bWaitCollect;
		}

		public bool IsCollected() {
			return m_bCollected;
		}

		/// <summary>
		/// Returns ticks (100-nanosecond units), not seconds, clamped to zero once the end has
		/// passed. A reward without expiry keeps the default end time, so it reports zero.
		/// </summary>
		public long GetRemainingTime() {
			long _now = DateTime.Now.Ticks;
			long _end = m_stDateEnd.Ticks;
			long _diff = System.Math.Max(0, _end - _now);
			return _diff;
		}

		public string DebuggerDisplay
		{
			// Calls GetTitle, so localization lookups run whenever the debugger shows this object.
			get { return string.Format("id = {0}, title = {1}", m_iId, GetTitle()); }
		}
	}
}
