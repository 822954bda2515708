/*
 * Broadcasts every trigger entry through a static hook, passing the object to report and the
 * entering collider. If no object was assigned, the reported object defaults to this GameObject.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Collider))]
public class PlatformTransitorTrigger : MonoBehaviour
{
    public static Action<GameObject, Collider> OnTransitorEnter;
    public GameObject m_pCachedObject;

    void Start()
    {
        if (m_pCachedObject == null)
        {
            m_pCachedObject = gameObject;
        }
    }

    void OnTriggerEnter(Collider pCollider)
    {
        if (OnTransitorEnter != null)
        {
            OnTransitorEnter(m_pCachedObject, pCollider);
        }
    }
}
