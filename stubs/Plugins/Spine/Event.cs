// Stand-in for the Spine runtime: Spine.Event, one firing of an EventData at a time on an animation's timeline.
namespace Spine
{
	public class Event
	{
		public Event(float time, EventData data)
		{
			Time = time;
			Data = data;
		}

		public EventData Data { get; private set; }
		public float Time { get; private set; }
	}
}
