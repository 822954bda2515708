// Stand-in for the Unity engine: internal, finds and calls script message methods (Awake, Update,
// OnApplicationPause, SendMessage targets...) by name, at any access level, the most derived declaration
// first and base classes' private ones too. A method with the argument's type wins over one with no
// parameters, which is also accepted. Lookups are cached per type.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		private const BindingFlags DECLARED = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private static readonly Dictionary<(Type, string, Type, bool), MethodInfo> s_dCache = new Dictionary<(Type, string, Type, bool), MethodInfo>();

		internal static MethodInfo Find(Type pType, string sName, object pValue, bool bArgGiven)
		{
			Type pArgType = pValue == null ? null : pValue.GetType();
			var pKey = (pType, sName, pArgType, bArgGiven);
			if (s_dCache.TryGetValue(pKey, out MethodInfo pCached))
				return pCached;

			MethodInfo pFound = null;
			for (Type pLevel = pType; pFound == null && pLevel != null && !IsEngineBase(pLevel); pLevel = pLevel.BaseType)
			{
				MethodInfo pWithoutArg = null;
				foreach (MethodInfo pMethod in pLevel.GetMethods(DECLARED))
				{
					if (pMethod.Name != sName || pMethod.IsGenericMethodDefinition)
						continue;
					ParameterInfo[] aParameters = pMethod.GetParameters();
					if (aParameters.Length == 0)
						pWithoutArg = pWithoutArg ?? pMethod;
					else if (bArgGiven && aParameters.Length == 1 && Accepts(aParameters[0].ParameterType, pArgType))
					{
						pFound = pMethod;
						break;
					}
				}
				pFound = pFound ?? pWithoutArg;
			}
			s_dCache[pKey] = pFound;
			return pFound;
		}

		internal static bool Has(Type pType, string sName)
		{
			return Find(pType, sName, null, false) != null;
		}

		// Calls the message on the component; exceptions are logged as the player does. False when it has none.
		internal static bool Call(Component pTarget, string sName, object pValue, bool bArgGiven, out object pResult)
		{
			pResult = null;
			MethodInfo pMethod = Find(pTarget.GetType(), sName, pValue, bArgGiven);
			if (pMethod == null)
				return false;
			try
			{
				pResult = pMethod.Invoke(pTarget, pMethod.GetParameters().Length == 0 ? null : new object[] { pValue });
			}
			catch (TargetInvocationException pException)
			{
				Debug.LogException(pException.InnerException ?? pException, pTarget);
			}
			return true;
		}

		internal static object Call(Component pTarget, string sName)
		{
			Call(pTarget, sName, null, false, out object pResult);
			return pResult;
		}

		private static bool Accepts(Type pParameter, Type pArgType)
		{
			if (pArgType == null)
				return !pParameter.IsValueType || Nullable.GetUnderlyingType(pParameter) != null;
			return pParameter.IsAssignableFrom(pArgType);
		}

		private static bool IsEngineBase(Type pType)
		{
			return pType == typeof(MonoBehaviour) || pType == typeof(Behaviour) || pType == typeof(Component) || pType == typeof(Object) || pType == typeof(object);
		}
	}
}
