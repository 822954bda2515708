/*
 * Creates objects for the contract type it reports; Create returns them typed as object.
 */
using System;
namespace IoC
{
	public interface IProvider
	{
		Type contract
		{
			get;
		}
		object Create();
	}
}
