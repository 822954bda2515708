/*
 * Parents this object to a bone of whichever character mesh a PlayerMesh selects, and places it at
 * a fixed local offset; it can also start hidden.
 */
using UnityEngine;
using Payload.Controls;

public class AttachOnBone : MonoBehaviour {
	public PlayerMesh playerMesh;
	
	// exemplo: OP_Root_$AssimpFbx$_Translation.../skeleton/Local Dashes
	public string bonePath;
	public Vector3 offset;

	/// <summary>
	/// Desativa o objeto no Start caso esteja configurado para isso.
	/// </summary>
	public bool deactivateOnStart;

	private Transform bone;
	private GameObject charMesh;

	private Transform _cachedTransform;
	private Transform cachedTransform {
		get {
			if (!_cachedTransform)
				_cachedTransform = transform;
			return _cachedTransform;
		}
	}

	void Start() {
		if (deactivateOnStart)
			gameObject.SetActive(false);
	}

	void Awake() {
		// Subscribing in Awake and unsubscribing only in OnDestroy keeps the attachment working
		// even after Start deactivates the object.
		playerMesh.OnSelectMesh += OnSelectMesh;
	}

	void OnDestroy() {
		playerMesh.OnSelectMesh -= OnSelectMesh;
	}

	void OnSelectMesh (GameObject charMesh) {
		this.charMesh = charMesh;
		Attach();
	}

	void Attach() {
		if (!charMesh)
			return;

		Transform tCharMesh = charMesh.transform;
		// bonePath is a slash-separated path under the mesh root; if nothing matches, bone is null
		// and the object is unparented.
		bone = tCharMesh.FindChild(bonePath);
		cachedTransform.parent = bone;
		cachedTransform.localPosition = offset;
	}
}
