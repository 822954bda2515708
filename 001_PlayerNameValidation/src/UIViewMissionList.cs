/*
 * Shows up to three active missions in cloned copies of a hidden template view, and swaps a
 * collected mission for the next active mission that no view is showing. On enable it reads the
 * manager's active missions, builds the views once through CreateItemViews and fills them through
 * SetMission, then listens for the collection trigger until disabled. A collection starts a
 * coroutine: the matching view plays one tween group, takes GetNextMission's result, then plays a
 * second group. Views are found by mission ID, so if two views hold the same ID the first one
 * wins.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Solmevio.Utils;
using Solmevio.Localization;
using Solmevio.Trigger;

public class UIViewMissionList : AutoReferenceMonoBehaviour {

	[SerializeField]
	protected UIViewMission m_pSampleMissionView = null;
	[SerializeField]
	protected UIGrid m_gridMissions = null;

	[SerializeField, Tooltip("active: shows at least 1 mission. deactive: shows no missions")]
	protected UIRenrenorToggledObjects m_pToggleMissionList = null;

	/// <summary>
	/// Fixed set of view clones, built lazily and only once; it is an empty array when no template
	/// is assigned, and then SetMission does nothing.
	/// </summary>
	protected UIViewMission[] m_vMissionViews = null;

	/// <summary>
	/// Last array given to SetMission, returned unchanged by GetMission().
	/// </summary>
	protected Mission[] m_vMission = null;

	protected void Awake() {
		// The template stays hidden so that only its clones appear in the list.
		if( m_pSampleMissionView != null ) {
			m_pSampleMissionView.gameObject.SetActive( false );
		}
	}

	protected void OnEnable() {

		Mission [] vActiveMission = MissionManager.ActiveMissions.ToArray();
		SetMission( vActiveMission );

		RenrenorTriggerManager.AddEvent( GAME_TRIGGER.OnMissionCollected, OnMissionCollected );
	}

	protected void OnDisable() {
		RenrenorTriggerManager.RemoveEvent( this );
	}

	protected void CreateItemViews() {
		
		// Views are created once per component; later calls reuse the same clones.
		if( m_vMissionViews != null ) { return; }

		if( m_pSampleMissionView != null ) {
			// The list never holds more than three views, so missions past the third one passed to
			// SetMission are not shown.
			int iMaxMissions = 3;
			m_vMissionViews = new UIViewMission[iMaxMissions];
			Transform transViewParent;
			if( m_gridMissions != null ) {
				transViewParent = m_gridMissions.transform;
			} else {
				transViewParent = this.transform;
			}
			for ( int i = 0; i < iMaxMissions; i++) {
				var pClone = GameObject.Instantiate( m_pSampleMissionView );
				RenrenorNGUITools.Reparent( transViewParent, pClone.transform );
				pClone.gameObject.SetActive( true );
				m_vMissionViews[i] = pClone;
			}
			
		} else {
			m_vMissionViews = new UIViewMission[0];
		}
	}

	public void SetMission( Mission[] vMission ) {

		CreateItemViews();

		if( m_vMissionViews.Length == 0 ) { return; }

		m_vMission = vMission;

		if( m_pToggleMissionList != null ) {
			// The toggle is on only when at least one mission is given.
			m_pToggleMissionList.SetToggle( ( vMission != null && vMission.Length > 0 ) );
		}

		if( vMission.Length > 0 ) {
			for (int i = 0; i < m_vMissionViews.Length; i++) {
				var pMissionView = m_vMissionViews[i];
				if( pMissionView != null ) {
					Mission pMission = null;
					// With two missions, views 0 and 1 get them and view 2 gets null.
					if( i < vMission.Length ) {
						pMission = vMission[i];
					}
					pMissionView.SetMission( pMission );
				}
			}
		}
	}

	public Mission[] GetMission() {
		return m_vMission;
	}

	public UIViewMission GetMission( string sId ) {
		UIViewMission pMissionView = null;
		if( m_vMissionViews != null ) {
			for (int i = 0; i < m_vMissionViews.Length; i++) {
				var pView = m_vMissionViews[i];
				if( pView != null ) {
					if( pView.GetMission() != null ) {
						// The first view whose mission ID matches is returned; the result is null
						// if the views are not built yet or none match.
						if( pView.GetMission().ID == sId ) {
							pMissionView = pView;
							break;
						}
					}
				}
			}
		}
		return pMissionView;
	}

	public UIViewMission GetMission( Mission pMission ) {
		UIViewMission pMissionView = null;
		if( pMission != null ) {
			pMissionView = GetMission( pMission.ID );
		}
		return pMissionView;
	}

	protected void OnMissionCollected( RenrenorTriggerEvent pEvent ) {
		Mission pMission = pEvent.GetParam<Mission>( 0 );
		if( pMission != null ) {
			var pMissionView = GetMission( pMission );
			AnimateNextMission( pMissionView );
		}
	}

	public void AnimateNextMission( UIViewMission pViewMission ) {
		if( pViewMission != null ) {
			StartCoroutine( _AnimateNextMission( pViewMission ) );
		}
	}

	protected IEnumerator _AnimateNextMission( UIViewMission pViewMission ) {
		if( pViewMission == null ) { yield break; }

		int iGroupStart = 2;
		int iGroupEnd = 3;
		
		// Group 2 is played with the flag false; if that yields no tweens the next mission is set
		// at once, and if the call returns null nothing changes.
		var vTweens = RenrenorNGUITools.PlayTweenAll( false, pViewMission.gameObject, iGroupStart );
		if( vTweens != null ) {
			if( vTweens.Length == 0 ) {
				pViewMission.SetMission( GetNextMission() );
			} else {
				// All of those tweens must finish before the content is swapped; group 3 is then
				// played with the flag true on the same view.
				yield return new WaitFinishPlayTween( vTweens );
				pViewMission.SetMission( GetNextMission() );
				vTweens = RenrenorNGUITools.PlayTweenAll( true, pViewMission.gameObject, iGroupEnd );
			}
		}
	}

	protected Mission GetNextMission() {
		Mission pNextMission = null;

		// Walks the active missions in the manager's order and returns the first one that no view
		// shows, or null when every active mission is already on screen; the collected mission is
		// skipped while its view still holds it.
		foreach ( var pMission in MissionManager.ActiveMissions.ToArray() ) {
			var pMissionView = GetMission( pMission );
			if( pMissionView == null ) {
				pNextMission = pMission;
				break;
			}
		}

		return pNextMission;
	}
}
