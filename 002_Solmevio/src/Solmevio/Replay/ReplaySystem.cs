/*
 * Unity component that owns one recorder and one player and drives both from its Update. Awake
 * creates them, and Initialize must then be called with a config before Play, InitializeRecording,
 * StartRecording or StopRecording, which throw otherwise. Each frame it advances playback. While
 * recording, it saves a checkpoint of the recording so far whenever CHECKPOINT_INTERVAL seconds of
 * recording time have passed, writing it on a thread pool thread. Instance gives one shared
 * object, found in the scene or created on demand.
 */
using Solmevio.Exceptions;
using Solmevio.FileSystem;
using System.Threading;
using UnityEngine;

namespace Solmevio.Replay
{
    /// <summary>
    /// Manages recording and playback of replays.
    /// </summary>
    public class ReplaySystem : MonoBehaviour
    {
        public const string REPLAY_SYSTEM_VERSION = "1.0";

        /// <summary>
        /// Cached by Instance; ReplayVCR reads Instance to check whether playback is running.
        /// </summary>
        private static ReplaySystem INSTANCE = null;

        // Private variables
        private ReplaySystemConfig m_pConfig;

        private ReplayPlaybackDevice m_pPlaybackDevice;

        private ReplayVCR m_pVCR;

        private RenrenorFileSystem m_pFileSystem;

        /// <summary>
        /// Recording time, in seconds from StartRecording, of the last checkpoint.
        /// </summary>
        private float m_fLastSavedCheckpointTime;

        // Readonly
        private float CHECKPOINT_INTERVAL
        {
            get;
            set;
        }
        // Accessors
        public static ReplaySystem Instance
        {
            get
            {
                // The first access looks up an existing component before creating one;
                // AddComponent runs Awake, so a new instance already has its recorder and player.
                if (INSTANCE == null)
                {
                    // try to find the replay system in scene
                    ReplaySystem pInstance = GameObject.FindObjectOfType<ReplaySystem>() as ReplaySystem;
                    if (pInstance == null)
                    {
                        // no replay system, create one
                        GameObject gameObject = new GameObject("Replay System");
                        pInstance = gameObject.AddComponent<ReplaySystem>();
                    }

                    INSTANCE = pInstance;

                    // Kept across scene loads so recording and playback survive them.
                    DontDestroyOnLoad(pInstance.gameObject);
                }
                return INSTANCE;
            }
        }

        public bool IsInitialized
        {
            get;
            private set;
        }

        public bool IsFinished
        {
            get
            {
                return m_pPlaybackDevice.IsFinished;
            }
        }

        public bool IsPlaying
        {
            get
            {
                return m_pPlaybackDevice.IsPlaying;
            }
        }

        public bool IsRecording
        {
            get
            {
                return m_pVCR.IsRecording;
            }
        }

        public ReplayPlaybackDevice ReplayPlayer
        {
            get
            {
                return m_pPlaybackDevice;
            }
        }

        public ReplayVCR ReplayRecorder
        {
            get
            {
                return m_pVCR;
            }
        }

        public void InitializeRecording(ReplayRecording pRecording)
        {
            if (!IsInitialized)
            {
                throw new NotInitializedException("Can't initialize this recording because the ReplaySystem isn't initialized!");
            }

            m_pPlaybackDevice.InitializeReplay(pRecording);
        }

        public void Play()
        {
            if (!IsInitialized)
            {
                throw new NotInitializedException("Can't start playing because the ReplaySystem isn't initialized!");
            }

            m_pPlaybackDevice.Play();
        }

        /// <summary>
        /// Skips the call when nothing plays; UpdateReplay makes the same check itself.
        /// </summary>
        protected void UpdatePlaybackDevice()
        {
            if (IsPlaying)
            {
                m_pPlaybackDevice.UpdateReplay();
            }
        }

        public void StartRecording()
        {
            if (!IsInitialized)
            {
                throw new NotInitializedException("Can't start recording because the ReplaySystem isn't initialized!");
            }

            // Starting at zero delays the first checkpoint by one interval: with an interval of
            // 10, it is saved on the first frame after 10 seconds.
            m_fLastSavedCheckpointTime = 0;
            m_pVCR.StartRecording();
        }

        public void StopRecording()
        {
            if (!IsInitialized)
            {
                throw new NotInitializedException("Can't stop playing because the ReplaySystem isn't initialized!");
            }

            m_pVCR.StopRecording();
        }

        protected void UpdateVCR()
        {
            // Gap since the last checkpoint: with an interval of 10, a last save at 20 and a
            // current time of 30.2, a checkpoint is saved and 30.2 becomes the new mark.
            float fTimeDelta = Mathf.Abs(ReplayRecorder.CurrentRecordingTime - m_fLastSavedCheckpointTime);
            if (IsRecording && fTimeDelta > CHECKPOINT_INTERVAL)
            {
                SaveReplayCheckpoint();
                m_fLastSavedCheckpointTime = ReplayRecorder.CurrentRecordingTime;
            }
        }

        private void SaveReplayCheckpoint()
        {
            // Built on the main thread because it reads Time.time. The worker thread serializes a
            // copy, since the game keeps changing the live action and static data lists.
            ReplayRecording pRecording = ReplayRecorder.GenerateRecordingCheckpoint().Clone();

            // Every checkpoint is written under the same name and extension.
            ThreadPool.QueueUserWorkItem((obj) =>
            {
                string sRecordingString = pRecording.ToCompressedJson();
                m_pFileSystem.SaveFile("ReplayCheckpoint", ".dat", sRecordingString);
            });
        }

        public void Awake()
        {
            // Instantiate the replay player
            m_pVCR = new ReplayVCR();
            m_pPlaybackDevice = new ReplayPlaybackDevice();
        }

        public void Initialize(ReplaySystemConfig pConfig)
        {
            // Detect RenrenorFileSystem
            RenrenorFileSystem pFileSystem = GameObject.FindObjectOfType<RenrenorFileSystem>();
            // The same file system checks run again inside the recorder and the player.
            if (pFileSystem == null)
            {
                throw new NotInitializedException("No file system detected on scene!");
            }

            if (pFileSystem != null && !pFileSystem.IsInitialized)
            {
                throw new NotInitializedException("File System found is not initialized!");
            }

            m_pFileSystem = pFileSystem;

            // Initialize VCR and Playback Device
            m_pVCR.Initialize(pConfig);
            // Each of these can throw, so IsInitialized is set only at the end and stays false on
            // failure.
            m_pPlaybackDevice.Initialize(pConfig);

            m_pConfig = pConfig;
            CHECKPOINT_INTERVAL = pConfig.m_fCheckpointInterval;
            IsInitialized = true;
        }

        public void Update()
        {
            // The checkpoint check runs during playback too, but only saves while the recorder is
            // recording.
            UpdatePlaybackDevice();
            UpdateVCR();
        }
    }
}
