using System;

namespace Solmevio.Utils.Attributes
{
	/// <summary>
	/// Names the file a class is defined in, for the tools that look classes up by file.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class DefineInFile : Attribute
	{
		public readonly string m_sFileName;

		public DefineInFile(string sFileName)
		{
			m_sFileName = sFileName;
		}
	}
}
