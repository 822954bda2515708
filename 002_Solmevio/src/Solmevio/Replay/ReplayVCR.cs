/*
 * Records a session as time-stamped actions, named static data and random seeds. StartRecording
 * clears the buffers and notes the start time. From then on RecordAction stamps each action with
 * seconds since that start, and both record methods drop input when recording is off or
 * ReplaySystem is playing. StopRecording stores the end time and saves the full recording,
 * compressed, through the file system; GenerateRecordingCheckpoint gives a partial recording for
 * periodic saves. Initialize must run first, since StopRecording uses the file system it finds.
 */
using Solmevio.FileSystem;
using Solmevio.Utils.Extensions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Solmevio.Replay
{
    public class ReplayVCR
    {
        protected List<ReplayBattleAction> m_lActions;

        protected List<ReplayStaticData> m_lStaticDataList;

        // Values produced by the system
        private bool m_bIsRecording;

        private Hashtable m_dSeedsDictionary;

        private float m_fEndTime;

        private float m_fRecordingTime;

        private RenrenorFileSystem m_pFileSystem;

        private string m_sReplaySystemVersion;

        //******************************************************************
        // External access
        //******************************************************************
        public ReplayVCR()
        {
            // Allocated here so GetCurrentRecording works before Initialize or StartRecording.
            m_lActions = new List<ReplayBattleAction>();
            m_lStaticDataList = new List<ReplayStaticData>();
            m_dSeedsDictionary = new Hashtable();
        }

        public float CurrentRecordingTime
        {
            get
            {
                // Seconds since StartRecording: started at 12.0 and read at 15.5 gives 3.5; before
                // any StartRecording the start is 0, so this equals Time.time.
                return Time.time - m_fRecordingTime;
            }
        }

        public bool IsRecording
        {
            get
            {
                return m_bIsRecording;
            }
        }

        public ReplayRecording GenerateRecordingCheckpoint()
        {
            ReplayRecording pRecording = GetCurrentRecording();
            // Shares the live lists like GetCurrentRecording, so ReplaySystem clones it before
            // saving on another thread; the end time is now and it is flagged partial.
            pRecording.m_fEndTime = CurrentRecordingTime;
            pRecording.m_bIsFullRecording = false;

            return pRecording;
        }

        public string GetAsJsonRecording()
        {
            return GetCurrentRecording().ToJson();
        }

        public ReplayRecording GetCurrentRecording()
        {
            // Wraps the live lists and seeds by reference, so later recording changes show
            // through; it is flagged as a full recording.
            ReplayRecording pRecording = new ReplayRecording
            {
                m_lActions = m_lActions,
                m_lStaticDataList = m_lStaticDataList,
                m_dSeedsDictionary = m_dSeedsDictionary,
                m_fEndTime = m_fEndTime,
                m_sReplaySystemVersion = m_sReplaySystemVersion,
                m_bIsFullRecording = true
            };
            return pRecording;
        }

        public ReplayRecording GetFromJson(string pJson)
        {
            ReplayRecording pRecording = new ReplayRecording();
            pRecording.FromJson(pJson);

            return pRecording;
        }

        public void Initialize(ReplaySystemConfig pConfig)
        {
            // Detect RenrenorFileSystem
            RenrenorFileSystem pFileSystem = GameObject.FindObjectOfType<RenrenorFileSystem>();
            if (pFileSystem == null)
            {
                throw new Exceptions.NotInitializedException("No file system detected on scene!");
            }

            if (pFileSystem != null && !pFileSystem.IsInitialized)
            {
                throw new Exceptions.NotInitializedException("File System found is not initialized!");
            }

            m_pFileSystem = pFileSystem;

            // Drops anything buffered before Initialize.
            m_lActions = new List<ReplayBattleAction>();
            m_lStaticDataList = new List<ReplayStaticData>();
            m_dSeedsDictionary = new Hashtable();
        }

        // Actions
        public void RecordAction(string pType, float pOcurredTime, List<object> pData)
        {
            // Calls made while playback runs are dropped, as are calls when not recording.
            if (ReplaySystem.Instance.IsPlaying)
            {
                return;
            }
            if (!IsRecording)
            {
                return;
            }

            ReplayBattleAction pAction = new ReplayBattleAction
            {
                m_eType = pType,
                m_lData = pData,
                m_iOccurredTime = pOcurredTime
            };
            // The data list is kept by reference, so later changes by the caller change the
            // recorded action.
            m_lActions.Add(pAction);
        }

        public void RecordAction(string pType, float pOcurredTime, params object[] pData)
        {
            // The params array is copied into a new list.
            RecordAction(pType, pOcurredTime, new List<object>(pData));
        }

        public void RecordAction(string pType, params object[] pData)
        {
            // Stamps the action with the current recording time.
            RecordAction(pType, CurrentRecordingTime, new List<object>(pData));
        }

        public void RecordAction(string pType, List<object> pData)
        {
            RecordAction(pType, CurrentRecordingTime, pData);
        }

        // Other stuff
        public void RecordRandomSeedConfiguration(Dictionary<string, int> pConfiguration)
        {
            // Replaces the seeds wholesale and is not gated by IsRecording; StartRecording resets
            // them to empty, so this call must come after StartRecording to be saved.
            m_dSeedsDictionary = pConfiguration.ToHashtable();
        }

        // Static data
        public void RecordStaticData(string sName, List<object> pData)
        {
            if (ReplaySystem.Instance.IsPlaying)
            {
                return;
            }
            if (!IsRecording)
            {
                return;
            }

            ReplayStaticData pData_ = new ReplayStaticData();
            pData_.m_sName = sName;
            pData_.m_lData = pData;

            m_lStaticDataList.Add(pData_);
        }

        public void RecordStaticData(string sName, params object[] pData)
        {
            RecordStaticData(sName, new List<object>(pData));
        }

        public void StartRecording()
        {
            PrepareNewRecording();

            m_bIsRecording = true;
        }

        public void StopRecording(float pRecordingEndTime)
        {
            // When not recording it logs an error and saves nothing; during playback it returns
            // without stopping, so recording stays on.
            if (!IsRecording)
            {
                UnityEngine.Debug.LogError("Recorder not initialized. Please call StartRecording before attempint to record anything.");
                return;
            }

            if (ReplaySystem.Instance.IsPlaying)
            {
                return;
            }

            m_fEndTime = pRecordingEndTime;
            m_bIsRecording = false;

            // Every stop writes under the same name and extension, as a full recording.
            m_pFileSystem.SaveFile("ReplayFile", ".dat", GetCurrentRecording().ToCompressedJson());
        }

        public void StopRecording()
        {
            StopRecording(CurrentRecordingTime);
        }

        private void PrepareNewRecording()
        {
            m_sReplaySystemVersion = ReplaySystem.REPLAY_SYSTEM_VERSION;
            m_lActions = new List<ReplayBattleAction>();
            m_lStaticDataList = new List<ReplayStaticData>();
            m_dSeedsDictionary = new Hashtable();
            // End time stays -1 until StopRecording sets it.
            m_fEndTime = -1;
            m_fRecordingTime = Time.time;
        }
    }
}
