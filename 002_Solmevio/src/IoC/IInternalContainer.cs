/*
 * Registration side of the container, which IBinder.Bind receives. It records plain types, type
 * mappings, providers and mapped istances.
 */
using System;
namespace IoC
{
	public interface IInternalContainer
	{
		void Register(Type type);
		void Register(Type type, Type mapper);
		void Register(Type type, IProvider provider);
		void Map(Type type, Type mapper, object istance);
	}
}
