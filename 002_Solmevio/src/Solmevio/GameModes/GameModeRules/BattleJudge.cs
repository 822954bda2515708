using Solmevio.Patterns;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Solmevio.GameModes.GameModeRules
{
    /// <summary>
    /// Must be attached as a Component to a Unity GameObject - each game mode usually requires a new instance of the BattleJudge that handles it.
    /// WARNING: Do not extend this class with a Singleton. You will need unique instances of the battle judge moderating each game mode.
    /// Extend this class, implement it, check battle state, and provide a CheckBattleFinished that returns the game state, where 0 is not started, a negative value is not finished and a positive value is the decided result.
    /// </summary>
    public abstract class BattleJudge : MonoBehaviour
    {
        #region FIELDS
        /// <summary>
        /// The battle not finished state constant.
        /// </summary>
        public const int BATTLE_STATE_NOT_FINISHED = -1;

        /// <summary>
        /// Battle winner indicator - 0 no one has won (game was not started), negative not finished - any positive integer is a playerId for winner + draws.
        /// </summary>
        protected int m_iBattleResultIndicator;

        /// <summary>
        /// The delegate that will fire when the game is finished.
        /// </summary>
        protected OnBattleFinished m_OnBattleFinished;

        #endregion

        /// <summary>
        /// On battle finished delegate.
        /// </summary>
        public delegate void OnBattleFinished(int iBattleResultIndicator);
        
        #region BATTLE METHODS
        /// <summary>
        /// Updates the battle state and fires the battle finished event once a result is decided.
        /// </summary>
        public void UpdateBattleState()
        {
            int iResult = CheckBattleFinished();

            // The finished event fires only on a move from a running (negative) state to a
            // positive result, so it fires once per run.
            if (m_iBattleResultIndicator < 0 && iResult > 0)
            {
                //save result and fire event.
                m_iBattleResultIndicator = iResult;

                // A fresh component starts at 0, which counts as not started, so a positive result
                // reached without first reporting a negative value never fires the event.
                if (m_OnBattleFinished != null)
                {
                    m_OnBattleFinished(iResult);
                }
            }
            else if (iResult <= 0)
            {
                // Zero or negative results overwrite the state, so a judge that goes back to
                // running can fire again on a later result.
                m_iBattleResultIndicator = iResult;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the battle rules decided that the battle was finished
        /// </summary>
        /// <value><c>true</c> if this instance is battle finished; otherwise, <c>false</c>.</value>
        public bool IsBattleFinished
        {
            get
            {
                return m_iBattleResultIndicator > 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the battle rules decided that the battle was started and is running
        /// - This means that the user is able to play the game - no other player has won it yet.
        /// </summary>
        /// <value><c>true</c> if this instance is battle started; otherwise, <c>false</c>.</value>
        public bool IsBattleStarted
        {
            get
            {
                // Finished battles also count as started, since any non-zero value passes.
                return m_iBattleResultIndicator != 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the battle rules decided that the battle is in progress
        /// - This means that the user is able to play the game - no other player has won it yet.
        /// </summary>
        /// <value><c>true</c> if this instance is battle in progress; otherwise, <c>false</c>.</value>
        public bool IsBattleRunning
        {
            get
            {
                return m_iBattleResultIndicator < 0;
            }
        }
        #endregion

        #region INTERFACE
        /// <summary>
        /// Checks the battle is finished.
        /// </summary>
        /// <returns>The battle is finished.</returns>
        protected abstract int CheckBattleFinished();
        #endregion
        
        #region CREATION METHOD
        /// <summary>
        /// Creates a new battle judge, instance T.
        /// </summary>
        /// <returns>The created battle judge.</returns>
        /// <typeparam name="T">The battle judge type parameter to create.</typeparam>
        public static T Create<T>(OnBattleFinished pOnBattleFinishedDel = null) where T : BattleJudge
        {
            GameObject pJudgeGo = new GameObject("BattleJudge_" + typeof(T).Name);
            BattleJudge pJudge = pJudgeGo.AddComponent<T>();
            // Set directly after AddComponent; any Awake on the judge runs before the delegate is
            // assigned.
            pJudge.m_OnBattleFinished = pOnBattleFinishedDel;

            return (T) pJudge;
        }
        #endregion

        #region OBSERVER PATTERN METHODS - ADMINISTRATE
        /// <summary>
        /// Adds a On battle finish event observer.
        /// </summary>
        /// <param name="pNewEvent">New event.</param>
        public virtual void AddOnBattleFinish(OnBattleFinished pNewEvent)
        {
            // Adding the same delegate twice makes it fire twice per result.
            m_OnBattleFinished += pNewEvent;
        }

        /// <summary>
        /// Clears all On battle finish observers.
        /// </summary>
        public virtual void ClearAllOnBattleFinish()
        {
            m_OnBattleFinished = null;
        }

        /// <summary>
        /// Gets the battle result indicator.
        /// </summary>
        /// <returns>The battle result indicator.</returns>
        public virtual int GetBattleResultIndicator()
        {
            return m_iBattleResultIndicator;
        }

        /// <summary>
        /// Removes an On battle finish observer.
        /// </summary>
        /// <param name="pEventToRemove">Event to remove.</param>
        public virtual void RemoveOnBattleFinish(OnBattleFinished pEventToRemove)
        {
            m_OnBattleFinished -= pEventToRemove;
        }
        #endregion
    }
}
