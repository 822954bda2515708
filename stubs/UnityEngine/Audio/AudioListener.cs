// Stand-in for the Unity engine: UnityEngine.AudioListener (the master volume; nothing is heard).
namespace UnityEngine
{
	public class AudioListener : Behaviour
	{
		private static float s_fVolume = 1f;

		public static float volume
		{
			get { return s_fVolume; }
			set { s_fVolume = Mathf.Clamp01(value); }
		}
	}
}
