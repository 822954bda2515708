namespace Solmevio.DynamicTurnSystem
{
	/// <summary>
	/// A stub class which can be used to stop a turn.
	/// It does not perform any actions whatsoever (contrary to TASkipAction)
	/// and is therefore suitable as a placeholder when a queue is invoked but empty.
	/// </summary>
	public class TAStubAction : BaseTurnAction
	{
		public TAStubAction() : base()
		{
		}

		#region implemented abstract members of BaseTurnAction

		public override int CanExecute ()
		{
			// It is created by TurnActionQueue when the queue is empty. DynamicTurnController does
			// not count it toward the turn's actions.
			return 0;
		}

		public override void Execute ()
		{
		}

		public override bool IsFinished ()
		{
			// Because this is always true, an empty queue advances by one stub per update.
			return true;
		}

		#endregion
	}
}
