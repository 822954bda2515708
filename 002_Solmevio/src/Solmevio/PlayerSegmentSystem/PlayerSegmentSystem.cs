using System.Collections.Generic;

using Solmevio.Patterns;

namespace Solmevio.PlayerSegmentSystem
{
	/// <summary>
	/// The segment tags of the player (e.g. "NewbiePlayer"), which switch features, offers, ads and
	/// gameplay rules. A feature restricted to a segment names it; "a,b" means any of them, and an
	/// empty name means no restriction.
	/// </summary>
	public class PlayerSegmentSystem : SingletonClass<PlayerSegmentSystem>
	{
		protected List<string> m_lTags = new List<string>();

		public PlayerSegmentSystem()
		{
		}

		public static bool HasTag(string sSegment)
		{
			if (string.IsNullOrEmpty(sSegment))
			{
				return true;
			}

			foreach (string sTag in sSegment.Split(','))
			{
				if (GetInstance().m_lTags.Contains(sTag.Trim()))
				{
					return true;
				}
			}
			return false;
		}

		public string[] GetTags()
		{
			return m_lTags.ToArray();
		}

		/// <summary>
		/// Replaces the player's tags (e.g. with the ones the server or the segment rules give).
		/// </summary>
		public void SetTags(params string[] vTags)
		{
			m_lTags.Clear();
			foreach (string sTag in vTags)
			{
				if (!string.IsNullOrEmpty(sTag) && !m_lTags.Contains(sTag.Trim()))
				{
					m_lTags.Add(sTag.Trim());
				}
			}
		}

		public string Dump()
		{
			return "Tags[" + m_lTags.Count + "]: " + string.Join(", ", m_lTags.ToArray());
		}
	}
}
