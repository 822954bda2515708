// Stand-in for the Unity engine: UnityEngine.SerializeField (marks a private field as serialized).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
