using Solmevio.Patterns;
using System;
using System.Collections;
using System.Collections.Generic;
using Solmevio.GameModes;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Solmevio.GameModes.GameModeManagement
{
    /// <summary>
    /// Handles unity levels and game states - switching and passing information per new loaded level, level changing
    /// Performs a GameModeHandler lookup of all sub-objects of this components game object.
    /// Requires a game mode change delegate.
    /// </summary>
    public class GameModeManager : SingletonComponent<GameModeManager>
    {
        #region FIELDS
        /// <summary>
        /// Loaded handlers dictionary.
        /// </summary>
        protected Dictionary<string, GameModeHandler> m_dGameModeHandlers;
        
        /// <summary>
        /// The active handler that is handling a current game mode.
        /// </summary>
        protected GameModeHandler m_pActiveHandler;

        /// <summary>
        /// The next handler that is loading and will become the active handler.
        /// </summary>
        protected GameModeHandler m_pNextHandler;
        
        /// <summary>
        /// The next handler parameters.
        /// </summary>
        protected Dictionary<string, object> m_dNextHandlerParameters;

        /// <summary>
        /// The management save.
        /// </summary>
        protected string m_sManagementSave;

        /// <summary>
        /// Holding the asyncronous operation when loading a level.
        /// </summary>
        protected AsyncOperation m_pLoadingOperation;

        /// <summary>
        /// The game mode parameter for the starting game mode.
        /// </summary>
        [Tooltip("Starting game mode for the game.")]
        public string StartingGameMode;
        #endregion

        #region UNITY BEHAVIOUR
        /// <summary>
        /// Gets the game mode handler of a certain type.
        /// </summary>
        /// <returns>The game mode handler.</returns>
        /// <typeparam name="T">The 1st type parameter, expecting a game mode handler.</typeparam>
        public static T GetGameModeHandler<T>(string sMode) where T : GameModeHandler
        {
            // An unknown mode throws KeyNotFoundException, and a handler of another type throws
            // InvalidCastException.
            return (T) GetInstance().m_dGameModeHandlers[sMode];
        }
        
        /// <summary>
        /// Awake this instance.
        /// </summary>
        protected override void Awake()
        {
            base.Awake ();

            //create the game mode handler dictionary and look for all sub-objects with a game mode handler attribute
            m_dGameModeHandlers = new Dictionary<string, GameModeHandler> ();
            GameModeHandler[] dGameModeHandlers = GetComponentsInChildren<GameModeHandler>();

            for (int i = 0; i < dGameModeHandlers.Length; ++i)
            {
                // GetType returns the concrete type, so an abstract GameModeHandler is never seen
                // here.
                Type Type = dGameModeHandlers[i].GetType();

                //if not a subclass of GMH, then pass
                if (!Type.IsSubclassOf(typeof(GameModeHandler)))
                {
                    continue;
                }

                // Attributes are not inherited here, so each concrete handler class needs its own
                // GameModeHandlerAttribute.
                object[] attributes = Type.GetCustomAttributes(typeof(GameModeHandlerAttribute), false);
                
                //if no attributes, skip
                if (attributes.Length <= 0)
                {
                    continue;
                }
                
                GameModeHandlerAttribute attribute = attributes[0] as GameModeHandlerAttribute;

                string mType = attribute.m_sHandledType;
                string sceneName = attribute.m_sSceneName;

                GameModeHandler gameModeHandler = dGameModeHandlers[i];
                gameModeHandler.HandledType = mType;
                gameModeHandler.SceneName = sceneName;

                // A second handler with the same type throws ArgumentException and stops the rest
                // of Awake, DontDestroyOnLoad included.
                m_dGameModeHandlers.Add (mType, gameModeHandler);
            }

			// so that the GM can persist !
			DontDestroyOnLoad (this);
        }

        /// <summary>
        /// Use this for initialization.
        /// </summary>
        protected IEnumerator Start()
        {
            if (!string.IsNullOrEmpty(StartingGameMode))
            {
                // Runs in Start so every handler registered in Awake is already in the dictionary.
                LoadScene (StartingGameMode);
            }

            yield break;
        }
        
        /// <summary>
        /// Raises the level was loaded event.
        /// </summary>
        /// <param name="level">The new level's index.</param>
        void OnLevelWasLoaded(int level)
        {
            Debug.Log(CreateLogMessage("Level Loaded: "+SceneManager.GetActiveScene().name));

            // The loading operation is never cleared, so after the first LoadScene every later
            // level load also starts a mode change.
            if (m_pLoadingOperation != null)
            {
                // If m_pNextHandler is already null from a finished change, HandleModeChange
                // throws on a level load not started by LoadScene.
                StartCoroutine(HandleModeChange());
            }
        }
        
        /// <summary>
        /// Handles the mode change using the in-parameter game mode accessors.
        /// </summary>
        protected IEnumerator HandleModeChange()
        {
            if (m_pActiveHandler != null)
            {
                m_pActiveHandler.IsActiveGameModeHandler = false;
            }
            
            // The next handler's set-up coroutine must finish before it becomes active, while
            // Update and LateUpdate stay paused.
            yield return StartCoroutine(m_pNextHandler.PostLevelLoad(m_dNextHandlerParameters));
            
            m_pActiveHandler = m_pNextHandler;
            m_pActiveHandler.IsActiveGameModeHandler = true;
            // Clearing the next handler is what lets Update and LateUpdate run the active handler
            // again.
            m_pNextHandler = null;
        }

        /// <summary>
        /// Update is called every frame, if the MonoBehaviour is enabled.
        /// </summary>
        protected virtual void Update()
        {
            // Updates are held back while a switch is pending so the old handler does not run
            // against the new scene.
            if (m_pActiveHandler != null && m_pNextHandler == null)
            {
                m_pActiveHandler.UpdateGameMode();
            }
        }

        /// <summary>
        /// LateUpdate is called every frame, if the MonoBehaviour is enabled.
        /// </summary>
        protected virtual void LateUpdate()
        {
            if (m_pActiveHandler != null && m_pNextHandler == null)
            {
                m_pActiveHandler.LateUpdateGameMode();
            }
        }

        /// <summary>
        /// OnGUI is called for rendering and handling GUI events.
        /// </summary>
        protected virtual void OnGUI()
        {
            
        }
        #endregion

        #region PUBLIC METHODS
        /// <summary>
        /// Loads the scene of the given game mode.
        /// </summary>
        /// <param name="sGameMode">The game mode to load.</param>
        /// <param name="dNextSceneParameters">The next scene parameters.</param>
        public void LoadScene(string sGameMode, Dictionary<string, object> dNextSceneParameters)
        {
            if (!m_dGameModeHandlers.ContainsKey(sGameMode))
            {
                throw new System.Exception (CreateLogMessage (string.Format("Failed to load {0} Game Mode because no handler was found!", sGameMode)));
            }

            // Clear runs on the incoming handler before the scene starts loading.
            m_pNextHandler = m_dGameModeHandlers[sGameMode];
            m_pNextHandler.Clear();
            m_dNextHandlerParameters = dNextSceneParameters;
            // The scene loads in single mode, replacing the current scene; only objects kept by
            // DontDestroyOnLoad, this manager among them, survive.
            m_pLoadingOperation = SceneManager.LoadSceneAsync(m_pNextHandler.SceneName);
        }
        
        /// <summary>
        /// Loads the scene of the given game mode.
        /// </summary>
        /// <param name="eGameMode">The game mode to load.</param>
        public void LoadScene(string eGameMode)
        {
            // A fresh empty dictionary means PostLevelLoad never receives null parameters from
            // this overload.
            LoadScene (eGameMode, new Dictionary<string, object>());
        }
        #endregion

        #region ERROR & CODE SMELLS REMOVAL & METHODS
        /// <summary>
        /// Creates the log message.
        /// </summary>
        /// <returns>The log message.</returns>
        /// <param name="sMessage">Message to be logged.</param>
        protected string CreateLogMessage(string sMessage)
        {
            return string.Format ("[GMH] {0}", sMessage);
        }
        #endregion
    }
}
