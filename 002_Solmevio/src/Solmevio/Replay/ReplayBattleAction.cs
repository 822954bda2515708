/*
 * Holds one recorded action and converts it to and from a small JSON object with short keys. The
 * action is made of a type string, the time it occurred and a list of loose values.
 */
using Solmevio.JSON;
using System.Collections;
using System.Collections.Generic;

namespace Solmevio.Replay
{
    /// <summary>
    /// Representation of an action, this can range from player inputs to gameplay events.
    /// </summary>
    public class ReplayBattleAction : IJsonObject
    {
        private const string ACTION_TYPE_JSON_KEY = "AT";
        private const string DATA_PARAMS_JSON_KEY = "DP";
        private const string OCCURRED_TIME_JSON_KEY = "OT";

        public string m_eType;

        /// <summary>
        /// Seconds from the start of the recording; ReplayPlaybackDevice fires the action once its
        /// playing time reaches this.
        /// </summary>
        public float m_iOccurredTime;

        public List<object> m_lData;

        public ReplayBattleAction()
        {
        }

        public void FromJson(string sJson)
        {
            Hashtable dData = LegacyMiniJSON.JsonDecode(sJson) as Hashtable;
            JsonObjectHelper helper = new JsonObjectHelper(dData);
            // A missing time reads as -1, which the player treats as already due.
            m_iOccurredTime = helper.GetFloat(OCCURRED_TIME_JSON_KEY, -1);
            m_eType = helper.GetString(ACTION_TYPE_JSON_KEY);

            ArrayList lDataParams = dData[DATA_PARAMS_JSON_KEY] as ArrayList;
            m_lData = new List<object>();

            foreach (object sData in lDataParams)
            {
                // Values stay as the JSON decoder produced them.
                m_lData.Add(sData);
            }
        }

        public string ToJson()
        {
            Hashtable dData = new Hashtable();
            dData.Add(OCCURRED_TIME_JSON_KEY, m_iOccurredTime);
            dData.Add(ACTION_TYPE_JSON_KEY, m_eType.ToString());
            dData.Add(DATA_PARAMS_JSON_KEY, m_lData.ToArray());
            return LegacyMiniJSON.JsonEncode(dData);
        }
    }
}
