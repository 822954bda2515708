// Stand-in for the Unity engine: UnityEngine.JsonUtility, with Unity's serializer rules:
// - fields, not properties: public ones and those marked [SerializeField]; never static, const, readonly
//   or [NonSerialized]; a base class's fields count when that class is [Serializable] (and always for
//   classes derived from UnityEngine.Object);
// - field types: primitives, string, enums (written as numbers), [Serializable] classes and structs (not
//   System types; engine structs such as Vector3 too), one-dimensional arrays and List<T> of those,
//   and UnityEngine.Object references (written as {"instanceID": n}); other fields are left out;
// - nothing is null after reading: strings become "", arrays and lists empty, class fields new objects;
//   nesting stops at depth 10;
// - ISerializationCallbackReceiver.OnBeforeSerialize runs before an object is written and
//   OnAfterDeserialize after it is read.
// Pretty printing indents by four spaces.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class JsonUtility
	{
		private const int MAX_DEPTH = 10;
		private const string INSTANCE_ID = "instanceID";

		private static readonly Dictionary<Type, FieldInfo[]> s_pFieldCache = new Dictionary<Type, FieldInfo[]>();

		public static string ToJson(object obj)
		{
			return ToJson(obj, false);
		}

		// null gives "", and a value that is not an object (a number, string, array or list) gives "{}", as in Unity.
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null)
				return string.Empty;
			if (!IsObjectType(obj.GetType()))
				return "{}";

			using (StringWriter pText = new StringWriter(System.Globalization.CultureInfo.InvariantCulture))
			using (JsonTextWriter pWriter = new JsonTextWriter(pText))
			{
				pWriter.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
				pWriter.Indentation = 4;
				WriteObject(obj, 0).WriteTo(pWriter);
				pWriter.Flush();
				return pText.ToString();
			}
		}

		public static T FromJson<T>(string json)
		{
			return (T)FromJson(json, typeof(T));
		}

		public static object FromJson(string json, Type type)
		{
			if (!IsObjectType(type) || typeof(Object).IsAssignableFrom(type) || type.IsAbstract)
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");

			object pResult = Create(type);
			ReadObject(pResult, Parse(json), 0);
			return pResult;
		}

		private static JObject Parse(string sJson)
		{
			if (string.IsNullOrWhiteSpace(sJson))
				throw new ArgumentException("JSON parse error: The document is empty.");

			JToken pToken;
			try
			{
				using (JsonTextReader pReader = new JsonTextReader(new StringReader(sJson)))
				{
					pReader.DateParseHandling = DateParseHandling.None;
					pToken = JToken.ReadFrom(pReader);
				}
			}
			catch (JsonException e)
			{
				throw new ArgumentException("JSON parse error: " + e.Message);
			}

			JObject pObject = pToken as JObject;
			if (pObject == null)
				throw new ArgumentException("JSON must represent an object type.");
			return pObject;
		}

		#region Writing

		private static JObject WriteObject(object pObject, int iDepth)
		{
			ISerializationCallbackReceiver pReceiver = pObject as ISerializationCallbackReceiver;
			if (pReceiver != null)
				pReceiver.OnBeforeSerialize();

			JObject pJson = new JObject();
			if (iDepth > MAX_DEPTH)
				return pJson;

			foreach (FieldInfo pField in SerializedFields(pObject.GetType()))
				pJson[pField.Name] = WriteValue(pField.FieldType, pField.GetValue(pObject), iDepth);
			return pJson;
		}

		private static JToken WriteValue(Type pType, object pValue, int iDepth)
		{
			if (pType == typeof(string))
				return new JValue((string)pValue ?? string.Empty);
			if (pType.IsEnum)
				return new JValue(Convert.ToInt64(pValue));
			if (pType == typeof(char))
				return new JValue((int)(char)pValue);
			if (pType.IsPrimitive)
				return new JValue(pValue);
			if (typeof(Object).IsAssignableFrom(pType))
			{
				Object pReference = (Object)pValue;
				return new JObject(new JProperty(INSTANCE_ID, pReference != null ? pReference.GetInstanceID() : 0));
			}

			Type pElement = ElementType(pType);
			if (pElement != null)
			{
				JArray pArray = new JArray();
				if (pValue != null)
				{
					foreach (object pItem in (IEnumerable)pValue)
						pArray.Add(WriteValue(pElement, pItem, iDepth));
				}
				return pArray;
			}

			return WriteObject(pValue ?? Create(pType), iDepth + 1);
		}

		#endregion

		#region Reading

		private static void ReadObject(object pObject, JObject pJson, int iDepth)
		{
			if (iDepth <= MAX_DEPTH)
			{
				foreach (FieldInfo pField in SerializedFields(pObject.GetType()))
				{
					JToken pToken = pJson != null ? pJson[pField.Name] : null;
					object pCurrent = pField.GetValue(pObject);
					object pValue = pToken != null ? ReadValue(pField.FieldType, pToken, pCurrent, iDepth) : pCurrent;
					pField.SetValue(pObject, pValue ?? Blank(pField.FieldType, iDepth));
				}
			}

			ISerializationCallbackReceiver pReceiver = pObject as ISerializationCallbackReceiver;
			if (pReceiver != null)
				pReceiver.OnAfterDeserialize();
		}

		// Returns the value read from the token, or pCurrent when the token does not fit the type.
		private static object ReadValue(Type pType, JToken pToken, object pCurrent, int iDepth)
		{
			if (pType == typeof(string))
				return pToken.Type == JTokenType.String ? (string)pToken : pCurrent;
			if (pType.IsEnum)
				return pToken.Type == JTokenType.Integer ? Enum.ToObject(pType, (long)pToken) : pCurrent;
			if (pType == typeof(char))
				return pToken.Type == JTokenType.Integer ? (object)(char)(int)pToken : pCurrent;
			if (pType.IsPrimitive)
			{
				bool bFits = pType == typeof(bool) ? pToken.Type == JTokenType.Boolean
					: pToken.Type == JTokenType.Integer || pToken.Type == JTokenType.Float;
				try
				{
					return bFits ? pToken.ToObject(pType) : pCurrent;
				}
				catch (Exception)
				{
					return pCurrent;
				}
			}
			if (typeof(Object).IsAssignableFrom(pType))
				return pCurrent;

			Type pElement = ElementType(pType);
			if (pElement != null)
			{
				JArray pArray = pToken as JArray;
				if (pArray == null)
					return pCurrent;

				IList pItems = pType.IsArray ? Array.CreateInstance(pElement, pArray.Count) : (IList)Activator.CreateInstance(pType);
				for (int i = 0; i < pArray.Count; i++)
				{
					object pItem = ReadValue(pElement, pArray[i], null, iDepth) ?? Blank(pElement, iDepth);
					if (pType.IsArray)
						pItems[i] = pItem;
					else
						pItems.Add(pItem);
				}
				return pItems;
			}

			JObject pJson = pToken as JObject;
			if (pJson == null)
				return pCurrent;
			object pObject = pCurrent ?? Create(pType);
			ReadObject(pObject, pJson, iDepth + 1);
			return pObject;
		}

		// What a field missing from the data holds: "", an empty array or list, a new object, or a default value.
		private static object Blank(Type pType, int iDepth)
		{
			if (pType == typeof(string))
				return string.Empty;
			if (pType.IsArray)
				return Array.CreateInstance(pType.GetElementType(), 0);
			if (ElementType(pType) != null)
				return Activator.CreateInstance(pType);
			if (pType.IsValueType || typeof(Object).IsAssignableFrom(pType) || iDepth >= MAX_DEPTH)
				return pType.IsValueType ? Activator.CreateInstance(pType) : null;

			object pObject = Create(pType);
			ReadObject(pObject, null, iDepth + 1);
			return pObject;
		}

		#endregion

		#region Field rules

		private static FieldInfo[] SerializedFields(Type pType)
		{
			lock (s_pFieldCache)
			{
				FieldInfo[] pFields;
				if (s_pFieldCache.TryGetValue(pType, out pFields))
					return pFields;

				List<Type> pChain = new List<Type>();
				for (Type pClass = pType; pClass != null && pClass != typeof(object) && pClass != typeof(ValueType); pClass = pClass.BaseType)
				{
					if (pClass == pType || IsMarkedSerializable(pClass) || typeof(Object).IsAssignableFrom(pClass))
						pChain.Insert(0, pClass);
				}

				List<FieldInfo> pList = new List<FieldInfo>();
				foreach (Type pClass in pChain)
				{
					foreach (FieldInfo pField in pClass.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (pField.IsInitOnly || pField.IsDefined(typeof(NonSerializedAttribute), false) || !IsSupported(pField.FieldType))
							continue;
						if (pField.IsPublic || pField.IsDefined(typeof(SerializeField), true))
							pList.Add(pField);
					}
				}

				pFields = pList.ToArray();
				s_pFieldCache[pType] = pFields;
				return pFields;
			}
		}

		private static bool IsSupported(Type pType)
		{
			if (pType.IsPrimitive || pType == typeof(string) || pType.IsEnum || typeof(Object).IsAssignableFrom(pType))
				return pType != typeof(IntPtr) && pType != typeof(UIntPtr);

			Type pElement = ElementType(pType);
			if (pElement != null)
				return ElementType(pElement) == null && IsSupported(pElement);
			if (pType.IsArray)
				return false;

			return IsObjectType(pType) && !pType.IsAbstract
				&& (IsMarkedSerializable(pType) || (pType.IsValueType && pType.Namespace == typeof(Object).Namespace));
		}

		// A class or struct that is written as a JSON object: not a primitive, string, enum, array, list or System type.
		private static bool IsObjectType(Type pType)
		{
			if (pType.IsPrimitive || pType.IsEnum || pType.IsArray || pType.IsInterface || pType.IsPointer || ElementType(pType) != null)
				return false;
			string sNamespace = pType.Namespace ?? string.Empty;
			return sNamespace != "System" && !sNamespace.StartsWith("System.", StringComparison.Ordinal);
		}

		private static bool IsMarkedSerializable(Type pType)
		{
			return pType.IsDefined(typeof(SerializableAttribute), false);
		}

		// The element type of a one-dimensional array or of a List<T>; null for anything else.
		private static Type ElementType(Type pType)
		{
			if (pType.IsArray)
				return pType.GetArrayRank() == 1 ? pType.GetElementType() : null;
			if (pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(List<>))
				return pType.GetGenericArguments()[0];
			return null;
		}

		private static object Create(Type pType)
		{
			if (pType.IsValueType || pType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(pType, true);
			return RuntimeHelpers.GetUninitializedObject(pType);
		}

		#endregion
	}
}
