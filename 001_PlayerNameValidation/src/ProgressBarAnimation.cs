using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Controlador para la animación de la progress bar. Se encarga de actualizar la barra de progreso y los iconos que lo acompañan
/// </summary>
[System.Serializable]
public class ProgressBarAnimation : IAnimation 
{
	public UISprite progressBar;
	public UISprite icon;
	public CollectablePopUpInfo popUp;
	public GameObject resultsManager;
	
	private List<Collectable> newCollectables;
	private float oldValue;
	private int oldIndex;
	private int newIndex;
	
	//Preparar la animación
	public IAnimation Init( int oldIndex, List<Collectable> oldCollectables)
	{
		this.oldIndex = oldIndex;
		this.oldValue = oldCollectables.Count > 0 ? oldCollectables[ oldIndex ].Progress : 0f;
		
		progressBar.fillAmount = oldValue;
		
		if(oldCollectables.Count > 0)
			icon.spriteName = oldCollectables[ oldIndex ].Icon;
		
		// All were completed before this run: nothing is left to animate.
		if(oldCollectables.Count > 0 && oldCollectables[ oldIndex ].Completed)
			this.oldIndex = oldCollectables.Count;
		
		done = false;
		return this;
	}
	
	//Actualizar la pantalla de resultados
	public IAnimation Update(List<Collectable> newCollectables)
	{
		this.newCollectables = newCollectables;
		// Index of the first collectable that is not completed, or of the last one when every
		// one is completed.
		this.newIndex = newCollectables.FindIndex(c => !c.Completed);
		if( this.newIndex < 0 )
			this.newIndex = newCollectables.Count - 1;
		
		done = false;
		return this;
	}
	
	//Procesar la animación
	public override IEnumerator Animate()
	{
		float currentValue = oldValue;
		for( int i=oldIndex; i <= newIndex; i++ )
		{
			float newValue = newCollectables[ i ].Progress;
			while( currentValue < newValue )
			{
				currentValue = Mathf.Min( newValue, currentValue + delta );
				progressBar.fillAmount = currentValue;
				
				yield return new WaitForSeconds( delta );
			}
			
			if( !newCollectables[ i ].Completed )
			{
				done = true;
				yield break;
			}
			// Each completed collectable opens the popup screen on top of the results screen,
			// shows its data and starts the next one from an empty bar.
			resultsManager.SendMessage("ShowFirstScreenAccumulative",SendMessageOptions.DontRequireReceiver);
			popUp.Collectable = newCollectables[ i ];
			currentValue = 0f;
			
			if( newCollectables.Count > i+1 )
				icon.spriteName = newCollectables[ i+1 ].Icon;
		}
		
		done = true;
	}
	
	//Cortar la animación
	public override void Skip()
	{
		if(newCollectables.Count > 0)
		{
			if(newCollectables.Count <= newIndex)
				Debug.Log("Error: newCollectables.Count <= newIndex");
			else
			{
				progressBar.fillAmount = newCollectables[ newIndex ].Progress;
				icon.spriteName = newCollectables[ newIndex ].Icon;
			}
		}
		done = true;
	}
}
