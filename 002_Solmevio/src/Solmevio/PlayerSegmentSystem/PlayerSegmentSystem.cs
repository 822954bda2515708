using System.Collections.Generic;
using System.Xml;

using UnityEngine;

using Solmevio.Patterns;
using Solmevio.Trigger;
using Solmevio.Utils;

namespace Solmevio.PlayerSegmentSystem
{
	/// <summary>
	/// The segment tags of the player (e.g. "NewbiePlayer"), which switch features, offers, ads and
	/// gameplay rules. A feature restricted to a segment names it; "a,b" means any of them, and an
	/// empty name means no restriction. Evaluate gives the player the tags of the segment rules it
	/// meets (settings files Segment and SegmentValidators); they are evaluated again when a tutorial
	/// is completed.
	/// </summary>
	public class PlayerSegmentSystem : SingletonClass<PlayerSegmentSystem>
	{
		protected List<string> m_lTags = new List<string>();

		public PlayerSegmentSystem()
		{
			// After PlayerDataManager's handler (it is made first, at the start), which saves the
			// completed tutorial.
			RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnTutorialCompleted, delegate { Evaluate(); });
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

		#region Segment rules

		/// <summary>
		/// Sets the tags of the segments whose validators all pass, and tells the server when they
		/// are not the segments it was last told (which also picks the settings files of the next
		/// downloads).
		/// </summary>
		public void Evaluate()
		{
			XmlNodeList lValidators = SelectNodes(GameDataDownloader.FILES.SegmentValidators, "/*/Validator");
			List<string> lTags = new List<string>();
			foreach (XmlElement pSegment in SelectNodes(GameDataDownloader.FILES.Segment, "/*/Segment"))
			{
				bool bPassed = true;
				foreach (XmlNode pValidator in pSegment.SelectNodes("Validator"))
				{
					bPassed = bPassed && IsValidated(lValidators, pValidator.InnerText.Trim());
				}
				if (bPassed)
				{
					lTags.Add(pSegment.GetAttribute("tag"));
				}
			}
			SetTags(lTags.ToArray());

			string sSegments = string.Join(",", m_lTags.ToArray());
			GameWebService pService = GameWebService.GetInstance();
			if (pService != null && pService.IsReady() && pService.GetSegment() != sSegments)
			{
				pService.CallProcessUpdatePlayerSegments(sSegments);
			}
		}

		/// <summary>
		/// Each EvalValue of the named validator, evaluated, meets the EvalCondition beside it; an
		/// unknown validator fails.
		/// </summary>
		private static bool IsValidated(XmlNodeList lValidators, string sName)
		{
			foreach (XmlElement pValidator in lValidators)
			{
				if (pValidator.GetAttribute("name") == sName)
				{
					XmlNodeList lValues = pValidator.SelectNodes("EvalValue");
					XmlNodeList lConditions = pValidator.SelectNodes("EvalCondition");
					for (int i = 0; i < lValues.Count; i++)
					{
						object pValue = RenrenorEval.Eval(lValues[i].InnerText.Trim(), RenrenorEval.EVAL_OPTIONS.RUNTIME);
						if (i >= lConditions.Count || !RenrenorGeneralUtility.IsValueInValidation(pValue, lConditions[i].InnerText))
						{
							return false;
						}
					}
					return true;
				}
			}
			Debug.LogWarning("[PlayerSegmentSystem] No segment validator " + sName);
			return false;
		}

		/// <summary>
		/// The nodes at that path of a settings file; none when the file is missing.
		/// </summary>
		private static XmlNodeList SelectNodes(GameDataDownloader.FILES eFile, string sPath)
		{
			XmlDocument pDocument = new XmlDocument();
			string sXml = GameDataDownloader.GetInstance().GetFile(eFile);
			if (!string.IsNullOrEmpty(sXml))
			{
				pDocument.LoadXml(sXml.TrimStart('\uFEFF'));
			}
			return pDocument.SelectNodes(sPath);
		}

		#endregion
	}
}
