/*
 * Base for platform selectors keyed by level: the first and next platforms are null here,
 * NextPlatform's outputs default to the origin and Far, and HasNext stays true.
 */
using UnityEngine;

public class PlatformSelector : MonoBehaviour
{
    public string level;

    public virtual void InitSelector() { }

    public virtual PlatformPosition FirstPlatform() { return null; }

    public virtual PlatformPosition NextPlatform(PlatformPosition platform, out Vector3 position, out Platform.Position pos, PlatformManager pManager) 
    {
        position = Vector3.zero;
        pos = Platform.Position.Far;

        return null;
    }

    public virtual bool HasNext() { return true; }
}
