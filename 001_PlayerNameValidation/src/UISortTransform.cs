/*
 * Runs in edit mode as well as play mode and, through UpdateOrder, sets each child's sibling index
 * to its position in the UITable's GetChildList, so the Transform hierarchy follows the table's
 * order.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UISortTransform : MonoBehaviour
{
    //----------------------------------------------
    // Fields
    //----------------------------------------------

    public UITable m_pTable;


    protected void Reset()
    {
        // When the component is added or reset in the editor, the table is taken from the same
        // GameObject.
        m_pTable = GetComponent<UITable>();
    }


    protected void UpdateOrder()
    {

        List<Transform> listChilds = null;
        if(m_pTable != null)
        {
            listChilds = m_pTable.GetChildList();
        }

        if(listChilds != null)
        {
            for(int i = 0; i < listChilds.Count; i++)
            {
                listChilds[i].SetSiblingIndex(i);
            }
        }
        
    }
}
