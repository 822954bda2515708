using System;
using System.Collections.Generic;
using System.Reflection;

namespace Solmevio.Utils
{
	public static class RenrenorReflection
	{
		/// <summary>
		/// Every non-abstract class in the loaded assemblies that derives from pBaseType (or
		/// implements it, for an interface).
		/// </summary>
		public static IEnumerable<Type> GetAllInheritedTypes(Type pBaseType)
		{
			List<Type> lTypes = new List<Type>();
			foreach (Assembly pAssembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] vTypes;
				try
				{
					vTypes = pAssembly.GetTypes();
				}
				catch (ReflectionTypeLoadException pException)
				{
					vTypes = pException.Types;
				}
				foreach (Type pType in vTypes)
				{
					if (pType != null && pType != pBaseType && pType.IsClass && !pType.IsAbstract && pBaseType.IsAssignableFrom(pType))
					{
						lTypes.Add(pType);
					}
				}
			}
			return lTypes;
		}
	}
}
