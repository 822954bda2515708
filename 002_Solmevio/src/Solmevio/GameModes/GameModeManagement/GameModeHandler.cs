using System.Collections;
using System.Collections.Generic;
using Solmevio.GameModes;
using UnityEngine;

namespace Solmevio.GameModes.GameModeManagement
{
    /// <summary>
    /// Game mode handler.
    /// Contains all the schematics for a certain type of game mode - used mostly for menu load scenes (splash, main, faction, stage)
    /// Must be implemented NOT as a Singleton or any other pattern.
    /// </summary>
    public abstract class GameModeHandler : MonoBehaviour
    {
        #region FIELDS
        /// <summary>
        /// Is the active game mode handler.
        /// </summary>
        private bool m_bIsActiveGameModeHandler;

        /// <summary>
        /// The handled game mode's type.
        /// </summary>
        private string m_sHandledType;

        /// <summary>
        /// The handled game mode's scene name.
        /// </summary>
        private string m_sSceneName;
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Gets the type of the game mode.
        /// - This is overridden by the GameModeHandlerAttribute Constructor parameter for the class.
        /// </summary>
        /// <value>The type of the game mode.</value>
        public string HandledType
        {
            get
            {
                // Set by GameModeManager from the attribute during its Awake, so it is null before
                // that runs or when the class has no attribute.
                return m_sHandledType;
            }
            set
            {
                m_sHandledType = value;
            }
        }

        /// <summary>
        /// Gets the name of the handled game mode's scene.
        /// </summary>
        /// <value>The name of the scene.</value>
        public string SceneName
        {
            get
            {
                return m_sSceneName;
            }
            set
            {
                // The manager loads this scene by name; a name missing from the build fails the
                // load.
                m_sSceneName = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is active game mode handler.
        /// - None, More than one of this type of Game Mode Handler active at a time, is illegal.
        /// </summary>
        /// <value><c>true</c> if this instance is active game mode handler; otherwise, <c>false</c>.</value>
        public bool IsActiveGameModeHandler
        {
            get
            {
                // The manager sets this false before the next handler's PostLevelLoad and true
                // once it completes, so for a moment no handler is active.
                return m_bIsActiveGameModeHandler;
            }
            set
            {
                m_bIsActiveGameModeHandler = value;
            }
        }
        #endregion
        
        /// <summary>
        /// LateUpdate is called every frame, if the MonoBehaviour is enabled.
        /// Late update is called after all Update functions have been called. This is useful to order script execution. For example a follow camera should always be implemented in LateUpdate because it tracks objects that might have moved inside Update.
        /// </summary>
        public virtual void LateUpdateGameMode()
        {
            //override and use
        }

        /// <summary>
        /// OnGUI is called for rendering and handling GUI events.
        /// </summary>
        public virtual void OnUnityGUI()
        {
            //override and use
        }

        #region ABSTRACT INTERFACE
        /// <summary>
        /// Called after changing the game mode, and the appropriate new level has finished loading.
        /// - Will hold all the logic for the active game on game mode load.
        /// </summary>
        /// <returns>The load level.</returns>
        public abstract IEnumerator PostLevelLoad(Dictionary<string, object> dSceneParameters);
        
        /// <summary>
        /// Clear the game mode board.
        /// </summary>
        public abstract void Clear();

        /// <summary>
        /// Updates the game mode handler state.
        /// </summary>
        public abstract void UpdateGameMode();
        #endregion

        #region ERROR HANDLING & CODE SMELLS REMOVAL - METHODS
        /// <summary>
        /// Creates the log message.
        /// </summary>
        /// <returns>The log message.</returns>
        /// <param name="sMessage">Message to be logged.</param>
        protected string CreateLogMessage(string sMessage)
        {
            //NOTE: for trailing dot
            return string.Format("[GMH-{0}] {1}.", HandledType, sMessage);
        }
        #endregion
    }
}
