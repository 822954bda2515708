/*
 * Holds a persisted list of resource log entries, each recording an action on an item with its
 * reason, amount, resulting value, screen and two time strings. Entries are appended through
 * AddAction; Load reads the stored copy and Save writes this instance back through the inherited
 * persistence calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Solmevio.Analytics;
using Solmevio.Patterns;
using Solmevio.Helper;
using System.Xml.Serialization;
using Solmevio;
using Solmevio.Patterns.Json;
using Solmevio.Localization;
using Spine.Unity;

[Serializable]
public class ResourceLogData : PersistentData
{
	/// <summary>
	/// Passed to the base constructor by the parameterless constructor.
	/// </summary>
	public const string FileName = "RenrenorResourceLogData";
	
	/// <summary>
	/// Constructor
	/// </summary>
	public ResourceLogData() : base(FileName){}
	
#region serialized fields
	[SerializeField]
	private List<LogData> Actions;
#endregion

	public List<LogData> ActionList { 
		get {
			// Created on demand, so the getter never returns null, even after reading stored data
			// without entries or after the setter stored null.
			if(Actions == null)
			{
				Actions = new List<LogData>();
			}
			return Actions; 
		}
		set { 
			Actions = value; 
		}
	}

	public void AddAction(LogData pLogData)
	{
		ActionList.Add(pLogData);
	}
	
	/// <summary>
	/// Loads the data from the xml and returns a new instance of ResourceLogData
	/// </summary>
	public ResourceLogData Load() {
		ResourceLogData resourceLogData = Read<ResourceLogData>();
		// Nothing read yields a fresh empty instance; callers must use the returned object, since
		// Load does not fill this one.
		if(resourceLogData == null)
		{
			return new ResourceLogData();
		}
		return resourceLogData;
	}
	
	/// <summary>
	/// Saves this instance.
	/// </summary>
	public void Save() {
		Write();
	}

	public void Clear()
	{
		this.DeleteXML();
	}

	[Serializable]
	public class LogData
	{
		public string Action;
		public string Item;
		public string Reason;
		public int Value;
		public int CurrentValue;
		public string Screen;
		public string TimeSession;
		public string TimeUTF;

		public LogData(string sAction, string sItem, string sReason, int iValue, int iCurrentValue, string sScreen, string sTimeSession, string sTimeUTF)
		{
			Action = sAction;
			Item = sItem;
			Reason = sReason;
			Value = iValue;
			CurrentValue = iCurrentValue;
			Screen = sScreen;
			TimeSession = sTimeSession;
			TimeUTF = sTimeUTF;
		}
	}
}
