/*
 * A list of turn actions used first in, first out: Enqueue appends at the end, while Dequeue and
 * Peek take index 0.
 */
using System.Collections.Generic;

namespace Solmevio.DynamicTurnSystem 
{
	public class TurnActionQueue: List<BaseTurnAction>
	{
		public TurnActionQueue () : base () {}
		
		#region Convenience methods
		
		public void Enqueue(BaseTurnAction pTurnAction) {
			this.Add(pTurnAction);
		}

		public BaseTurnAction Dequeue () {
			if (this.Count > 0) {
				BaseTurnAction pAction = this[0];
				this.Remove(pAction);
				return pAction;
			}
			// On an empty queue, Dequeue and Peek each return a new TAStubAction instead of null.
			return new TAStubAction();
		}
		
		public BaseTurnAction Peek () {
			if (this.Count > 0) {
				BaseTurnAction pAction = this[0];
				return pAction;
			}
			return new TAStubAction();
		}
		
		#endregion
	}
}
