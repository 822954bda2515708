/*
 * Holds one interaction object type and a list of stored positions, exposes both through read-only
 * properties, and caches its transform on first access.
 */
using UnityEngine;
using System.Collections.Generic;

public class Draw : MonoBehaviour
{
    public Platform.InteractionObject objectsType;
    public Platform.InteractionObject Type
    {
        get
        {
            return objectsType;
        }
    }

    [SerializeField]
    public List<Vector3> StoredPositions;
    public List<Vector3> Positions
    {
    	get
    	{
        	// Hands out the list itself rather than a copy, so changes made through this property
        	// alter the stored data.
        	return StoredPositions;
    	}
    }

    protected Transform _cachedTransform;
    public Transform cachedTransform 
    {
        get 
        { 
            if (_cachedTransform == null)
            {
                _cachedTransform = transform;
            }
            return _cachedTransform; 
        }
    }

    void Awake()
    {
    }
}
