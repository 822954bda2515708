/*
 * Holds one Facebook app request: id, creation time, message, a data string and the sender.
 * FromJson parses text into a table and hands it to FromHashtable, which fills the fields and
 * builds an FBUserData for the sender. GetRequestType later parses the data string as JSON of its
 * own to pick a RenrenorFBRequestType.
 */
using System.Collections;
using UnityEngine;
using Solmevio.JSON;
using Solmevio.SDK;
using Solmevio.Types;

namespace Solmevio.Social.Facebook
{
	
	public class FBRequest : IHashtableObject, IJsonObject
	{
		//-----------------------------------------------------------------------------------
		public string Id { get { return m_sId; } }
		private string m_sId;

		//-----------------------------------------------------------------------------------
		public string CreatedTime { get { return m_sCreatedTime; } }
		private string m_sCreatedTime;

		//-----------------------------------------------------------------------------------
		public string Message { get { return m_sMessage; } }
		private string m_sMessage;

		//-----------------------------------------------------------------------------------
		public string Data { get { return m_sData; } }
		/// <summary>
		/// Raw JSON text, which GetRequestType parses again on every call.
		/// </summary>
		private string m_sData;

		//-----------------------------------------------------------------------------------
		public FBUserData From { get { return m_pFrom; } }
		private FBUserData m_pFrom;

		//-----------------------------------------------------------------------------------
		public string ToJson()
		{
			throw new System.NotImplementedException ();
		}

		//-----------------------------------------------------------------------------------
		public RenrenorFBRequestType GetRequestType()
		{
			// Reads "type" from the data JSON and maps it to the enum by name with Enum.Parse,
			// which is case-sensitive here and also accepts a numeric string. No data, unparsable
			// JSON, an empty type or an unknown name all give Default.
			RenrenorFBRequestType eRet = RenrenorFBRequestType.Default;
			if (Data != null)
			{
				JsonObjectHelper pDataHelper = new JsonObjectHelper(Data);
				if (pDataHelper.IsInitialized ())
				{
					string sRetType = pDataHelper.GetString ("type");
					if (string.IsNullOrEmpty(sRetType) == false)
					{
						try
						{
							eRet =  (RenrenorFBRequestType) System.Enum.Parse (typeof(RenrenorFBRequestType), sRetType);
						}
						catch(System.Exception)
						{} //enum not parsed
					}
				}
			}
			return eRet;
		}

		//-----------------------------------------------------------------------------------
		public void FromHashtable(Hashtable pHash)
		{
			JsonObjectHelper pHelper = new JsonObjectHelper(pHash);
			if (pHelper.IsInitialized ())
			{
				m_sId = pHelper.GetString ("id");
				m_sCreatedTime = pHelper.GetString ("created_time");
				m_sMessage = pHelper.GetString ("message");
				m_sData = pHelper.GetString ("data");

				// From is only assigned when the payload carries a "from" object; otherwise it
				// keeps its earlier value.
				JsonObjectHelper pFromHelper = new JsonObjectHelper(pHelper.GetHastable ("from"));
				if (pFromHelper.IsInitialized ())
				{
					// The sender's picture address is built from their id with a large size, not
					// read from the payload.
					string sPictureurl = "http://graph.facebook.com/" + pFromHelper.GetString ("id") + "/picture?type=large";
					m_pFrom = new FBUserData (pFromHelper.GetString ("id"), 
					                          pFromHelper.GetString ("name"), 
					                          sPictureurl);
				}
			}
		}

		//-----------------------------------------------------------------------------------
		public Hashtable ToHashtable ()
		{
			throw new System.NotImplementedException();
		}
		
		//-----------------------------------------------------------------------------------
		public void FromJson(string sJson)
		{
			JsonObjectHelper pHelper = new JsonObjectHelper(sJson);
			if (pHelper.IsInitialized())
			{
				FromHashtable (pHelper.ToHashtable());
			}
		}
		
		//-----------------------------------------------------------------------------------
		public override string ToString ()
		{
			// From is checked for null because a request may arrive without a sender.
			return "Request id: " + m_sId + " from " + (From != null ? From.name : "") + " Message:" + Message;
		}
		
		//-----------------------------------------------------------------------------------
		public void Dump()
		{
			Debug.Log (ToString ());
		}


	}
}
