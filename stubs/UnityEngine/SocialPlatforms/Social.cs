// Stand-in for the Unity engine: UnityEngine.Social, the entry to the active social platform (by default
// the local one, UnityEngine.SocialPlatforms.Local; a platform plug-in may replace it).
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		private static ISocialPlatform s_pActive;

		public static ISocialPlatform Active
		{
			get { return s_pActive ?? (s_pActive = new Local()); }
			set { s_pActive = value; }
		}

		internal static void Reset()
		{
			s_pActive = null;
		}

		public static ILocalUser localUser
		{
			get { return Active.localUser; }
		}
	}
}
