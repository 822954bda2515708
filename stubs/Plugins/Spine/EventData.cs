// Stand-in for the Spine runtime: Spine.EventData, a named event that a skeleton's animations can fire.
namespace Spine
{
	public class EventData
	{
		public EventData(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}
}
