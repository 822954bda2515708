using System;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// How a spawn SelectorRule draws the next name (platform or power-up pickup) for a difficulty
/// level. A mode may be limited to some names (the platforms of the current floor).
/// </summary>
[Serializable]
public abstract class SelectionModBase
{
	[XmlIgnore]
	public string m_sName;

	/// <summary>
	/// Names the mode may give; null gives any.
	/// </summary>
	protected List<string> m_vAllowedNames;

	public void Initialize(string sName)
	{
		Initialize(sName, null);
	}

	/// <summary>
	/// Names the mode after its rule, limits it to vAllowedNames (null: no limit) and starts it over.
	/// </summary>
	public void Initialize(string sName, List<string> vAllowedNames)
	{
		m_sName = sName;
		m_vAllowedNames = vAllowedNames;
		Reset();
	}

	/// <summary>
	/// The next name for that level; null when the mode has none to give.
	/// </summary>
	public abstract string GetNext(int iLevel);

	public virtual void Reset()
	{
	}

	/// <summary>
	/// A copy sharing the data read from the file, with its own name, limit and position.
	/// </summary>
	public SelectionModBase Clone()
	{
		return (SelectionModBase)MemberwiseClone();
	}

	protected bool IsAllowed(string sName)
	{
		return !string.IsNullOrEmpty(sName) && (m_vAllowedNames == null || m_vAllowedNames.Contains(sName));
	}
}
