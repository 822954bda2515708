// Stand-in for the Unity service: an achievement's progress as the local social platform keeps it.
namespace UnityEngine.SocialPlatforms.Impl
{
	public class Achievement : IAchievement
	{
		public Achievement(string id, double percentCompleted)
		{
			this.id = id;
			this.percentCompleted = percentCompleted;
		}

		public string id { get; set; }
		public double percentCompleted { get; set; }
		public bool hidden { get; private set; }

		public bool completed
		{
			get { return percentCompleted >= 100.0; }
		}
	}
}
