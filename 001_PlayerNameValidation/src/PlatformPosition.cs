/*
 * Base class for a platform segment, holding its floor variants and begin/end markers. Created
 * numbers the segment, passes the ignore-spots flag to each floor's interaction, activates only
 * the floor for the requested theme, and raises OnCreated, which PlatformInteraction answers by
 * spawning objects. Despawn reverses this floor by floor before calling back. The geometry helpers
 * turn the markers into world positions and sizes, falling back to zero when either marker is
 * missing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Solmevio.Editors;
using System;
using Solmevio.Patterns;
using MovementEffects;
#pragma warning disable 0649   

public class PlatformPosition : MonoBehaviour, IEditorSerializable
{
    public string PlatformName;
    public Platform.Position position;
    public Transform begin;
    public Transform end;
    public Platform.Floor CurrentFloor;
    public Platform.Size CurrentSize;
    public PlatformFloor[] PlatformFloors;

    public bool m_IgnoreSpots;

    private List<Transform> BoardPoints;   

    private int m_iIndex;
    private bool m_bObjectEnabled = false;

    public event System.Action OnCreated;
    public Platform.Position Position
    {
        get
        {
            return position;
        }
        set
        {
            position = value;
        }
    }

    public virtual void Start()
    {
    }

    protected virtual void Awake()
    {
    }

    public void OnEnable()
    {
        m_bObjectEnabled = true;
    }

    public void OnDestroy()
    {
        m_bObjectEnabled = false;
    }

    //PUBLIC FUNCTIONS

    public bool HasFloorType(Platform.Floor eFloor)
    {
        foreach (var go in PlatformFloors)
        {
            if (go.floor == eFloor)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Static, so the count runs across all platforms. A restart resets it, so the next segment
    /// gets index 0, then 1, 2 and so on.
    /// </summary>
    static int m_IndexCounter = 0;

    public PlatformFloor GetCurrentFloor()
    {
        foreach (var go in PlatformFloors)
        {
            // Returns the first floor that is active and enabled, or null if there is none.
            if (go.isActiveAndEnabled)
            {
                return go;
            }
        }
        return null;
    }

    public virtual void Created(Platform.Floor eFloor, bool bHasChanged , bool bRestarted = false)
    {
        if (bRestarted)
        {
            m_IndexCounter = 0;
        }

        PlatformIndex = m_IndexCounter++;

        foreach (PlatformFloor go in PlatformFloors)
        {
            // The flag is copied before OnCreated fires, so PlatformInteraction.Spawn reads the
            // right value when the event starts it.
            go.platformInteraction.m_IgnoreSpots = m_IgnoreSpots;
            go.SetFloorActive(go.floor == eFloor);
        }

        if (OnCreated != null)
        {
            OnCreated();
        }
        // Set after the event; the spawn coroutines wait a frame before reading it, so they see
        // the new floor.
        CurrentFloor = eFloor;
    }

    public void Despawn(Action pOnFinishDespawn)
    {
        StartCoroutine(DespawnPlatform(pOnFinishDespawn));
    }

    IEnumerator DespawnPlatform(Action pOnFinishDespawn)
    {
        // Floors are handled one after another, each despawn finishing before the next starts, and
        // the callback runs only after all of them.
        foreach (PlatformFloor pFloor in PlatformFloors)
        {
            if (pFloor.isActiveAndEnabled)
            {
                yield return StartCoroutine(pFloor.platformInteraction.Despawn());
            }
        }

        if (pOnFinishDespawn != null)
        {
            pOnFinishDespawn();
        }
    }
   
    public Vector3 WorldEnd()
    {
        if (!begin || !end)
        {
            return Vector3.zero;
        }
        return end.position;
    }

    public Vector3 WorldBegin()
    {
        if (!begin || !end)
        {
            return Vector3.zero;
        }
        return begin.position;
    }

    public float Height()
    {
        if (!begin || !end)
        {
            return 0f;
        }
        // Uses local positions: for example, begin y 0 and end y 4 give 4. The result is negative
        // if end lies below begin.
        return end.localPosition.y - begin.localPosition.y;
    }

    public float Width()
    {
        if (!begin || !end)
        {
            return 0f;
        }
        return end.localPosition.x - begin.localPosition.x;
    }

    public Vector3 PositionFromBeginning(Vector3 point)
    {
        if (!begin || !end)
        {
            return Vector3.zero;
        }

        return new Vector3(point.x - begin.localPosition.x, point.y - begin.localPosition.y, point.z);
    }

    public Vector3 ReSpawnPosition()
    {
        Vector3 vectorBegin = WorldBegin();
        // Moves 10% of the width along x and 3 units up. Begin at (50, 0, 0) with width 40 gives
        // (54, 3, 0); with a marker missing the result is (0, 3, 0).
        vectorBegin.x += Width() * .1f;
        vectorBegin.y += 3f;
        return vectorBegin;
    }

    protected GameObject _cachedGameObject;
    public GameObject cachedGameObject
    {
        get
        {
            if (_cachedGameObject == null)
            {
                _cachedGameObject = gameObject;
            }
            return _cachedGameObject;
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

    public List<Transform> queryBoardTransformsList
    {
        get
        {
            if (BoardPoints == null)
            {
                BoardPoints = new List<Transform>();
                // Collects every child of begin's parent, begin and end included, only once;
                // children added later are not picked up.
                Transform parent = begin.parent;
                for (int i = 0; i < parent.childCount; i++)
                {
                    BoardPoints.Add(parent.GetChild(i));
                }
                BoardPoints.Sort(queryBoardTransformListSorter);
            }
            return BoardPoints;
        }
    }

    private static Comparison<Transform> queryBoardTransformListSorter =
             delegate (Transform x, Transform y)
             {
                 // Ordered by name with String.Compare, which compares character by character, so
                 // Point10 sorts before Point2.
                 return System.String.Compare(x.name, y.name);
             };

    public int PlatformIndex
    {
        get
        {
            return m_iIndex;
        }
        set
        {
            m_iIndex = value;
        }
    }

    public bool IsMod(Platform.Floor[] eFloors)
    {
        // A null array means no restriction and matches any floor; an empty array matches none.
        if(eFloors == null)
        {
            return true;
        }
        for (int i = 0; i < eFloors.Length; ++i)
        {
            if (eFloors[i] == CurrentFloor)
            {
                return true;
            }
        }
        return false;
    }

    public virtual void SetPlayerPosition(Transform pPlayer)
    {
        pPlayer.position = cachedTransform.position;
    }

    //------------------------------------------------------

    public void SerializeInEditor()
    {
        // Passing true also includes floors on inactive children.
        PlatformFloors = gameObject.GetComponentsInChildren<PlatformFloor>(true);
    }
}
