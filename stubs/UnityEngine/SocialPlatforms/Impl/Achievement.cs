// Stand-in for the Unity service: an achievement's progress as the local social platform keeps it.
using System;

namespace UnityEngine.SocialPlatforms.Impl
{
	public class Achievement : IAchievement
	{
		public Achievement(string id, double percentCompleted)
		{
			this.id = id;
			this.percentCompleted = percentCompleted;
			lastReportedDate = DateTime.Now;
		}

		public string id { get; set; }
		public double percentCompleted { get; set; }
		public bool hidden { get; private set; }
		public DateTime lastReportedDate { get; private set; }

		public bool completed
		{
			get { return percentCompleted >= 100.0; }
		}

		public void ReportProgress(Action<bool> callback)
		{
			Social.Active.ReportProgress(id, percentCompleted, callback);
		}
	}
}
