/*
 * Collection card type for soundtracks that adds nothing to CollectableInfo.
 */
using UnityEngine;

public class SoundtrackCollectableInfo : CollectableInfo 
{
}
