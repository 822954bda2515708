namespace Solmevio.DynamicTurnSystem
{
	/// <summary>
	/// An action which forces the current player's turn to be skipped as if nothing has been performed at all.
	/// </summary>
	public class TASkipAction : BaseTurnAction
	{
		public TASkipAction(): base()
		{
		}
		
		#region implemented abstract members of BaseTurnAction
		
		public override int CanExecute ()
		{
			// It returns result code 0. Unlike a stub, it is counted as one of the player's
			// actions for the turn.
			return 0;
		}
		
		public override void Execute ()
		{
		}
		
		public override bool IsFinished ()
		{
			// It finishes immediately, so the controller ends it on the next update.
			return true;
		}
		
		#endregion
	}
}
