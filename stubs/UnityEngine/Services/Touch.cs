// Stand-in for the Unity engine: UnityEngine.Touch, one finger on the screen during a frame.
namespace UnityEngine
{
	public struct Touch
	{
		internal Touch(int iFingerId, Vector2 vPosition, Vector2 vDeltaPosition, TouchPhase ePhase)
		{
			fingerId = iFingerId;
			position = vPosition;
			deltaPosition = vDeltaPosition;
			phase = ePhase;
		}

		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}
}
