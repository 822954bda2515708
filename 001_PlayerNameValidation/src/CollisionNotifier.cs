/*
 * Forwards each collision this object receives to the OnCollisionEnter handlers of every listed
 * GameObject, where any exist.
 */
using UnityEngine;


public class CollisionNotifier : MonoBehaviour {
	public GameObject[] listeners;
	void OnCollisionEnter(Collision col) {
		foreach (GameObject g in listeners)
			g.SendMessage ("OnCollisionEnter", col, SendMessageOptions.DontRequireReceiver);
	}
}
