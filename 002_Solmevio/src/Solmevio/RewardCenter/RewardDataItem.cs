/*
 * One reward entry holding a type string, an amount and a data string, filled from the "type",
 * "amount" and "data" keys. The public fields can also be set directly.
 */
using System;
using System.Diagnostics;
using UnityEngine;

using Solmevio.JSON;
using Solmevio.Localization;

namespace Solmevio.RewardCenter
{
	[DebuggerDisplay("{DebuggerDisplay}")]
	public class RewardDataItem : JsonObjectData 
	{
		public string m_sType;
		public int m_iAmount;
		public string m_sData;

		public RewardDataItem()
		{
		}

		public override void FromJsonObject (JsonObjectHelper pData)
		{
			m_sType = pData.GetString("type");
			m_iAmount = pData.GetInt("amount");
			m_sData = pData.GetString("data");
		}

		// ################################################
		// Public methods.
		public virtual string GetTypeValue() {
			return m_sType;
		}

		public virtual int GetAmount() {
			return m_iAmount;
		}

		public virtual bool HasAmount() {
			// Goes through the virtual GetAmount, so a subclass override changes this result; zero
			// or negative counts as no amount.
			return GetAmount() > 0;
		}

		public virtual string GetData() {
			return m_sData;
		}

		public string DebuggerDisplay
		{
			get { return string.Format("Type=\"{0}\" x{1}", GetTypeValue(), GetAmount()); }
		}
	}
}
