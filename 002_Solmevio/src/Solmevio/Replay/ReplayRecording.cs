/*
 * Holds one recording, with its time-stamped actions, named static data and end time, and converts
 * it to and from JSON. Each action and static data item is encoded to its own JSON string and
 * stored as a string inside the outer document, so FromJson decodes in two levels. Clone copies by
 * round-tripping through JSON, which gives new action and static data objects.
 */
using Solmevio.Crypto;
using Solmevio.JSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Solmevio.Replay
{
    public class ReplayRecording : IJsonObject
    {
        public const string ACTIONS_JSON_KEY = "ACT";

        public const string END_TIME_JSON_KEY = "ET";

        public const string IS_FULL_RECORDING_JSON_KEY = "IFR";

        public const string REPLAY_SYSTEM_VERSION_JSON_KEY = "RSV";

        public const string STATIC_DATA_JSON_KEY = "DATA";

        public bool m_bIsFullRecording;

        /// <summary>
        /// Not written by ToJson, so it does not survive serialization or Clone.
        /// </summary>
        public Hashtable m_dSeedsDictionary;

        public float m_fEndTime;

        public List<ReplayBattleAction> m_lActions;

        public List<ReplayStaticData> m_lStaticDataList;

        public string m_sReplaySystemVersion;

        public ReplayRecording()
        {
        }

        public ReplayRecording Clone()
        {
            ReplayRecording pClonedRecording = new ReplayRecording();
            // Serializes twice, once for the log and once for the copy.
            Debug.Log(ToJson());
            pClonedRecording.FromJson(ToJson());

            return pClonedRecording;
        }

        public void FromCompressedJson(string sJson)
        {
            // Decompresses with StringCompressionUtility and parses the result; it reads what
            // ToCompressedJson writes.
            FromJson(new StringCompressionUtility().UnCompress(sJson));
        }

        public void FromJson(string sJson)
        {
            JsonObjectHelper helper = new JsonObjectHelper(LegacyMiniJSON.JsonDecode(sJson));
            Hashtable dData = (Hashtable)LegacyMiniJSON.JsonDecode(sJson);
            m_bIsFullRecording = helper.GetBool(IS_FULL_RECORDING_JSON_KEY);
            // A missing version reads as null; the end time below reads as -1 when absent.
            m_sReplaySystemVersion = helper.GetString(REPLAY_SYSTEM_VERSION_JSON_KEY, null);

            ArrayList lStaticData = dData[STATIC_DATA_JSON_KEY] as ArrayList;
            m_lStaticDataList = new List<ReplayStaticData>();
            // Each array entry is itself a JSON string that is parsed separately.
            foreach (string sData in lStaticData)
            {
                ReplayStaticData pData = new ReplayStaticData();
                pData.FromJson(sData);
                m_lStaticDataList.Add(pData);
            }

            ArrayList lActions = dData[ACTIONS_JSON_KEY] as ArrayList;
            m_lActions = new List<ReplayBattleAction>();
            foreach (string sData in lActions)
            {
                ReplayBattleAction pData = new ReplayBattleAction();
                pData.FromJson(sData);
                m_lActions.Add(pData);
            }

            m_fEndTime = helper.GetFloat(END_TIME_JSON_KEY, -1);
        }

        public string ToCompressedJson()
        {
            return new StringCompressionUtility().Compress(ToJson());
        }

        public string ToJson()
        {
            Hashtable dData = new Hashtable();
            // Always writes "1.0", not m_sReplaySystemVersion, so a loaded recording is saved with
            // this version.
            dData.Add(REPLAY_SYSTEM_VERSION_JSON_KEY, "1.0");
            dData.Add(IS_FULL_RECORDING_JSON_KEY, m_bIsFullRecording);

            string[] lJsonStaticDataList = new string[m_lStaticDataList.Count];
            for (int i = 0; i < lJsonStaticDataList.Length; ++i)
            {
                lJsonStaticDataList[i] = m_lStaticDataList[i].ToJson();
            }
            dData.Add(STATIC_DATA_JSON_KEY, lJsonStaticDataList);

            string[] lJsonActions = new string[m_lActions.Count];
            for (int i = 0; i < lJsonActions.Length; ++i)
            {
                lJsonActions[i] = m_lActions[i].ToJson();
            }
            dData.Add(ACTIONS_JSON_KEY, lJsonActions);
            dData.Add(END_TIME_JSON_KEY, m_fEndTime);
            return LegacyMiniJSON.JsonEncode(dData);
        }
    }
}
