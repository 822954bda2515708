using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;
using Solmevio.JSON;
using UnityEngine;

/// <summary>
/// Data saved on the device, one XML file per subclass ("&lt;fileName&gt;.xml" under
/// Application.persistentDataPath). The file holds the fields Unity would serialize (public or
/// [SerializeField], not [NonSerialized]), so it keeps the same data as the JSON save sent to the
/// server: each field is an element named as the field; lists and arrays hold one "Item" element per
/// value (a null item reads back as "" or a new object, as in Unity); a null field is left out and
/// keeps the constructor's value when read back.
/// </summary>
[Serializable]
public abstract class PersistentData
{
	#region Constants

	private const string EXTENSION = ".xml";
	private const string ITEM = "Item";

	#endregion
	#region Fields

	[NonSerialized]
	private readonly string m_sFileName;

	private static readonly Dictionary<Type, FieldInfo[]> m_dFields = new Dictionary<Type, FieldInfo[]>();

	#endregion

	protected PersistentData(string sFileName)
	{
		m_sFileName = sFileName;
	}

	#region Public interface

	/// <summary>
	/// The data stored under this object's file name, or null when nothing (readable) is stored.
	/// </summary>
	public T Read<T>() where T : PersistentData
	{
		string sPath = GetFilePath();
		if (!File.Exists(sPath))
		{
			return null;
		}

		try
		{
			XElement pRoot = XDocument.Load(sPath).Root;
			T pData = (T)CreateInstance(typeof(T));
			ReadObject(pData, pRoot);
			return pData;
		}
		catch (Exception e)
		{
			Debug.LogWarning("[PersistentData] Could not read " + sPath + ": " + e.Message);
			return null;
		}
	}

	/// <summary>
	/// Saves this object under its file name; the file is replaced whole, so a failed write leaves
	/// the earlier save.
	/// </summary>
	public void Write()
	{
		string sPath = GetFilePath();
		string sTempPath = sPath + ".tmp";

		try
		{
			Directory.CreateDirectory(Path.GetDirectoryName(sPath));
			XDocument pDocument = new XDocument(WriteObject(GetType().Name, this));
			pDocument.Save(sTempPath);
			File.Move(sTempPath, sPath, true);
		}
		catch (Exception e)
		{
			Debug.LogError("[PersistentData] Could not write " + sPath + ": " + e.Message);
		}
	}

	public void DeleteXML()
	{
		string sPath = GetFilePath();
		if (File.Exists(sPath))
		{
			File.Delete(sPath);
		}
	}

	/// <summary>
	/// Objects of a server reply (decoded JSON objects, or JSON texts), read with Unity's JSON rules;
	/// an entry that is not an object of this kind is skipped.
	/// </summary>
	public static T[] LoadFromJsonArray<T>(ArrayList vItems) where T : PersistentData
	{
		List<T> lResult = new List<T>();
		if (vItems == null)
		{
			return lResult.ToArray();
		}

		foreach (object pItem in vItems)
		{
			string sJson = pItem is string ? (string)pItem : (pItem is IDictionary ? LegacyMiniJSON.JsonEncode(pItem) : null);
			if (sJson == null)
			{
				continue;
			}

			try
			{
				lResult.Add(JsonUtility.FromJson<T>(sJson));
			}
			catch (ArgumentException e)
			{
				Debug.LogWarning("[PersistentData] Skipped an entry of " + typeof(T).Name + ": " + e.Message);
			}
		}
		return lResult.ToArray();
	}

	#endregion
	#region Writing

	private string GetFilePath()
	{
		return Path.Combine(Application.persistentDataPath, m_sFileName + EXTENSION);
	}

	private static XElement WriteObject(string sName, object pObject)
	{
		ISerializationCallbackReceiver pReceiver = pObject as ISerializationCallbackReceiver;
		if (pReceiver != null)
		{
			pReceiver.OnBeforeSerialize();
		}

		XElement pElement = new XElement(sName);
		foreach (FieldInfo pField in GetFields(pObject.GetType()))
		{
			object pValue = pField.GetValue(pObject);
			if (pValue != null)
			{
				pElement.Add(WriteValue(pField.Name, pField.FieldType, pValue));
			}
		}
		return pElement;
	}

	private static XElement WriteValue(string sName, Type pType, object pValue)
	{
		if (pType == typeof(string) || pType.IsEnum)
		{
			return new XElement(sName, pValue.ToString());
		}
		if (pType.IsPrimitive)
		{
			return new XElement(sName, Convert.ToString(pValue, CultureInfo.InvariantCulture));
		}

		Type pElementType = GetElementType(pType);
		if (pElementType != null)
		{
			XElement pList = new XElement(sName);
			foreach (object pItem in (IEnumerable)pValue)
			{
				pList.Add(pItem != null ? WriteValue(ITEM, pElementType, pItem) : new XElement(ITEM, string.Empty));
			}
			return pList;
		}

		return WriteObject(sName, pValue);
	}

	#endregion
	#region Reading

	private static void ReadObject(object pObject, XElement pElement)
	{
		foreach (FieldInfo pField in GetFields(pObject.GetType()))
		{
			XElement pChild = pElement.Element(pField.Name);
			if (pChild != null)
			{
				pField.SetValue(pObject, ReadValue(pField.FieldType, pChild, pField.GetValue(pObject)));
			}
		}

		ISerializationCallbackReceiver pReceiver = pObject as ISerializationCallbackReceiver;
		if (pReceiver != null)
		{
			pReceiver.OnAfterDeserialize();
		}
	}

	private static object ReadValue(Type pType, XElement pElement, object pCurrent)
	{
		if (pType == typeof(string))
		{
			return pElement.Value;
		}
		if (pType.IsEnum)
		{
			return Enum.Parse(pType, pElement.Value);
		}
		if (pType.IsPrimitive)
		{
			return Convert.ChangeType(pElement.Value, pType, CultureInfo.InvariantCulture);
		}

		Type pElementType = GetElementType(pType);
		if (pElementType != null)
		{
			List<XElement> lItems = new List<XElement>(pElement.Elements(ITEM));
			IList pList = pType.IsArray ? Array.CreateInstance(pElementType, lItems.Count) : (IList)Activator.CreateInstance(pType);
			for (int i = 0; i < lItems.Count; i++)
			{
				object pItem = ReadValue(pElementType, lItems[i], null);
				if (pType.IsArray)
				{
					pList[i] = pItem;
				}
				else
				{
					pList.Add(pItem);
				}
			}
			return pList;
		}

		object pObject = pCurrent ?? CreateInstance(pType);
		ReadObject(pObject, pElement);
		return pObject;
	}

	#endregion
	#region Field rules

	/// <summary>
	/// The fields Unity serializes, base classes first: public or [SerializeField] instance fields,
	/// not readonly or [NonSerialized], of a type it can write. A base class counts when it is
	/// [Serializable].
	/// </summary>
	private static FieldInfo[] GetFields(Type pType)
	{
		lock (m_dFields)
		{
			FieldInfo[] vFields;
			if (m_dFields.TryGetValue(pType, out vFields))
			{
				return vFields;
			}

			List<Type> lChain = new List<Type>();
			for (Type pClass = pType; pClass != null && pClass != typeof(object) && pClass != typeof(ValueType); pClass = pClass.BaseType)
			{
				if (pClass == pType || pClass.IsDefined(typeof(SerializableAttribute), false))
				{
					lChain.Insert(0, pClass);
				}
			}

			List<FieldInfo> lFields = new List<FieldInfo>();
			foreach (Type pClass in lChain)
			{
				foreach (FieldInfo pField in pClass.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!pField.IsInitOnly && !pField.IsNotSerialized && (pField.IsPublic || pField.IsDefined(typeof(SerializeField), true)) && IsSupported(pField.FieldType))
					{
						lFields.Add(pField);
					}
				}
			}

			vFields = lFields.ToArray();
			m_dFields[pType] = vFields;
			return vFields;
		}
	}

	private static bool IsSupported(Type pType)
	{
		if (pType.IsPrimitive || pType.IsEnum || pType == typeof(string))
		{
			return pType != typeof(IntPtr) && pType != typeof(UIntPtr);
		}

		Type pElementType = GetElementType(pType);
		if (pElementType != null)
		{
			return GetElementType(pElementType) == null && IsSupported(pElementType);
		}

		string sNamespace = pType.Namespace ?? string.Empty;
		return !pType.IsArray && !pType.IsAbstract && !pType.IsInterface && !typeof(UnityEngine.Object).IsAssignableFrom(pType)
			&& sNamespace != "System" && !sNamespace.StartsWith("System.", StringComparison.Ordinal)
			&& pType.IsDefined(typeof(SerializableAttribute), false);
	}

	/// <summary>
	/// The item type of a one-dimensional array or a List&lt;T&gt;; null for anything else.
	/// </summary>
	private static Type GetElementType(Type pType)
	{
		if (pType.IsArray)
		{
			return pType.GetArrayRank() == 1 ? pType.GetElementType() : null;
		}
		if (pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(List<>))
		{
			return pType.GetGenericArguments()[0];
		}
		return null;
	}

	private static object CreateInstance(Type pType)
	{
		if (pType.IsValueType || pType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
		{
			return Activator.CreateInstance(pType, true);
		}
		return RuntimeHelpers.GetUninitializedObject(pType);
	}

	#endregion
}
