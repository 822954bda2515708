/*
 * Lazily created singleton component that reapplies its targetFrameRate to
 * Application.targetFrameRate each frame whenever the two differ, so the rate set through
 * SetFrameRate is restored even if other code changes the global value.
 */
using UnityEngine;

public class DebugFrameRate : MonoBehaviour
{
    public int targetFrameRate = 60;
    public bool enable;

    public static DebugFrameRate m_pInstance;



    public void Update()
    {
        if (Application.targetFrameRate != targetFrameRate)
        {
            Application.targetFrameRate = targetFrameRate;
        }
    }

    public static DebugFrameRate GetInstance()
    {
        if(!Application.isPlaying)
        {
            // Outside play mode no instance is found or created, which turns both static setters
            // into no-ops.
            return null;
        }

        if(m_pInstance == null)
        {
            // Reuses a DebugFrameRate already in the scene before creating a new GameObject to
            // host one.
            m_pInstance = UnityEngine.Object.FindObjectOfType<DebugFrameRate>();
            if (m_pInstance == null)
            {
                m_pInstance = new GameObject("DebugFrameRate").AddComponent<DebugFrameRate>();
            }
        }

        return m_pInstance;
    }

    public static void SetFrameRate(int iFrameRate)
    {
        DebugFrameRate pInstance = DebugFrameRate.GetInstance();

        if (pInstance != null)
        {
            pInstance.enable = true;
            pInstance.targetFrameRate = iFrameRate;
        }
    }

    public static void SetEnabled(bool bEnabled)
    {

        if(DebugFrameRate.GetInstance() != null)
        {
            DebugFrameRate.GetInstance().enable = bEnabled;
        }
    }
}
