// Stand-in for the Unity engine: UnityEngine.ExecuteInEditMode (editor hint; no effect in a player).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
