/*
 * Static entry points that query and drive the tutorial popup obtained from UIPopupManager. A
 * tutorial counts as running only while that popup exists and is open, and the name, group,
 * step-finish and end calls return early otherwise. Start looks up a group's settings through
 * TutorialSettingsFactory and opens the popup with them, passing false where the other calls pass
 * true.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public abstract class Tutorial { 
	
	
	protected Tutorial() {
		
	}

	public static bool IsRunning() {
		TutorialPopup tTutorialPopup = UIPopupManager.GetPopup<TutorialPopup>(true);
		if (tTutorialPopup == null || !tTutorialPopup.IsOpen()) {
			return false;
		}
		return true;
	}
	
	
	public static string GetRunningName() {
		string sName = null;
		TutorialPopup tTutorialPopup = UIPopupManager.GetPopup<TutorialPopup>(true);
		if (tTutorialPopup == null || !tTutorialPopup.IsOpen()) {
			return sName;
		}

		sName = tTutorialPopup.GetCurrentTutorialName();
		
		return sName;
	}
	
	/// <summary>
	/// Returns null when nothing is running; otherwise it maps the running name to its group
	/// through the settings factory.
	/// </summary>
	public static string GetRunningGroup() {
		string sName = GetRunningName();
		if (sName != null) {
			sName = TutorialSettingsFactory.GetTutorialGroupName(sName);
		}
		return sName;
	}
	
	
	/// <summary>
	/// With bMatchRegex, sTutorial is a regular expression searched within the current name, so an
	/// unanchored "Part" matches any name containing it; otherwise the names must be equal. A null
	/// current name gives false either way.
	/// </summary>
	public static bool IsRunning(string sTutorial, bool bMatchRegex = false) {
		TutorialPopup tTutorialPopup = UIPopupManager.GetPopup<TutorialPopup>(true);
		if (tTutorialPopup == null || !tTutorialPopup.IsOpen()) {
			return false;
		}
		
		string sCurrent = tTutorialPopup.GetCurrentTutorialName();
		if (sCurrent != null) {
			if (bMatchRegex) {
				return Regex.IsMatch(sCurrent, sTutorial);
			}
			return sTutorial == sCurrent;
		}
		
		return false;
	}
	
	
	public static void FinishStep() {
		if (!IsRunning()) {
			return;
		}
		TutorialPopup tTutorialPopup = UIPopupManager.GetPopup<TutorialPopup>(true);
		tTutorialPopup.Finish();
	}
	
	
	public static void End() {
		if (!IsRunning()) {
			return;
		}
		
		TutorialPopup tTutorialPopup = UIPopupManager.GetPopup<TutorialPopup>(true);
		tTutorialPopup.Clear();
	}
	
	public static void Start(string sGroupName) {
		TutorialSettings[] vTutorialSettings = TutorialSettingsFactory.GetTutorialByGroupName(sGroupName);
		UIPopupManager.GetPopup<TutorialPopup>(false).Open(vTutorialSettings);
	}
	
}
