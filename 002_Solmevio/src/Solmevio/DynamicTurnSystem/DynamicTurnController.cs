using System;
using System.Collections.Generic;
using UnityEngine;

namespace Solmevio.DynamicTurnSystem
{
	/// <summary>
	/// A turntimer that is capable of asynchronous game logic execution.
	/// </summary>
	public abstract class DynamicTurnController : MonoBehaviour
	{
		/// <summary>
		/// Have all turn placeholders been initialized?
		/// </summary>
		protected bool m_bIsInitialized = false;

		/// <summary>
		/// The current player index which is asking for actions.
		/// </summary>
		protected int m_iCurrentPlayerIndex = 0;

		/// <summary>
		/// Counts the current amount of TurnActions for the current playing player.
		/// </summary>
		protected int m_iCurrentTurnActionCount = 0;

		/// <summary>
		/// Must be initialized with the count of players,
		/// where index = player, the int value is the amount of actions per turn
		/// for that player.
		/// </summary>
		protected List<TurnActionQueue> m_lActionQueues;
		/// <summary>
		/// This is parallel to m_lActionQueues: one entry per player index, giving the actions
		/// allowed per turn.
		/// </summary>
		protected List<int> m_lActionsPerTurnMapping;

		/// <summary>
		/// The current executing action. Is set to null between turns.
		/// </summary>
		protected BaseTurnAction m_pCurrentExecutingAction = null;

		/// <summary>
		/// Toggle for showing logs in the editor.
		/// </summary>
		public bool ShouldPrintLogs;

		/// <summary>
		/// Returns the amount of players that the turn-system has been initialized with.
		/// </summary>
		/// <value>The amount of players.</value>
		public int AmountOfPlayers
		{
			get
			{
				return m_lActionsPerTurnMapping.Count;
			}
		}

		/// <summary>
		/// Indicates if an action is currently being executed.
		/// </summary>
		public bool IsExecutingTurn
		{
			get
			{
				return m_pCurrentExecutingAction != null;
			}
		}

		/// <summary>
		/// The amount of actions the current playing player can take per turn.
		/// </summary>
		protected int CurrentPlayerActionPerTurn
		{
			get
			{
				return m_lActionsPerTurnMapping[m_iCurrentPlayerIndex];
			}
		}

		/// <summary>
		/// The action queue of the current playing player.
		/// </summary>
		protected TurnActionQueue CurrentPlayerActionQueue
		{
			get
			{
				return m_lActionQueues[m_iCurrentPlayerIndex];
			}
		}

		/// <summary>
		/// Is the number of executed actions referenced by this player
		/// equal to the amount of actions that are executable per turn?
		/// </summary>
		protected bool IsLastActionOfTurn
		{
			get
			{
				return m_iCurrentTurnActionCount >= CurrentPlayerActionPerTurn;
			}
		}

		protected DynamicTurnController () {}

		/// <summary>
		/// This function is responsible for interpreting each action with respect to the actual game logic
		/// at runtime. Possible result codes must be defined by children.
		/// </summary>
		/// <param name="iResult">The action result code to process.</param>
		protected abstract void HandleCanExecuteResult (int iResult);

		/// <summary>
		/// Cancels the action: Removes it from the given players queue so it will not be executed.
		/// </summary>
		/// <param name="iPlayer">The player id.</param>
		/// <param name="iActionToCancel">The action index.</param>
		public virtual BaseTurnAction CancelAction (int iPlayer, int iActionToCancel)
		{
			if (!m_bIsInitialized)
				throw new System.Exception(CreateLogMessage("The Controller has not been initialized!!!!"));
			// Only the upper bound is checked. A negative iPlayer is left to the list indexer,
			// which throws.
			if (m_lActionQueues.Count <= iPlayer)
				throw new System.Exception(CreateLogMessage("The player index given is not registered!!!!"));
			
			TurnActionQueue actionQueue = m_lActionQueues[iPlayer];
			if (actionQueue.Count <= iActionToCancel)
				throw new System.Exception(CreateLogMessage("The player does not have an action at the given ActionToCancel index!!!!"));

			BaseTurnAction cancelAction = actionQueue[iActionToCancel];
			actionQueue.RemoveAt(iActionToCancel);
			return cancelAction;
		}

		/// <summary> 
		/// This method is called when the last action has been completed. It is responsible
		/// for processing any end-of-action logic, ending and starting a new turn and executing
		/// the first action of the new turn.
		/// </summary>
		public virtual void EndCurrentAction ()
		{
			// This assumes an action is running. Calling it between turns throws a null reference.
			m_pCurrentExecutingAction.OnFinished();
			
			if (ShouldPrintLogs)
				Debug.Log(CreateLogMessage("Ended action of type: " + m_pCurrentExecutingAction.GetType()));
			
			// Stub actions do not count toward the turn, so an empty queue keeps producing stubs
			// until the count is reached or the turn is ended elsewhere.
			if (IsLastActionOfTurn)
				EndTurn();
			else
				StartNextAction();
		}

		/// <summary>
		/// Ends the current turn and starts a new one.
		/// </summary>
		public virtual void EndTurn ()
		{
			m_pCurrentExecutingAction = null;
			int iNextPlayerIndex = m_iCurrentPlayerIndex;
			
			if (ShouldPrintLogs)
				Debug.Log(CreateLogMessage("Ended turn of player: " + m_iCurrentPlayerIndex));
			
			// Players advance in a round robin. For example, with 3 players the order is 0, 1, 2,
			// 0.
			if (m_iCurrentPlayerIndex < AmountOfPlayers - 1)
				iNextPlayerIndex++;
			else
				iNextPlayerIndex = 0;
			
			StartTurn(iNextPlayerIndex);
		}

		/// <summary>
		/// Enqueues the given action on the given players queue.
		/// </summary>
		/// <param name="iPlayer">The player who owns the queue.</param>
		/// <param name="pActionToQueue">The action to enqueue.</param>
		public virtual bool EnqueueAction (int iPlayer, BaseTurnAction pActionToQueue)
		{
			// Actions can be added for any player at any time. They run only when that player's
			// turn dequeues them.
			if (!m_bIsInitialized)
				throw new System.Exception(CreateLogMessage("The Controller has not been initialized!!!!"));
			if (m_lActionQueues.Count <= iPlayer)
				throw new System.Exception(CreateLogMessage("The player index given is not registered!!!!"));
			
			m_lActionQueues[iPlayer].Enqueue(pActionToQueue);
			if (ShouldPrintLogs)
				Debug.Log(CreateLogMessage("Player " + iPlayer + ": " + "Enqueued action of type: " + pActionToQueue.GetType().Name));
			
			return true;
		}

		/// <summary>
		/// Initializes the turn system with the given action-per-turn values for each player.
		/// </summary>
		/// <param name="lActionsPerTurn">The given actions per player.</param>
		public virtual void Initialize (List<int> lActionsPerTurn)
		{
			int iAmountOfPlayers = lActionsPerTurn.Count;
			m_lActionQueues = new List<TurnActionQueue>();
			for (int i = 0; i < iAmountOfPlayers; ++i)
			{
				m_lActionQueues.Add(new TurnActionQueue());
			}
			// The list is stored by reference, so later changes by the caller alter the per-turn
			// limits and AmountOfPlayers.
			m_lActionsPerTurnMapping = lActionsPerTurn;
			
			// The index is -1 until StartTurn is called. Reading CurrentPlayerActionQueue before
			// that throws.
			m_iCurrentPlayerIndex = -1;
			m_bIsInitialized = true;
		}

		/// <summary>
		/// Starts the next action.
		/// </summary>
		public virtual void StartNextAction ()
		{
			// An empty queue yields a new TAStubAction instead of null.
			m_pCurrentExecutingAction = CurrentPlayerActionQueue.Dequeue();
			if (ShouldPrintLogs)
				Debug.Log(CreateLogMessage("Attempting to start action of type: " + m_pCurrentExecutingAction.GetType()));
			
			var iResult = m_pCurrentExecutingAction.CanExecute();
			// The result is handled before Execute runs. Execute is still called whatever the
			// result was.
			HandleCanExecuteResult(iResult);
			// The exact type is compared, so subclasses of TAStubAction do count as actions.
			if (m_pCurrentExecutingAction.GetType() != typeof(TAStubAction))
				m_iCurrentTurnActionCount += 1;
			
			m_pCurrentExecutingAction.Execute();
			
			if (ShouldPrintLogs)
				Debug.Log(CreateLogMessage("Started action of type: " + m_pCurrentExecutingAction.GetType()));
		}

		/// <summary>
		/// Starts the turn and begins with the first action as specified by the game logic.
		/// </summary>
		/// <param name="iPlayerIndex">The player which takes the turn.</param>
		public virtual void StartTurn (int iPlayerIndex)
		{
			m_iCurrentPlayerIndex = iPlayerIndex;
			// The action count is reset before the first action is started, so that action counts
			// as number 1.
			m_iCurrentTurnActionCount = 0;
			
			if (ShouldPrintLogs)
				Debug.Log(CreateLogMessage("Started turn of player: " + iPlayerIndex));
			
			StartNextAction();
		}

		/// <summary>
		/// Update must be called once per frame.
		/// </summary>
		public virtual void UpdateDynamicTurnController ()
		{
			// Nothing happens until Initialize has been called and an action is running. Only one
			// EndCurrentAction happens per call, so one action finishes per frame at most.
			if (m_bIsInitialized)
			{
				if (IsExecutingTurn)
				{
					if (m_pCurrentExecutingAction.IsFinished())
					{
						EndCurrentAction();
					}
				}
			}
		}

		/// <summary>
		/// Gets a reference to the top-most action enqueued in the action-queue
		/// of the given player.
		/// </summary>
		/// <returns>The top most action (but doesn't dequeue it).</returns>
		public BaseTurnAction GetNextAction(int iPlayerId) {
			if (iPlayerId < 0 || iPlayerId >= AmountOfPlayers)
				return null;
			// An empty queue returns a new stub. It is not null and is not in the queue.
			return m_lActionQueues[iPlayerId].Peek();
		}

		/// <summary>
		/// Gets the amount of enqueued actions in the queue of the given player's id.
		/// </summary>
		/// <returns>The enqueued action count.</returns>
		public int GetEnqueuedActionCount(int iPlayerId) {
			// This method has no bounds or initialization check, unlike GetNextAction.
			return m_lActionQueues[iPlayerId].Count;
		}

		/// <summary>
		/// A helper message to properly format log messages.
		/// Use this, wherever log messages need to be be printed/logged by this system.
		/// </summary>
		/// <param name="sMessage">The message.</param>
		protected string CreateLogMessage (string sMessage)
		{
			return "[DynamicTurnSystem] " + sMessage;
		}
	}
}
