namespace Solmevio.CoroutineTrees
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;

	using UnityEngine;

	/// <summary>
	/// The blackboard one tree run shares between its nodes: values by key, read back with loose
	/// matching (an int key read as a float, a name read as the GameObject or Component it names).
	/// </summary>
	public class CoroutineTreeContext : Dictionary<String, System.Object>
	{
		#region Public methods

		/// <summary>
		/// The stored value as a T. Numbers, strings and enums convert into each other; a string
		/// asked as a GameObject or Component names a GameObject in the scene. A missing key or a
		/// null value gives default(T); a value that cannot be a T throws InvalidCastException.
		/// </summary>
		public T GetValue<T>(String sKey)
		{
			System.Object pValue;
			if (!this.TryGetValue(sKey, out pValue) || pValue == null)
			{
				return default(T);
			}

			if (pValue is T)
			{
				return (T)pValue;
			}

			Type pType = typeof(T);
			String sName = pValue as String;

			if (sName != null && (pType == typeof(GameObject) || pType.IsSubclassOf(typeof(Component))))
			{
				GameObject pObject = GameObject.Find(sName);
				if (pObject == null)
				{
					return default(T);
				}

				return (T)(System.Object)(pType == typeof(GameObject) ? (UnityEngine.Object)pObject : pObject.GetComponent(pType));
			}

			if (pType.IsEnum)
			{
				return (T)(sName != null ? Enum.Parse(pType, sName, true) : Enum.ToObject(pType, pValue));
			}

			if (pValue is IConvertible && typeof(IConvertible).IsAssignableFrom(pType))
			{
				return (T)Convert.ChangeType(pValue, pType, CultureInfo.InvariantCulture);
			}

			throw new InvalidCastException(String.Format("Context value {0} is a {1}, not a {2}.", sKey, pValue.GetType().Name, pType.Name));
		}

		/// <summary>
		/// The type of the stored value; a null value counts as a plain object. Null for a missing
		/// key.
		/// </summary>
		public Type GetValueType(String sKey)
		{
			System.Object pValue;
			if (!this.TryGetValue(sKey, out pValue))
			{
				return null;
			}

			return pValue != null ? pValue.GetType() : typeof(System.Object);
		}

		/// <summary>
		/// True when the key holds a value of exactly type T, or with bAllowDerived of a type
		/// derived from T.
		/// </summary>
		public Boolean ValueIsOfType<T>(String sKey, Boolean bAllowDerived = false)
		{
			System.Object pValue;
			if (!this.TryGetValue(sKey, out pValue) || pValue == null)
			{
				return false;
			}

			return pValue.GetType() == typeof(T) || (bAllowDerived && pValue is T);
		}

		#endregion // Public methods
	}
}
