using System;
using System.Reflection;

/// <summary>
/// Reads attributes put on enum values.
/// </summary>
public static class EnumAttributeHelper
{
	/// <summary>
	/// The attribute of that type on the value's enum member; null when it has none (or the value is
	/// no named member).
	/// </summary>
	public static T GetAttributeOfType<T>(Enum eValue) where T : Attribute
	{
		if (eValue == null)
		{
			return null;
		}

		FieldInfo pMember = eValue.GetType().GetField(eValue.ToString(), BindingFlags.Public | BindingFlags.Static);
		return pMember != null ? pMember.GetCustomAttribute<T>(false) : null;
	}
}
