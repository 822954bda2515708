/*
 * Drives the mission cards on a results screen. Init or Update loads the old missions onto the
 * cards by index, so there must be at least as many cards as old missions. Animate is a coroutine:
 * it plays the completion mark on completed cards, toggles those cards out, swaps in the new
 * missions and toggles them back. Skip jumps straight to the final state. Animate and Skip read
 * newMissions, which only Update sets, and Skip also reads the startPosition list that only Init
 * fills, so both must have run before Skip.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Static animations are used to show results from the game and missions completed
/// </summary>
[System.Serializable]
public class MissionAnimation : IAnimation
{
	public List<UIMission> missions;
	
	private List<Mission> newMissions;
	private List<Vector3> startPosition;
	
	#region AbstractAnimationMethods
	public IAnimation Init (List<Mission> oldMissions)
	{
		startPosition = new List<Vector3>();
				
		for( int i = 0; i < oldMissions.Count; i++ )
		{
			missions[ i ].Mission = oldMissions[ i ];
			missions[ i ].completed.alpha = 0;
			
			startPosition.Add( missions[ i ].transform.localPosition );
		}
		
		return this;
	}
	
	public IAnimation Update( List<Mission> oldMissions, List<Mission> newMissions )
	{
		//Fill the cards with old data
		int index = 0;
		for( ; index < oldMissions.Count; index++ )
		{
			missions[ index ].Mission = oldMissions[ index ];
			missions[ index ].completed.alpha = 0;
		}
		
		//Hide the rest of the cards
		for( ; index < missions.Count; index++ )
		{
			missions[ index ].HideMission();
		}
		
		this.newMissions = newMissions;
		
		done = false;
		return this;
	}
	
	public override IEnumerator Animate ()
	{
		//Throw the card to complete
		for( int i = 0; i < missions.Count; i++ )
		{
			UIMission ui = missions[ i ];
			if( ui.Mission && ui.Mission.Completed )
			{
				ui.completed.SendMessage ("Reset",SendMessageOptions.DontRequireReceiver);
				ui.completed.SendMessage ("Play",true,SendMessageOptions.DontRequireReceiver);
			}
		}
		// Each wait gives that step's tweens time to play before the next step changes the same
		// cards.
		yield return new WaitForSeconds( 0.8f );

		//Move the cards
		for( int i = 0; i < missions.Count; i++ )
		{
			UIMission ui = missions[ i ];
			if( ui.Mission && ui.Mission.Completed )
			{
				ui.SendMessage("Toggle",SendMessageOptions.DontRequireReceiver);
			}
		}

		yield return new WaitForSeconds( 1.0f );

		//Assign new data to the cards
		for( int i = 0; i < missions.Count; i++ )
		{
			UIMission ui = missions[ i ];
			if(ui && ui.Mission && ui.Mission.Completed )
			{
				// A card with no new mission at its index gets null, and the UIMission setter then
				// hides that card.
				ui.Mission = newMissions.Count > i ? newMissions[ i ] : null;
								
				Debug.Log ("Toggle");
				ui.SendMessage("Toggle",SendMessageOptions.DontRequireReceiver);
			}
		}
		
		yield return new WaitForSeconds( 1.0f );
				
		done = true;
	}
	
	public override void Skip ()
	{
		for( int i = 0; i < missions.Count; i++ )
		{
			UIMission ui = missions[ i ];
			
			// Every card is reassigned, so cards with no new mission are hidden and skipped.
			ui.Mission = newMissions.Count > i ? newMissions[ i ] : null;
			
			if( !ui.Mission ) continue;
			
			ui.SendMessage ("ResetAndStop", SendMessageOptions.DontRequireReceiver);
			ui.completed.SendMessage("ResetAndStop",SendMessageOptions.DontRequireReceiver);
			ui.completed.alpha = ui.Mission.Completed ? 1 : 0;
			// Puts the card back where Init recorded it, undoing any movement from the Toggle
			// tweens.
			ui.transform.localPosition = startPosition[ i ];
		}
		
		done = true;
	}
	#endregion
}
