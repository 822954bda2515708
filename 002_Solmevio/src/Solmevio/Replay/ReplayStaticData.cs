/*
 * Holds one named block of recording-wide data, a name and a list of values, and converts it to
 * and from a small JSON object.
 */
using Solmevio.JSON;
using System.Collections;
using System.Collections.Generic;

namespace Solmevio.Replay
{
    public class ReplayStaticData : IJsonObject
    {
        /// <summary>
        /// The name is stored under "AT", the same key ReplayBattleAction uses for its type.
        /// </summary>
        private const string STATIC_DATA_NAME = "AT";
        private const string DATA_CONTENTS_JSON_KEY = "DC";
        public string m_sName;

        public List<object> m_lData;

        public ReplayStaticData()
        {
        }

        public void FromJson(string sJson)
        {
            Hashtable dData = LegacyMiniJSON.JsonDecode(sJson) as Hashtable;
            JsonObjectHelper helper = new JsonObjectHelper(dData);
            m_sName = helper.GetString(STATIC_DATA_NAME);

            ArrayList lStaticDataParams = dData[DATA_CONTENTS_JSON_KEY] as ArrayList;
            m_lData = new List<object>();

            // Values stay as the JSON decoder produced them, so handlers convert them to the types
            // they expect.
            foreach (object sData in lStaticDataParams)
            {
                m_lData.Add(sData);
            }
        }

        public string ToJson()
        {
            Hashtable dData = new Hashtable();
            dData.Add(STATIC_DATA_NAME, m_sName.ToString());
            dData.Add(DATA_CONTENTS_JSON_KEY, m_lData.ToArray());
            return LegacyMiniJSON.JsonEncode(dData);
        }
    }
}
