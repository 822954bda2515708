/*
 * When this object collides with something carrying the same tag as its own collider, it freezes
 * the body and turns its capsule into a trigger with a new radius. Disabling the component
 * restores gravity, non-kinematic physics, the solid collider, the original radius and zero
 * velocity.
 */
using UnityEngine;

public class ChangeToTriggerOnCollider : MonoBehaviour {
	
	public string targetTag;
	public float sphereRadius;
	private CapsuleCollider capsuleCollider;
	private float normalSphereRadius;
	
	// Use this for initialization
	void Awake () {
		// The collider must be a CapsuleCollider; the radius saved here is what OnDisable puts
		// back.
		capsuleCollider = GetComponent<Collider>() as CapsuleCollider;
		normalSphereRadius = capsuleCollider.radius;
	}
	
	void OnCollisionEnter (Collision collision) {
		if (GetComponent<Collider>().tag != collision.collider.tag) {
			return;
		}
		GetComponent<Rigidbody>().useGravity = false;
		GetComponent<Rigidbody>().isKinematic = true;
		capsuleCollider.isTrigger = true;
		capsuleCollider.radius = sphereRadius;
	}
	
	void OnDisable () {
		GetComponent<Rigidbody>().useGravity = true;
		GetComponent<Rigidbody>().isKinematic = false;
		capsuleCollider.isTrigger = false;
		capsuleCollider.radius = normalSphereRadius;
		GetComponent<Rigidbody>().velocity = Vector3.zero;
	}
}
