// Stand-in for the NGUI plug-in: the helpers the project calls: adding children and components,
// finding parents and the camera of a layer, and NGUI's activation rules.
using UnityEngine;

public static class NGUITools
{
	// A copy of the prefab under the parent, at its origin with no rotation, unit scale and the
	// parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static T AddMissingComponent<T>(GameObject go) where T : Component
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
		{
			comp = go.AddComponent<T>();
		}
		return comp;
	}

	// The component on the object or the nearest of its parents (active or not).
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null)
		{
			return null;
		}
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null)
			{
				return comp;
			}
		}
		return null;
	}

	// The camera that draws the layer: a UI camera on that layer first, then any camera on it.
	public static Camera FindCameraForLayer(int layer)
	{
		for (int i = 0; i < UICamera.list.Count; ++i)
		{
			Camera cam = UICamera.list[i].cachedCamera;
			if (cam != null && cam.gameObject.layer == layer)
			{
				return cam;
			}
		}
		Camera[] cameras = Camera.allCameras;
		for (int i = 0; i < cameras.Length; ++i)
		{
			if (cameras[i] != null && cameras[i].gameObject.layer == layer)
			{
				return cameras[i];
			}
		}
		return null;
	}

	// Tells the widgets below that their parents changed; widgets here look their parents up
	// when asked, so there is nothing to refresh.
	public static void MarkParentAsChanged(GameObject go)
	{
	}

	// Activating also activates the children when none of them is active (NGUI's old-hierarchy
	// rule); deactivating deactivates only the object.
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null)
		{
			return;
		}
		if (state)
		{
			Activate(go.transform);
		}
		else
		{
			go.SetActive(false);
		}
	}

	static void Activate(Transform t)
	{
		t.gameObject.SetActive(true);
		for (int i = 0; i < t.childCount; ++i)
		{
			if (t.GetChild(i).gameObject.activeSelf)
			{
				return;
			}
		}
		for (int i = 0; i < t.childCount; ++i)
		{
			Activate(t.GetChild(i));
		}
	}
}
