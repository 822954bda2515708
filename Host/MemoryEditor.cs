// The Host's memory editor, for the device command `memory OLD NEW`: what a cheater's memory tool
// does to the game. It finds every obscured int and long (Anti-Cheat stand-in) that holds OLD in the
// game's objects (the live behaviours and the static fields of the game's types, and what they hold)
// and writes NEW over the plain copy a memory scan finds there. The game's next read of one of them
// reports the tampering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public static class MemoryEditor
{
	private const BindingFlags INSTANCE_FIELDS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
	private const BindingFlags STATIC_FIELDS = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
	private const int MAX_DEPTH = 8;

	/// <summary>
	/// Writes lNew over every obscured value holding lOld; returns how many were written.
	/// </summary>
	public static int Edit(long lOld, long lNew)
	{
		HashSet<object> hVisited = new HashSet<object>(ReferenceEqualityComparer.Instance);
		int iEdited = 0;
		foreach (UnityEngine.Object pBehaviour in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)))
		{
			iEdited += Visit(pBehaviour, lOld, lNew, hVisited, 0);
		}
		// A closed generic base (a singleton's instance field) is reached from each type deriving it.
		HashSet<FieldInfo> hStatics = new HashSet<FieldInfo>();
		foreach (Type pType in typeof(Profile).Assembly.GetTypes())
		{
			for (Type pStatics = pType; pStatics != null && !pStatics.ContainsGenericParameters; pStatics = pStatics.BaseType)
			{
				foreach (FieldInfo pField in pStatics.GetFields(STATIC_FIELDS))
				{
					if (!pField.IsLiteral && hStatics.Add(pField))
					{
						iEdited += VisitField(pField, null, lOld, lNew, hVisited, 0);
					}
				}
			}
		}
		return iEdited;
	}

	private static int Visit(object pObject, long lOld, long lNew, HashSet<object> hVisited, int iDepth)
	{
		if (pObject == null || iDepth > MAX_DEPTH || !hVisited.Add(pObject))
		{
			return 0;
		}
		int iEdited = 0;
		if (pObject is IDictionary)
		{
			foreach (object pValue in ((IDictionary)pObject).Values)
			{
				iEdited += VisitValue(pValue, lOld, lNew, hVisited, iDepth + 1);
			}
			return iEdited;
		}
		if (pObject is IEnumerable)
		{
			foreach (object pValue in (IEnumerable)pObject)
			{
				iEdited += VisitValue(pValue, lOld, lNew, hVisited, iDepth + 1);
			}
			return iEdited;
		}
		for (Type pType = pObject.GetType(); pType != null && pType != typeof(MonoBehaviour) && pType != typeof(object); pType = pType.BaseType)
		{
			foreach (FieldInfo pField in pType.GetFields(INSTANCE_FIELDS))
			{
				iEdited += VisitField(pField, pObject, lOld, lNew, hVisited, iDepth);
			}
		}
		return iEdited;
	}

	/// <summary>
	/// An obscured field holding lOld gets the edit; a field holding an object of the game is
	/// looked into.
	/// </summary>
	private static int VisitField(FieldInfo pField, object pOwner, long lOld, long lNew, HashSet<object> hVisited, int iDepth)
	{
		object pValue;
		try
		{
			pValue = pField.GetValue(pOwner);
		}
		catch (TargetInvocationException)
		{
			// A static field of a type whose initialiser fails: nothing to find there.
			return 0;
		}
		catch (TypeInitializationException)
		{
			return 0;
		}
		if (pValue is ObscuredInt)
		{
			ObscuredInt iValue = (ObscuredInt)pValue;
			if ((int)iValue != lOld || lNew < int.MinValue || lNew > int.MaxValue)
			{
				return 0;
			}
			iValue.EditMemory((int)lNew);
			pField.SetValue(pOwner, iValue);
			return 1;
		}
		if (pValue is ObscuredLong)
		{
			ObscuredLong lValue = (ObscuredLong)pValue;
			if ((long)lValue != lOld)
			{
				return 0;
			}
			lValue.EditMemory(lNew);
			pField.SetValue(pOwner, lValue);
			return 1;
		}
		return VisitValue(pValue, lOld, lNew, hVisited, iDepth + 1);
	}

	/// <summary>
	/// Objects of the game's own classes and the collections holding them; not engine objects
	/// (the live behaviours are visited from the start), strings or the runtime's own objects.
	/// </summary>
	private static int VisitValue(object pValue, long lOld, long lNew, HashSet<object> hVisited, int iDepth)
	{
		if (pValue == null || pValue is UnityEngine.Object || pValue is string || pValue is Delegate || pValue.GetType().IsValueType)
		{
			return 0;
		}
		Assembly pAssembly = pValue.GetType().Assembly;
		bool bGame = pAssembly == typeof(Profile).Assembly;
		bool bCollection = pValue is Array || (pValue is IEnumerable && pAssembly == typeof(List<>).Assembly);
		return bGame || bCollection ? Visit(pValue, lOld, lNew, hVisited, iDepth) : 0;
	}
}
