using UnityEngine;

public static class IlsUtils
{
	/// <summary>
    /// Sets the active recursively each child gameObject on parent and set enabled or disabled.
    /// </summary>
    /// <param name="parent">Root parent.</param>
	/// <param name="ignoreList">A list of instanceids that will not be changed.</param>
    /// <param name="state">If set to <c>true</c> state.</param>
	public static void SetActiveRecursivelyIgnore(Transform parent, int[] ignoreList, bool state)
    {
		// A parent whose instance id is in ignoreList is skipped with its whole subtree, since the
		// recursion below is never reached.
		for(int i=0; i<ignoreList.Length; i++)
		{
			if(ignoreList[i] == parent.GetInstanceID())
				return;
		}
		
        parent.gameObject.SetActive(state);

        for (var i = 0; i < parent.childCount; i++)
            SetActiveRecursivelyIgnore(parent.GetChild(i), ignoreList, state);
    }

	/// <summary>
	/// Enables/Disables NGUI interaction.
	/// </summary>
	/// <param name="enable">Enables mouse and touch interaction.</param>
	public static void EnableNgui(bool enable)
	{
		// Only the camera rendering the "2D UI" layer is switched; other UI cameras keep their
		// input state.
		UICamera c = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("2D UI")).GetComponent<UICamera>();
		c.useMouse = enable;
		c.useTouch = enable;
	}
}
