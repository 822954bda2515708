// Stand-in for the Unity engine: UnityEngine.HideInInspector (inspector hint; serialization is unaffected).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
