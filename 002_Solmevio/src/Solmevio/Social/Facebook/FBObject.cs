/*
 * Read-only holder for a Facebook object's id, title, type and creation time, filled by FromJson
 * from the matching JSON keys. The properties return null until a parse succeeds, and ToString
 * prints every field except the creation time.
 */
using Solmevio.JSON;

namespace Solmevio.Social.Facebook
{

	public class FBObject : IJsonObject
	{
		//-----------------------------------------------------------------------------------
		public string Id { get { return m_sId; } }
		private string m_sId;

		//-----------------------------------------------------------------------------------
		public string CreatedTime { get { return m_sCreatedTime; } }
		private string m_sCreatedTime;

		//-----------------------------------------------------------------------------------
		public string Title { get { return m_sTitle; } }
		private string m_sTitle;

		//-----------------------------------------------------------------------------------
		public string Type { get { return m_sType; } }
		private string m_sType;

		//-----------------------------------------------------------------------------------
		public string ToJson()
		{
			throw new System.NotImplementedException ();
		}
		
		//-----------------------------------------------------------------------------------
		public void FromJson(string sJson)
		{
			// Unparsable text leaves the current values untouched; otherwise all four fields are
			// overwritten with whatever GetString returns for their keys.
			JsonObjectHelper pHelper = new JsonObjectHelper(sJson);
			if (pHelper.IsInitialized ())
			{
				m_sId = pHelper.GetString ("id");
				m_sTitle = pHelper.GetString ("title");
				m_sType = pHelper.GetString ("type");
				m_sCreatedTime = pHelper.GetString ("created_time");
			}
		}

		//-----------------------------------------------------------------------------------
		public override string ToString ()
		{
			return "Id: " + Id + " title:" + Title + " type:" + Type;
		}
	}
}
