/*
 * Records the active flag of a transform and of every descendant when constructed, keyed by
 * instance ID, and Restore writes those flags back recursively. Objects added after construction
 * have no stored ID and are left as they are.
 */
using UnityEngine;
using System.Collections.Generic;

public class TransformChildrenState
{
    private Transform parent;
    private Dictionary<int, bool> states;

    public TransformChildrenState(Transform parent)
    {
        this.parent = parent;

        states = new Dictionary<int, bool>();
        Save(parent);
    }

    public void Restore()
    {
        Restore(parent);
    }

    private void Save(Transform tr)
    {
        states.Add(tr.GetInstanceID(), tr.gameObject.active);

        for (int i = 0; i < tr.childCount; i++)
        {
            Save(tr.GetChild(i));
        }
    }

    private void Restore(Transform tr)
    {
        if (states == null || states.Count == 0) return;

        bool active;

        // Children are restored even when the parent's own entry is missing.
        if (states.TryGetValue(tr.GetInstanceID(), out active))
        {
            tr.gameObject.active = active;
        }

        for (int i = 0; i < tr.childCount; i++)
        {
            Restore(tr.GetChild(i));
        }

    }

}
