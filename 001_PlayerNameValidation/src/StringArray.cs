using System;
using Solmevio;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Globalization;
using Solmevio.Utils.Extensions;

[Serializable]
public class StringArray
{
	private const char SplitChar = ',';
	
	[XmlAttribute("List")]
	public string StringValue = string.Empty;

	public StringArray()
	{
	}

	public StringArray(string sArray)
	{
		this.StringValue = sArray;
		// Setting List rebuilds StringValue from the parsed entries.
		this.List = this.GetList();
	}

	public StringArray(params string[] vArray)
	{
		this.List = vArray;
	}

	/// <summary>
	/// Initializes a new instance. In StringValue will be set a Linear Array of comma separated vrpValue[] entries.
	/// </summary>
	/// <param name="vArray">V array.</param>
	public StringArray(params float[] vArray)
	{
		string sValue = string.Empty;
		for (int i=0; i<vArray.Length; i++) 
		{
			// Values use the invariant float format, so they never contain the separator.
			sValue += vArray[i].ToString(CultureInfo.InvariantCulture) + SplitChar;
		}
		
		// Drops the trailing separator; an empty array leaves the value empty.
		if (sValue.Length > 0)
		{
			this.StringValue = sValue.Substring(0, sValue.Length - 1);
		}
	}

	[XmlIgnore]
	public string[] List
	{
		set 
		{ 
			// Entries are separated by commas, with no trailing separator.
			this.StringValue = value != null ? string.Join(SplitChar.ToString(), value) : string.Empty;
		}
		get { return this.GetList(); }
	}
	
	/// <summary>
	/// Convert to float array.
	/// </summary>
	/// <returns>The to float array.</returns>
	/// <param name="fDefault">In case of invalid format.</param>
	public float[] ToFloatArray(float fDefault)
	{
		string[] vList = this.List;
		if (vList != null && vList.Length > 0)
		{
			float[] vValues = new float[vList.Length];
			for (int i=0; i<vList.Length; i++)
			{
				float? fTryParse = vList[i].tryParseFloat();
				vValues[i] = fTryParse.HasValue ? fTryParse.Value : fDefault;
			}
			return vValues;
		}
		return null;
	}

	public int[] ToIntArray(int iDefault)
	{
		string[] vList = this.List;
		if (vList != null && vList.Length > 0)
		{
			int[] vValues = new int[vList.Length];
			for (int i=0; i<vList.Length; i++)
			{
				int iValue = iDefault;
				// TryParse sets the value to zero on failure, so iDefault is restored for invalid
				// entries.
				if (!int.TryParse(vList[i], out iValue))
				{
					iValue = iDefault;
				}
				vValues[i] = iValue;
			}
			return vValues;
		}
		return null;
	}
	
	/// <summary>
	/// Gets the value by index.
	/// </summary>
	/// <returns>The value.</returns>
	/// <param name="fDefault">Default in case of invalid format.</param>
	public float GetFloatValue(int iIndex, float fDefault)
	{
		if(string.IsNullOrEmpty(this.StringValue))
		{
			return fDefault;
		}
		
		string[] vList = this.List;
		// A negative index is not rejected here and would throw.
		if(vList != null && vList.Length > 0 && iIndex < vList.Length && !string.IsNullOrEmpty(vList[iIndex]))
		{
			float? fTryParse = vList[iIndex].tryParseFloat();
			return fTryParse.HasValue ? fTryParse.Value : fDefault;
		}
		return fDefault;
	}
	
	public void Add(string sValue)
	{
		this.StringValue = string.IsNullOrEmpty(this.StringValue) ? sValue : this.StringValue + SplitChar + sValue;
	}
	
	public string[] GetList()
	{
		if(string.IsNullOrEmpty(this.StringValue))
		{
			return null;
		}

		// Split keeps empty entries, including the one after a trailing comma.
		string[] vList = this.StringValue.Split(SplitChar);
		return vList;
	}
	
	public static float[] ParseToFloatArray(string sStringList, float fDefault)
	{
		if(string.IsNullOrEmpty(sStringList))
		{
			return null;
		}

		string[] vList = sStringList.Split(SplitChar);
		if(vList != null && vList.Length > 0)
		{
			float[] vValues = new float[vList.Length];
			for (int i=0; i<vList.Length; i++)
			{
				float? fTryParse = vList[i].tryParseFloat();
				vValues[i] = fTryParse.HasValue ? fTryParse.Value : fDefault;
			}
			return vValues;
		}
		return null;
	}
}
