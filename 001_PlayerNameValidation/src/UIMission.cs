/*
 * Card that shows a mission's description, icon and completion mark. Assigning null hides the
 * card, and assigning a mission shows it again.
 */
using UnityEngine;

public class UIMission : MonoBehaviour
{
	public UILabel description;
	public UISprite icon;
	public UISprite completed;
	
	Mission mission;
	
	public Mission Mission
	{
		get{ return mission; }
		
		set{
			
			mission = value;
			
			if( mission == null )
			{
				HideMission();
				return;
			}
			
			gameObject.SetActive(true);
			description.text = mission.LocalizedDescription;

			if(icon)
				icon.spriteName = mission.Icon;
			
			if( completed )
				completed.alpha = mission.Completed ? 1 : 0;
		}
	}
	
	public void HideMission()
	{
		gameObject.SetActive(false);
	}
}
