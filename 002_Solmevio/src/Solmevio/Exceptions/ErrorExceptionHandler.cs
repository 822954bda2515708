/*
 * Buffers Unity log messages in memory while enabled, and appends them to a file in the persistent
 * data folder whenever the app pauses or a level loads. Awake turns the file name into a full
 * path, so it must run before Save or GetLogs touch the file. Start registers HandleException as
 * the log callback and adds a session marker. HandleException stamps each message with UTC time,
 * type and stack and queues it, and Save appends the queue and empties it. GetLogs returns the
 * whole file and, by default, resets it to a header line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Solmevio.Exceptions
{
	public class ErrorExceptionHandler : MonoBehaviour
	{
		private List <string> m_pLogList = new List<string>();
		public string sFileName = "logs.dat";
		public bool m_bIsEnabled = true;
	
		void Awake ()
		{
			// With the default "logs.dat" this becomes "<persistentDataPath>/logs.dat"; it is
			// prefixed only once, because Awake runs once per component.
			sFileName = Application.persistentDataPath + "/" + sFileName;
		}
		
		void Start () 
		{
			if (!m_bIsEnabled)
				return;
			
			Application.RegisterLogCallback (new Application.LogCallback (HandleException));
			m_pLogList.Add ("---------------- START SESSION ----------------");
		}
		
		void OnApplicationPause(bool paused)
		{
			if (!m_bIsEnabled)
				return;
			
	     	if (paused)
				Save();
		}
		
		void OnLevelWasLoaded (int level)
	 	{	
			if (!m_bIsEnabled)
				return;
			
			Save();
		}
		
		public void SetDisabled ()
		{
		 	m_bIsEnabled = false;
	  	}
		
		private void HandleException (string condition, string stackTrace, LogType type) 
	 	{
			if (!m_bIsEnabled)
				return;
			
			// Save later writes each entry followed by a blank line, so the entries stay separated
			// in the file.
			string sTxt = "date[" + DateTime.UtcNow + "] type[" + type + "] condition[" + condition + "] stack: " + stackTrace;
			Debug.Log (sTxt);
			m_pLogList.Add (sTxt);
		}
		
		private void ClearLog ()
		{
			StreamWriter pStreamWriter = new StreamWriter (sFileName, false);
			pStreamWriter.Write ("### START LOG ###\n\n\n");
			pStreamWriter.Flush ();
			pStreamWriter.Close ();
		}
		
		private void Save ()
		{
			StreamWriter pStreamWriter = new StreamWriter (sFileName, true);
			
			foreach (string sLog in m_pLogList) 
				pStreamWriter.Write (sLog + "\n\n");
			
			pStreamWriter.Flush ();
			pStreamWriter.Close ();
			m_pLogList.Clear ();
		}
		
		public string GetLogs (bool bClear = true)
		{
			if (!m_bIsEnabled)
				return string.Empty;
			
			string sResults = string.Empty;
			// StreamReader throws if the file does not exist yet, which is the case before the
			// first Save or ClearLog.
			StreamReader pStreamReader = new StreamReader (sFileName);
			sResults = pStreamReader.ReadToEnd ();
			pStreamReader.Close ();		
			if (bClear)
				ClearLog ();
			return sResults;
		}
	}
}
