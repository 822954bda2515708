using UnityEngine;
using System.Collections;

/// <summary>
/// Controlador para mostrar la animación del nuevo record 
/// </summary>
[System.Serializable]
public class NewRecordAnimation : IAnimation 
{
	public UILabel label;			//label donde se muestra el record
	public Transform tweenTarget;	//tween para la animación del record
	private int newValue;			//nuevo valor del record

	/// <summary>
	/// Actualiza la pantalla de resultados con el nuevo record y la muestra antes de animarla
	/// </summary>
	public IAnimation Update(int oldValue, int newValue)
	{
		this.newValue = newValue;
		label.text = oldValue.ToString();
		done = false;
		return this;
	}
	
	/// <summary>
	/// Realza la animación del record. Es necesario columnar una corutina.
	/// </summary>
	public override IEnumerator Animate()
	{
		//Muestra el nuevo valor y activa la animación de tween del texto
		label.text = newValue.ToString();
		tweenTarget.SendMessage ("Reset",SendMessageOptions.DontRequireReceiver);
		tweenTarget.SendMessage ("Play",true,SendMessageOptions.DontRequireReceiver);
		yield return null;
		done = true;
	}
	
	/// <summary>
	/// A diferencia que Animate, cuando Skip es lanzado, el sistema asume que la animación ha sido cortada por lo que no se debe de molestar tener otro comportamiento alternativo
	/// </summary>
	public override void Skip()
	{
		// Puts the scale back to one so a cut-off scale tween does not leave the label at an odd
		// size.
		tweenTarget.transform.localScale = Vector3.one;
		label.text = newValue.ToString();
		done = true;
	}
}
