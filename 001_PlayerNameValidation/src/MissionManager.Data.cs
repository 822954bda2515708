/*
 * Holds the serializable snapshot of all mission progress plus the active mission list.
 * PersistentData's Write, Read and DeleteXML store it under one file name. When nothing can be
 * read, Load returns empty lists.
 */
using System;
using System.Collections.Generic;

public partial class MissionManager : IPlayerDataSave
{
	[Serializable]
	public class Data : PersistentData
	{
		/// <summary>
		/// The file name is passed to the base class by every constructor, so all instances share
		/// one store.
		/// </summary>
		public static string fileName = "Missions";

		public List<Mission.Data> missions;
		public List<Mission.Data> activeMissions;

		public Data() : base(fileName)
		{
			missions = new List<Mission.Data>();
			activeMissions = new List<Mission.Data>();
		}

		public Data(List<Mission.Data> missions, List<Mission.Data> activeMissions) : base(fileName)
		{
			// The given lists are referenced rather than copied.
			this.missions = missions;
			this.activeMissions = activeMissions;
		}

		public void Save()
		{
			Write();
		}

		public static Data Load()
		{
			// Reads through a fresh instance; a null result falls back to empty lists so callers
			// can iterate both without checks.
			Data data = new Data().Read<Data>();
			if (data != null)
				return data;

			return new Data();
		}

		public static void Save(List<Mission.Data> missions, List<Mission.Data> activeMissions)
		{
			new Data(missions, activeMissions).Write();
		}

		public static void Clear()
		{
			new Data().DeleteXML();
		}
	}
}
