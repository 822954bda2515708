using System;
using System.Collections;
using System.Collections.Generic;
using Solmevio.JSON;

namespace PlayerNameValidation
{
	/// <summary>
	/// The player's name changes (name and UTC date of each), stored as a JSON object whose key "vR"
	/// holds {"n": name, "d": date ticks} entries, oldest first.
	/// </summary>
	public class RenameData : IJsonObject
	{
		protected struct Rename
		{
			public string m_sName;
			public DateTime m_vDate;
		}

		protected readonly List<Rename> m_lRenames = new List<Rename>();

		public void AddName(string sName, DateTime vDate)
		{
			m_lRenames.Add(new Rename { m_sName = sName, m_vDate = vDate });
		}

		public int GetRenameCount()
		{
			return m_lRenames.Count;
		}

		/// <summary>
		/// The date of the latest change; DateTime.MinValue when there was none.
		/// </summary>
		public DateTime GetLatestRenameDate()
		{
			DateTime vLatest = DateTime.MinValue;
			foreach (Rename pRename in m_lRenames)
			{
				if (pRename.m_vDate > vLatest)
				{
					vLatest = pRename.m_vDate;
				}
			}
			return vLatest;
		}

		public string ToJson()
		{
			ArrayList vRenames = new ArrayList();
			foreach (Rename pRename in m_lRenames)
			{
				Hashtable pEntry = new Hashtable();
				pEntry["n"] = pRename.m_sName;
				pEntry["d"] = pRename.m_vDate.Ticks;
				vRenames.Add(pEntry);
			}

			Hashtable pMain = new Hashtable();
			pMain["vR"] = vRenames;
			return MiniJSON.JsonEncode(pMain);
		}

		/// <summary>
		/// Unreadable JSON (also null or empty) leaves the history as it is.
		/// </summary>
		public void FromJson(string sJson)
		{
			JsonObjectHelper pJson = new JsonObjectHelper(sJson);
			if (!pJson.IsInitialized())
			{
				return;
			}

			m_lRenames.Clear();
			ArrayList vRenames = pJson.ToArray("vR");
			if (vRenames == null)
			{
				return;
			}

			foreach (object pItem in vRenames)
			{
				JsonObjectHelper pEntry = new JsonObjectHelper(pItem);
				long iTicks = pEntry.GetLong("d", -1);
				if (iTicks >= DateTime.MinValue.Ticks && iTicks <= DateTime.MaxValue.Ticks)
				{
					AddName(pEntry.GetString("n"), new DateTime(iTicks, DateTimeKind.Utc));
				}
			}
		}
	}
}
