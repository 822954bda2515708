/*
 * Drops the object's local position from (0, 4, 0) to the origin over half a second in the
 * FallOnPosition coroutine, raising m_bIsAnimating while it runs; disabling the component stops
 * its coroutines and clears that flag.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class AnimateOnVisible : MonoBehaviour
{
    public Vector3 m_vStartLocalPos;
    bool m_bIsAnimating = false;

	void Awake () 
    { 
	}

    void OnBecameVisible()
    {
    }

    void OnDisable()
    {
        StopAllCoroutines();
        m_bIsAnimating = false;
    }

    IEnumerator FallOnPosition()
    {
        m_bIsAnimating = true;
        
        Transform t = transform;

        Vector3 vStartPos = Vector3.zero;
        Vector3 vFinishtPos = Vector3.zero;

        vStartPos.y += 4.0f;

        float fStartTime = Time.time;
        t.localPosition = vStartPos;

        while(true)
        {
            // Doubling the elapsed time makes the fall last 0.5 s; at 0.25 s the factor is 0.5, so
            // y = 2.
            float fInterpolation = (Time.time - fStartTime) * 2;
            if ( fInterpolation >= 1)
            {
                fInterpolation = 1;
            }
            Vector3 vPos = Vector3.Lerp(vStartPos, vFinishtPos, fInterpolation);
            t.localPosition = vPos;
            if (fInterpolation >= 1)
            {
                break;
            }
            yield return null;
        }

        m_bIsAnimating = false;
    }  
}
