/*
 * Recursively sets a hierarchy active or inactive and skips ignored transforms together with
 * everything below them.
 */
using UnityEngine;

public class Tools: MonoBehaviour
{
	public static void SetActiveRecursivelyIgnore(Transform current, Transform[] ignoreList, bool state)
	{
		foreach(Transform ignore in ignoreList)
		{
			if(current == ignore)
			{
				return;
			}
		}
		
		ContentController cc = current.GetComponent<ContentController>();
		// A ContentController subtree is handled by its own Activate or Deactivate, which use its
		// own ignore lists instead of this one.
		if(cc){
			if(state)
				cc.Activate();
			else
				cc.Deactivate();
		}
		else{
        current.gameObject.SetActive(state);
		
        foreach(Transform child in current)
        {
            SetActiveRecursivelyIgnore(child, ignoreList, state);
        }
		}
	}
}
