/*
 * Builds a MonoBehaviour of type M through a constructor delegate supplied by the caller.
 */
using System;
using UnityEngine;
namespace IoC
{
	public interface IMonoBehaviourFactory
	{
		M Build<M>(Func<M> constructor) where M : MonoBehaviour;
	}
}
