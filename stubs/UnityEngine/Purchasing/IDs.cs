// Stand-in for the Unity service: UnityEngine.Purchasing.IDs, a product's id in each store.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class IDs
	{
		private readonly Dictionary<string, string> m_pIdByStore = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (string sStore in stores)
				m_pIdByStore[sStore] = id;
		}

		internal string IdFor(string sStore)
		{
			string sId;
			return m_pIdByStore.TryGetValue(sStore, out sId) ? sId : null;
		}
	}
}
