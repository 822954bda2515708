/*
 * Puts its own object on layer 22. While an object on layer 10 is inside its trigger, that object
 * is moved to layer 23, and it returns to layer 10 when it leaves.
 */
using UnityEngine;

public class PlatformIgnoreCollision : MonoBehaviour 
{
    private bool m_bIgnoreFirstOne = false;

    public void Awake()
    {
        gameObject.layer = 22;
    }

    bool IsSameLayer(GameObject pGo, int iLayerMask)
    {
        // Tests the object's layer bit against the mask. For example, layer 10 with mask 1 << 10
        // gives 1024 & 1024, which is nonzero.
        return (((1 << pGo.layer) & iLayerMask) != 0);
    }

    void OnTriggerEnter(Collider other)
    {
        var pGo = other.gameObject;
        if (IsSameLayer(pGo, 1 << 10))
        {
            m_bIgnoreFirstOne = true;
            pGo.layer = 23;
        }
    }

    void OnTriggerExit(Collider other)
    {
        var pGo = other.gameObject;
        if (IsSameLayer(pGo, 1 << 23))
        {
            pGo.layer = 10;
        }
    }
}
