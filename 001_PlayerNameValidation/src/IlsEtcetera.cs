/*
 * Unity component with three public fields, set in the Inspector, and no behavior of its own.
 */
using UnityEngine;

public class IlsEtcetera : MonoBehaviour {
	
	public int launchCount;
	public int hoursBetweenPrompts;
	public string iTunesUrl;

}
