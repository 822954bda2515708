using System.Collections.Generic;
using System.Xml;
using UnityEngine;

using Solmevio.XML;

/// <summary>
/// Reads the tutorial data files: the steps of TutorialSettings into TutorialSettingsFactory, and the
/// starting triggers of TutorialTriggers for TutorialTriggerer (formats at the top of each file).
/// </summary>
public static class TutorialLoader
{
	#region Load

	// Fills TutorialSettingsFactory with the steps and returns the triggers; a missing file gives none.
	public static TutorialTriggerData[] Load()
	{
		TutorialSettingsFactory.SetTutorias(ReadAll<TutorialSettings>(GameDataDownloader.FILES.TutorialSettings));
		return ReadAll<TutorialTriggerData>(GameDataDownloader.FILES.TutorialTriggers);
	}

	// One item per element under the root, in file order.
	private static T[] ReadAll<T>(GameDataDownloader.FILES eFile) where T : BaseXMLData, new()
	{
		List<T> lItems = new List<T>();
		string sXml = GameDataDownloader.GetInstance().GetFile(eFile);
		if (string.IsNullOrEmpty(sXml))
		{
			Debug.LogWarning("[TutorialLoader] No data in " + eFile);
			return lItems.ToArray();
		}

		XmlDocument pDocument = new XmlDocument();
		pDocument.LoadXml(sXml.TrimStart('\uFEFF'));
		foreach (XmlNode pNode in pDocument.DocumentElement.ChildNodes)
		{
			if (pNode is XmlElement)
			{
				T pItem = new T();
				pItem.SetXmlNode(pNode);
				lItems.Add(pItem);
			}
		}
		return lItems.ToArray();
	}

	#endregion
}
