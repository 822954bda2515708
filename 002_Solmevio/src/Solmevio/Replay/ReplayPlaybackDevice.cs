/*
 * Plays back a recording by handing each recorded action to its handler once enough game time has
 * passed. Initialize builds three registries by reflection, one of action handlers keyed by action
 * type and two of static data handlers split by call time, and stores the flow controller and
 * global handler from the config. InitializeReplay sorts the actions and runs the initialize-time
 * static handlers; Play clones that recording, runs the play-time handlers and resets the clocks.
 * UpdateReplay, called once a frame, fires every due action from the front of the clone. Speed
 * changes work by multiplying and dividing Time.timeScale.
 */
using Solmevio.Exceptions;
using Solmevio.FileSystem;
using Solmevio.Replay.Attributes;
using Solmevio.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Solmevio.Replay
{
    public class ReplayPlaybackDevice
    {
        /// <summary>
        /// Set by Play so the next UpdateReplay captures the start time on its own frame.
        /// </summary>
        private bool m_bShouldStartThisFrame;

        /// <summary>
        /// Factor currently multiplied into Time.timeScale; ResetReplaySpeed divides it back out,
        /// so it must match what was applied.
        /// </summary>
        private float m_fCurrentReplaySpeedScale;

        /// <summary>
        /// Seconds since the first update frame, compared against each action's recorded time.
        /// </summary>
        private float m_fPlayingTime;

        private float m_fStartPlayingTime;

        /// <summary>
        /// Lag of the most recently fired action; it also pushes the end-of-replay check later by
        /// the same amount.
        /// </summary>
        private float m_fTimeDelayed;

        private float m_fTotalDelay;

        /// <summary>
        /// One instance per handler class, keyed by the action type in its attribute.
        /// </summary>
        private Dictionary<string, ReplayBattleActionHandler> m_dActionHandlers;

        private Dictionary<string, ReplayStaticDataHandler> m_dPlayStaticDataHandlers;

        private Dictionary<string, ReplayStaticDataHandler> m_dInitializeStaticDataHandlers;

        /// <summary>
        /// Clone consumed during playback; non-null means playing, and fired actions are removed
        /// from it one by one.
        /// </summary>
        private ReplayRecording m_pCurrentPlayingRecording;

        /// <summary>
        /// Sorted recording kept intact so Play can start it again from the beginning.
        /// </summary>
        private ReplayRecording m_pRecordingToPlay;

        // Game pause, resume, etc actions are all executed throw this object
        private IReplayFlowController m_pFlowController;

        // Handler that should used globally
        private ReplayStaticDataHandler m_pGlobalStaticDataHandler;

        private RenrenorFileSystem m_pFileSystem;

        //******************************************************************
        // External access
        //******************************************************************
        public bool IsFinished
        {
            get;
            set;
        }

        public bool IsPaused
        {
            get
            {
                // Only asks the flow controller while a recording is playing, so a stopped device
                // never reports paused.
                return IsPlaying && m_pFlowController.IsGamePaused();
            }
        }

        public bool IsPlaying
        {
            get
            {
                return m_pCurrentPlayingRecording != null;
            }
        }

        public ReplayRecording GetCurrentRecording()
        {
            return m_pCurrentPlayingRecording;
        }

        public ReplayRecording GetRecordingData()
        {
            return m_pRecordingToPlay;
        }

        public long GetRemainingTime()
        {
            if (m_pCurrentPlayingRecording == null)
            {
                return 0;
            }

            // Remaining seconds include the last action's lag and are truncated by the cast: end
            // 30, playing 12.5, lag 0.25 gives 17.75, returned as 17.
            return (long)(m_pCurrentPlayingRecording.m_fEndTime - m_fPlayingTime + m_fTimeDelayed);
        }

        public void Initialize(ReplaySystemConfig pConfig)
        {
            // Load every replay action handler
            m_dActionHandlers = new Dictionary<string, ReplayBattleActionHandler>();
            m_dInitializeStaticDataHandlers = new Dictionary<string, ReplayStaticDataHandler>();
            m_dPlayStaticDataHandlers = new Dictionary<string, ReplayStaticDataHandler>();

            m_fCurrentReplaySpeedScale = 1;

            IEnumerable<System.Type> lActionHandlers = RenrenorReflection.GetAllInheritedTypes(typeof(ReplayBattleActionHandler));
            foreach (System.Type pType in lActionHandlers)
            {
                // IsSubclassOf skips the base class itself, and only the first attribute found is
                // used; a second class with the same action type makes Add throw.
                if (pType.IsSubclassOf(typeof(ReplayBattleActionHandler)))
                {
                    object[] pAttributes = pType.GetCustomAttributes(typeof(ReplayBattleActionHandlerAttribute), true);

                    if (pAttributes.Length > 0)
                    {
                        ReplayBattleActionHandlerAttribute pActionAtt = (pAttributes[0] as ReplayBattleActionHandlerAttribute);
                        string sActionType = pActionAtt.m_sActionType;
                        // Activator needs a public parameterless constructor on each handler
                        // class.
                        ReplayBattleActionHandler handler = Activator.CreateInstance(pType) as ReplayBattleActionHandler;
                        m_dActionHandlers.Add(sActionType, handler);
                    }
                }
            }

            // Load every static data handler
            IEnumerable<System.Type> lStaticDataHandlers = RenrenorReflection.GetAllInheritedTypes(typeof(ReplayStaticDataHandler));
            foreach (System.Type pType in lStaticDataHandlers)
            {
                if (pType.IsSubclassOf(typeof(ReplayStaticDataHandler)))
                {
                    object[] pAttributes = pType.GetCustomAttributes(typeof(ReplayStaticDataHandlerAttribute), true);
                    if (pAttributes.Length > 0)
                    {
                        ReplayStaticDataHandlerAttribute pStaticDataAtt = (pAttributes[0] as ReplayStaticDataHandlerAttribute);
                        string sStaticDataName = pStaticDataAtt.m_sStaticDataName;
                        string sCallTime = pStaticDataAtt.m_sCallTime;
                        ReplayStaticDataHandler handler = Activator.CreateInstance(pType) as ReplayStaticDataHandler;

                        // Call time is compared exactly; a value other than these two leaves the
                        // handler created but registered nowhere.
                        if (sCallTime == "Play")
                        {
                            m_dPlayStaticDataHandlers.Add(sStaticDataName, handler);
                        }
                        if (sCallTime == "Initialize")
                        {
                            m_dInitializeStaticDataHandlers.Add(sStaticDataName, handler);
                        }
                    }
                }
            }

            // Detect RenrenorFileSystem
            RenrenorFileSystem pFileSystem = GameObject.FindObjectOfType<RenrenorFileSystem>();
            // Both checks abort Initialize before the config is stored, so the device cannot run
            // without an initialized file system.
            if (pFileSystem == null)
            {
                throw new NotInitializedException("No RenrenorFileSytem detected on scene!");
            }

            if (pFileSystem != null && !pFileSystem.IsInitialized)
            {
                throw new NotInitializedException("RenrenorFileSytem found is not initialized!");
            }

            m_pFileSystem = pFileSystem;

            // Set config
            m_pFlowController = pConfig.m_pFlowController;
            m_pGlobalStaticDataHandler = pConfig.m_pGlobalStaticDataHandler;
        }

        public void InitializeReplayFromFile(string pFileName)
        {
            // Reads the ".dat" file, decompresses it into a recording and initializes it like any
            // other.
            string pJsonString = m_pFileSystem.LoadFileStringContent(pFileName, ".dat");
            ReplayRecording pRecording = new ReplayRecording();
            pRecording.FromCompressedJson(pJsonString);
            InitializeReplay(pRecording);
        }

        public void InitializeReplay(ReplayRecording pRecording)
        {
            // A null recording is ignored and keeps whatever recording was loaded before.
            if (pRecording == null)
            {
                return;
            }

            IsFinished = false;
            m_pRecordingToPlay = pRecording;

            // Ensure actions are sorted
            var lSortedActions = m_pRecordingToPlay.m_lActions.OrderBy(pAction => pAction.m_iOccurredTime).ToList();
            m_pRecordingToPlay.m_lActions.Clear();
            m_pRecordingToPlay.m_lActions.AddRange(lSortedActions);

            List<ReplayStaticData> lStaticData = m_pRecordingToPlay.m_lStaticDataList;
            foreach (ReplayStaticData pStaticData in lStaticData)
            {
                // The global handler sees every static data item, before its named handler if one
                // exists, here and again in Play.
                if (m_pGlobalStaticDataHandler != null)
                {
                    m_pGlobalStaticDataHandler.HandleStaticData(m_pRecordingToPlay, pStaticData);
                }

                if (m_dInitializeStaticDataHandlers.ContainsKey(pStaticData.m_sName))
                {
                    m_dInitializeStaticDataHandlers[pStaticData.m_sName].HandleStaticData(m_pRecordingToPlay, pStaticData);
                }
            }
        }

        public void Pause()
        {
            // Speed is reset before pausing because ResetReplaySpeed does nothing once the game
            // reports paused.
            ResetReplaySpeed();

            m_pFlowController.OnReplayPause();
        }

        public void Play()
        {
            if (m_pRecordingToPlay == null)
            {
                throw new Exception("No replay was initialized to play");
            }

            // Playback removes actions from the clone, leaving m_pRecordingToPlay whole for later
            // plays.
            m_pCurrentPlayingRecording = m_pRecordingToPlay.Clone();

            // Execute play static events
            List<ReplayStaticData> lStaticData = m_pCurrentPlayingRecording.m_lStaticDataList;
            foreach (ReplayStaticData pStaticData in lStaticData)
            {
                if (m_pGlobalStaticDataHandler != null)
                {
                    m_pGlobalStaticDataHandler.HandleStaticData(m_pCurrentPlayingRecording, pStaticData);
                }

                if (m_dPlayStaticDataHandlers.ContainsKey(pStaticData.m_sName))
                {
                    m_dPlayStaticDataHandlers[pStaticData.m_sName].HandleStaticData(m_pCurrentPlayingRecording, pStaticData);
                }
            }

            // Clocks restart at zero; the real start time is taken on the next UpdateReplay.
            m_bShouldStartThisFrame = true;
            m_fPlayingTime = 0;
            m_fTimeDelayed = 0;
            m_fTotalDelay = 0;

            m_pFlowController.OnReplayStarted();
        }

        public void Play(ReplayRecording pRecording)
        {
            InitializeReplay(pRecording);
            Play();
        }

        public void ResetReplaySpeed()
        {
            if (!IsPaused)
            {
                // Divides out the old factor: a time scale of 2 under factor 2 returns to 1.
                Time.timeScale /= m_fCurrentReplaySpeedScale;
                m_fCurrentReplaySpeedScale = 1;
            }
        }

        public void Resume()
        {
            m_pFlowController.OnReplayResume();
        }

        public void ScaleReplaySpeed(float fScaleFactor)
        {
            // Can't scale the speed if we are paused
            if (!IsPaused)
            {
                // Undoing the old factor first keeps factors from stacking: scaling to 2 then to
                // 0.5 from a base of 1 ends at 0.5, not 1.
                ResetReplaySpeed();
                // Set new scale
                m_fCurrentReplaySpeedScale = fScaleFactor;

                // Adjust with the new scale
                Time.timeScale *= fScaleFactor;

                m_pFlowController.OnReplaySpeedChanged(fScaleFactor);
            }
        }

        public void Stop()
        {
            // Clearing the recording first makes IsPaused false, so the reset below always divides
            // out the factor and leaves it at 1, and Time.timeScale ends at 1.
            m_pCurrentPlayingRecording = null;
            IsFinished = true;

            ResetReplaySpeed();

            // Make sure our config is restored after the replay
            Time.timeScale = m_fCurrentReplaySpeedScale;

            m_pFlowController.OnReplayStopped();
        }

        public void UpdateReplay()
        {
            if (!IsPlaying)
            {
                return;
            }

            // Used for the first frame update since we can't use Time.time exactly when we start
            // a replay, because a frame usually lasts more than a millisecond
            if (m_bShouldStartThisFrame)
            {
                m_bShouldStartThisFrame = false;
                m_fStartPlayingTime = Time.time;
            }

            m_fPlayingTime = Time.time - m_fStartPlayingTime;
            // The replay ends once playing time passes the end time plus the last lag: end 30 and
            // lag 0.25 finish on the first frame past 30.25.
            if (m_fPlayingTime > m_pCurrentPlayingRecording.m_fEndTime + m_fTimeDelayed)
            {
                Debug.Log("Finished replay");
                OnRecordingFinished();
                return;
            }

            ReplayBattleAction pActionToUse = GetActionToUse();
            // Drains every action due this frame in time order; an action whose type has no
            // handler is still removed, without effect.
            while (pActionToUse != null)
            {
                if (m_dActionHandlers.ContainsKey(pActionToUse.m_eType))
                {
                    m_dActionHandlers[pActionToUse.m_eType].ReproduceAction(m_pCurrentPlayingRecording, pActionToUse);
                }
                pActionToUse = GetActionToUse();
            }
        }

        /// <summary>
        /// Subclasses can override this to change what happens at the end; by default playback
        /// stops.
        /// </summary>
        protected virtual void OnRecordingFinished()
        {
            Stop();
        }

        /// <summary>
        /// Returns the first action if it is due, removing it from the clone, or null when the list
        /// is empty or the next action lies in the future.
        /// </summary>
        private ReplayBattleAction GetActionToUse()
        {
            if (IsPlaying)
            {
                int iActionsCount = m_pCurrentPlayingRecording.m_lActions.Count;

                if (iActionsCount > 0)
                {
                    ReplayBattleAction pAction = m_pCurrentPlayingRecording.m_lActions[0];

                    // Due once the playing time passes the recorded time; the lag is how late it
                    // fires. For example, occurred 5.0, playing 5.25 fires the action and sets
                    // the lag to 0.25.
                    if (m_fPlayingTime >= pAction.m_iOccurredTime)
                    {
                        m_fTimeDelayed = m_fPlayingTime - pAction.m_iOccurredTime;
                        m_fTotalDelay += m_fTimeDelayed;

                        m_pCurrentPlayingRecording.m_lActions.RemoveAt(0);

                        return pAction;
                    }
                }
            }
            else
            {
                Debug.Log("No recording found!");
            }

            return null;
        }
    }
}
