/*
 * Builds a GameObject by running a constructor delegate supplied by the caller.
 */
using System;
using UnityEngine;
namespace IoC
{
	public interface IGameObjectFactory
	{
		GameObject Build(Func<GameObject> constructor);
	}
}
