using UnityEngine;

/// <summary>
/// The Framework sorts all the scene screens by parents each one with one ContentController. A tab can have more than one controller, each one manages a part of the logic and contents associated to the tab.
/// </summary>
public class ContentController : MonoBehaviour 
{
	public Transform[] dontActivate;
	public Transform[] dontDeactivate;
	
	/// <summary>
	/// Enabling the object from anywhere runs the same recursive activation as calling Activate.
	/// </summary>
	private void OnEnable()
	{
		Activate();
	}
	
	[ContextMenu("Activate")]
	public void Activate()
	{
		gameObject.SetActive(true);
		
		foreach(Transform child in transform)
		{
			// Listed children and their whole subtrees are skipped; child ContentControllers apply
			// their own lists.
			Tools.SetActiveRecursivelyIgnore(child, dontActivate, true);
		}
	}
	
	[ContextMenu("Deactivate")]
	public void Deactivate()
	{
		// Children go off before this object, each following the dontDeactivate list.
		foreach(Transform child in transform)
		{
			Tools.SetActiveRecursivelyIgnore(child, dontDeactivate, false);
		}
		
		gameObject.SetActive(false);
	}
}
