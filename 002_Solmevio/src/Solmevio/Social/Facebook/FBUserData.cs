/*
 * Facebook user record with a name, id and picture URL. It writes itself out as a table or as
 * MiniJSON text. It reads either raw JSON through FromJson or an already decoded dictionary
 * through ParseFbData, and both expect the picture URL under picture.data.url.
 */
using System.Collections.Generic;
using Solmevio.JSON;

namespace Solmevio.Social.Facebook
{
	public class FBUserData : IJsonObject
	{
		public string name;
		public string fbId;
		public string url;

		//-----------------------------------------------------------------------------------
		public FBUserData()
		{
			fbId = string.Empty;
			name = string.Empty;
			url = string.Empty;
		}

		//-----------------------------------------------------------------------------------
		public FBUserData(string id, string sName, string sUrl)
		{
			fbId = id;
			name = sName;
			url = sUrl;
		}

		//-----------------------------------------------------------------------------------
		public System.Collections.Hashtable ToHashtable()
		{
			System.Collections.Hashtable ht = new System.Collections.Hashtable();
			ht["name"] = name;
			// The id is written under "fbid", while both readers below take it from "id".
			ht["fbid"] = fbId;
			ht["url"]  = url;

			return ht;
		}

		//-----------------------------------------------------------------------------------
		public string ToJson()
		{
			return MiniJSON.Serialize(ToHashtable());
		}

		//-----------------------------------------------------------------------------------
		public void FromJson(string sJson)
		{
			// JSON that is not an object leaves all fields as they were; the url is only replaced
			// when picture.data is an object.
			Dictionary<string, object> userFriendsDict = MiniJSON.Deserialize( sJson ) as Dictionary<string, object>;
			Dictionary<string, object> picDict = ( userFriendsDict != null && userFriendsDict.ContainsKey("picture") ) ? userFriendsDict["picture"] as Dictionary<string, object> : null;

			if( userFriendsDict != null )
			{
				name = userFriendsDict["name"].ToString();
				fbId = userFriendsDict["id"].ToString();
			}
			if( picDict != null )
			{
				Dictionary<string, object> picData = picDict["data"] as Dictionary<string, object>;
				if( picData != null )
				{
					url  = picData["url"].ToString();
				}
			}
		}

		//-----------------------------------------------------------------------------------
		public bool ParseFbData(Dictionary<string, object> pUserData)
		{
			// Returns false and changes nothing unless the dictionary has picture, name and id
			// keys. A true result can still leave url unchanged when picture.data is not an
			// object.
			bool bParseOk = false;
			if (pUserData != null && pUserData.ContainsKey ("picture") && pUserData.ContainsKey ("name") && pUserData.ContainsKey ("id")) 
			{
				name = pUserData["name"].ToString();
				fbId = pUserData["id"].ToString();
				//picture data
				var dictPicture = pUserData["picture"] as Dictionary<string, object>;
				var dictData = dictPicture["data"] as Dictionary<string, object>;
				if( dictData != null )
				{
					url  = dictData["url"].ToString();
				}
				bParseOk = true;
			}
			return bParseOk;
		}

	}
}
