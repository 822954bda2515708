// Stand-in for the Unity engine: internal, Unity's serialization rules for component fields. A script's
// serialized fields are the public and [SerializeField] instance fields (not [NonSerialized], readonly or
// const) of a serializable type, on its class and its bases. Serialized values are never null: strings
// are "", arrays and Lists empty, [Serializable] classes new instances (to a depth limit, as Unity's).
// Instantiate copies them deeply, pointing references into the copied hierarchy at the copies. Engine
// components (this assembly) have all their state copied. ISerializationCallbackReceiver is called around it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class SerializedFields
	{
		private const int MAX_DEPTH = 7;
		private const BindingFlags DECLARED = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private static readonly Dictionary<Type, FieldInfo[]> s_dFields = new Dictionary<Type, FieldInfo[]>();

		internal static FieldInfo[] Get(Type pType)
		{
			if (s_dFields.TryGetValue(pType, out FieldInfo[] aCached))
				return aCached;
			List<FieldInfo> lFields = new List<FieldInfo>();
			for (Type pLevel = pType; pLevel != null && pLevel != typeof(object) && !IsBookkeeping(pLevel); pLevel = pLevel.BaseType)
			{
				foreach (FieldInfo pField in pLevel.GetFields(DECLARED))
				{
					if (IsSerialized(pField))
						lFields.Add(pField);
				}
			}
			FieldInfo[] aFields = lFields.ToArray();
			s_dFields[pType] = aFields;
			return aFields;
		}

		private static bool IsBookkeeping(Type pType)
		{
			return pType == typeof(Object) || pType == typeof(Component) || pType == typeof(Behaviour) || pType == typeof(MonoBehaviour) || pType == typeof(Transform) || pType == typeof(GameObject);
		}

		private static bool IsEngine(Type pType)
		{
			return pType.Assembly == typeof(Object).Assembly;
		}

		private static bool IsSerialized(FieldInfo pField)
		{
			if (pField.IsInitOnly || pField.IsLiteral || pField.IsDefined(typeof(NonSerializedAttribute), false))
				return false;
			if (IsEngine(pField.DeclaringType))
				return !typeof(Delegate).IsAssignableFrom(pField.FieldType);
			if (!pField.IsPublic && !pField.IsDefined(typeof(SerializeField), true))
				return false;
			return IsSerializableType(pField.FieldType, true);
		}

		private static bool IsSerializableType(Type pType, bool bAllowCollection)
		{
			if (pType.IsPrimitive || pType.IsEnum || pType == typeof(string))
				return true;
			if (typeof(Object).IsAssignableFrom(pType))
				return true;
			if (pType.IsArray)
				return bAllowCollection && pType.GetArrayRank() == 1 && IsSerializableType(pType.GetElementType(), false);
			if (IsList(pType))
				return bAllowCollection && IsSerializableType(pType.GetGenericArguments()[0], false);
			if (pType.IsInterface || pType.IsAbstract || pType.ContainsGenericParameters || typeof(Delegate).IsAssignableFrom(pType))
				return false;
			if (IsEngine(pType))
				return true;
			if (pType.Assembly == typeof(object).Assembly)
				return false;
			return pType.IsDefined(typeof(SerializableAttribute), false);
		}

		private static bool IsList(Type pType)
		{
			return pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(List<>);
		}

		#region Defaults

		// Gives every null serialized field of a script (or of a serialized class inside it) its value.
		internal static void FillDefaults(object pTarget, int iDepth)
		{
			foreach (FieldInfo pField in Get(pTarget.GetType()))
			{
				if (IsEngine(pField.DeclaringType))
					continue;
				Type pType = pField.FieldType;
				object pValue = pField.GetValue(pTarget);
				if (pValue == null)
				{
					pValue = NewValue(pType, iDepth);
					if (pValue != null)
						pField.SetValue(pTarget, pValue);
				}
				else if (iDepth < MAX_DEPTH && IsDataType(pType))
				{
					FillDefaults(pValue, iDepth + 1);
					if (pType.IsValueType)
						pField.SetValue(pTarget, pValue);
				}
			}
		}

		// A [Serializable] class or struct of the project (its fields are serialized one by one).
		private static bool IsDataType(Type pType)
		{
			return !pType.IsPrimitive && !pType.IsEnum && pType != typeof(string) && !pType.IsArray && !IsList(pType)
				&& !typeof(Object).IsAssignableFrom(pType) && !IsEngine(pType) && IsSerializableType(pType, false);
		}

		private static object NewValue(Type pType, int iDepth)
		{
			if (pType == typeof(string))
				return "";
			if (pType.IsArray)
				return Array.CreateInstance(pType.GetElementType(), 0);
			if (IsList(pType))
				return Activator.CreateInstance(pType);
			if (!pType.IsValueType && IsDataType(pType) && iDepth < MAX_DEPTH)
			{
				object pValue = Create(pType);
				FillDefaults(pValue, iDepth + 1);
				return pValue;
			}
			return null;
		}

		private static object Create(Type pType)
		{
			try
			{
				return Activator.CreateInstance(pType, true);
			}
			catch (MissingMethodException)
			{
				return RuntimeHelpers.GetUninitializedObject(pType);
			}
		}

		#endregion

		#region Copy

		internal static void CopyComponent(Component pSource, Component pCopy, Dictionary<Object, Object> dMap)
		{
			CopyFields(pSource, pCopy, dMap, 0);
		}

		private static void CopyFields(object pSource, object pCopy, Dictionary<Object, Object> dMap, int iDepth)
		{
			if (pSource is ISerializationCallbackReceiver)
				((ISerializationCallbackReceiver)pSource).OnBeforeSerialize();
			foreach (FieldInfo pField in Get(pSource.GetType()))
			{
				Type pType = pField.FieldType;
				object pValue = pField.GetValue(pSource);
				if (IsEngine(pField.DeclaringType) && !IsSerializableType(pType, true))
				{
					// Engine state that Unity's serializer would not take is still the component's own state.
					bool bCollection = (pValue is IDictionary || (pValue is IList && !(pValue is Array))) && pValue.GetType().GetConstructor(Type.EmptyTypes) != null;
					if (bCollection && pValue is IDictionary)
					{
						IDictionary dCopy = (IDictionary)Activator.CreateInstance(pValue.GetType());
						foreach (DictionaryEntry pEntry in (IDictionary)pValue)
							dCopy[pEntry.Key] = pEntry.Value;
						pValue = dCopy;
					}
					else if (bCollection)
					{
						IList lCopy = (IList)Activator.CreateInstance(pValue.GetType());
						foreach (object pItem in (IList)pValue)
							lCopy.Add(pItem);
						pValue = lCopy;
					}
					pField.SetValue(pCopy, pValue);
					continue;
				}
				object pCopied = CopyValue(pValue, pType, dMap, iDepth, !IsEngine(pField.DeclaringType));
				if (pCopied != null || !pType.IsValueType)
					pField.SetValue(pCopy, pCopied);
			}
			if (pCopy is ISerializationCallbackReceiver)
				((ISerializationCallbackReceiver)pCopy).OnAfterDeserialize();
		}

		private static object CopyValue(object pValue, Type pType, Dictionary<Object, Object> dMap, int iDepth, bool bNeverNull)
		{
			if (typeof(Object).IsAssignableFrom(pType) || pValue is Object)
			{
				Object pReference = pValue as Object;
				if ((object)pReference != null && dMap.TryGetValue(pReference, out Object pMapped))
					return pMapped;
				return pValue;
			}
			if (pValue == null)
				return bNeverNull ? NewValue(pType, iDepth) : null;
			if (pType.IsPrimitive || pType.IsEnum || pType == typeof(string))
				return pValue;
			if (pType.IsArray)
			{
				Array aSource = (Array)pValue;
				Type pElement = pType.GetElementType();
				Array aCopy = Array.CreateInstance(pElement, aSource.Length);
				for (int i = 0; i < aSource.Length; i++)
					aCopy.SetValue(CopyValue(aSource.GetValue(i), pElement, dMap, iDepth + 1, bNeverNull), i);
				return aCopy;
			}
			if (IsList(pType))
			{
				IList lSource = (IList)pValue;
				Type pElement = pType.GetGenericArguments()[0];
				IList lCopy = (IList)Activator.CreateInstance(pType);
				foreach (object pItem in lSource)
					lCopy.Add(CopyValue(pItem, pElement, dMap, iDepth + 1, bNeverNull));
				return lCopy;
			}
			if (iDepth >= MAX_DEPTH)
				return pType.IsValueType ? pValue : null;
			Type pActual = pValue.GetType();
			if (pActual.IsPrimitive || pActual.IsEnum || pActual == typeof(string) || (pActual.IsValueType && IsEngine(pActual)))
				return pValue;
			// The copy keeps the value's runtime type and all of that type's serialized fields.
			// Unity's serializer (without SerializeReference) uses the field's declared type, so a
			// derived instance in a base-typed field comes back as the base type there.
			object pCopy = pActual.IsValueType ? pValue : Create(pActual);
			CopyFields(pValue, pCopy, dMap, iDepth + 1);
			return pCopy;
		}

		#endregion
	}
}
