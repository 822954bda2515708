using System;

namespace Solmevio.Editors
{
	/// <summary>
	/// A display name for an enum member, shown by the editors in place of the member name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	public sealed class EnumAttribute : Attribute
	{
		public readonly string m_sName;

		public EnumAttribute(string sName)
		{
			m_sName = sName;
		}
	}
}
