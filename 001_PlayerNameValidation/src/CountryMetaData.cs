/*
 * Reads a country's id, flag and localized-name id from XML attributes and turns them into a
 * CountryData with those three fields set, leaving rank at -1 and each medal at 0.
 */
using Solmevio.XML;
using System.Xml;

public class CountryMetaData : BaseXMLData
{	
	protected int m_iId = 0;
	protected string m_sFlag = null;
	protected int m_iLokaki = 0;
	
	public CountryMetaData()
	{
	}
	
	public override void SetXmlNode(XmlNode pNode)
	{
		base.SetXmlNode(pNode);
		
		if(pNode is XmlNode)
		{
			m_iId				= GetIntAttribute("id", 0);
			m_sFlag				= GetStringAttribute("flag", null);
			m_iLokaki			= GetIntAttribute("lokaki", 0);
		}
	}
	
	public int GetId()
	{
		return m_iId;
	}
	
	public string GetFlag()
	{
		return m_sFlag;
	}
	
	public int GetLokaki()
	{
		return m_iLokaki;
	}
	
	public CountryData ToCountryData()
	{
	
		CountryData result = new CountryData ();
		result.Id = GetId ();
		result.Flag = GetFlag ();
		result.NameLokakiId = GetLokaki ();
		
		return result;
	}
}
