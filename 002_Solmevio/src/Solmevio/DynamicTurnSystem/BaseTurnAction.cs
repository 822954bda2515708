namespace Solmevio.DynamicTurnSystem
{
	/// <summary>
	/// Should not contain any game logic itself, rather simply create a result object
	/// which can be interpreted afterwards.
	/// </summary>
	public abstract class BaseTurnAction
	{
		protected BaseTurnAction()
		{

		}

		/// <summary>
		/// The result code is passed to HandleCanExecuteResult. Its meaning is defined by
		/// subclasses.
		/// </summary>
		public abstract int CanExecute();

		public abstract void Execute();

		/// <summary>
		/// This is polled each frame by the controller until it returns true.
		/// </summary>
		public abstract bool IsFinished();

		public virtual void OnFinished()
		{
		}
	}
}
