/*
 * Shows one randomly chosen child each time it is enabled and hides the rest; the children are
 * collected once in Awake.
 */
using UnityEngine;

public class RandomBG : MonoBehaviour
{
    GameObject[] m_pChildren;
    int m_iChildCount;
    void Awake()
    {
        m_iChildCount = transform.childCount;
        m_pChildren = new GameObject[m_iChildCount];
        for (int i = 0; i < m_iChildCount; ++i)
        {
            m_pChildren[i] = transform.GetChild(i).gameObject;
        }
    }

    void OnEnable()
    {
        // The integer Range excludes its upper bound, so with 3 children the index is 0, 1 or 2.
        int iChildIdx = UnityEngine.Random.Range(0, m_pChildren.Length);
        for (int i = 0; i < m_iChildCount; ++i)
        {
            m_pChildren[i].gameObject.SetActive(i == iChildIdx);
        }
    }
}
