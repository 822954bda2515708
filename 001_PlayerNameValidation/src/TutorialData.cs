/*
 * Holds completed tutorial names and round-trips them to JSON as a string array under "vC".
 * SetCompleted adds a name only if it is absent and removes its first occurrence. IsCompletedAll
 * checks the given names, or every group from TutorialSettingsFactory when none are passed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Solmevio.JSON;

public class TutorialData : IJsonObject {
	protected readonly List<string> m_lCompleted = new List<string>();

	public TutorialData () {
	}
	
	public string ToJson() {
		Hashtable hashTableMain = new Hashtable();
		
		hashTableMain.Add("vC", m_lCompleted.ToArray());
		
		return Solmevio.JSON.MiniJSON.JsonEncode(hashTableMain);
	}
	
	public void FromJson(string sJson) {
		JsonObjectHelper json = new JsonObjectHelper(sJson);
		
		// Unparseable text leaves the list untouched; parsed JSON without "vC" empties it.
		if (json.IsInitialized()) {
			
			m_lCompleted.Clear();
			if (json.ContainsKey("vC")) {
				ArrayList vCompleted = json.ToArray("vC");
				for (int i = 0; i < vCompleted.Count; i++) {
					string sTutorial = vCompleted[i].ToString();
					m_lCompleted.Add(sTutorial);
				}
			}
			
		}
	}

	public bool IsCompleted(string sTutorial) {
		if (m_lCompleted == null) {
			return false;
		}
		
		int iIndex = m_lCompleted.IndexOf(sTutorial);
		if (iIndex == -1) {
			return false;
		}
		return true;
	}
	
	public void SetCompleted(string sTutorial, bool bCompleted) {
		if (bCompleted) {
			if (!IsCompleted(sTutorial)) {
				m_lCompleted.Add(sTutorial);
			}
		} else if (m_lCompleted != null) {
			int iIndex = m_lCompleted.IndexOf(sTutorial);
			if (iIndex != -1) {
				m_lCompleted.RemoveAt(iIndex);
			}
		}
	}
	
	/// <summary>
	/// Null or empty names and those starting with "Test" are skipped, so a set made only of such
	/// names counts as complete. Example: {"A","TestB"} is true once "A" is completed.
	/// </summary>
	public bool IsCompletedAll(params string[] vTutorials) {
		if (vTutorials == null || vTutorials.Length == 0) {
			vTutorials = TutorialSettingsFactory.GetTutorialGroupAll();
		}
		
		bool bCompleted = true;
		for (int i = 0; i < vTutorials.Length; i++) {
			string sTutorial = vTutorials[i];
			if (string.IsNullOrEmpty(sTutorial)) {
				continue;
			}
			
			if (sTutorial.StartsWith("Test")) {
				continue;
			}
			
			if (!IsCompleted(sTutorial)) {
				bCompleted = false;
				break;
			}
		}

		return bCompleted;
	}
	
	public string[] GetCompleted() {
		return m_lCompleted.ToArray();
	}
}
