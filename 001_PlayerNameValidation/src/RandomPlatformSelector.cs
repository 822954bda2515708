/*
 * A PlatformSelector subclass that adds nothing, so it keeps the base's empty selection.
 */
using UnityEngine;
using Solmevio.Patterns;
using Solmevio.Utils;
using Solmevio.PlayerSegmentSystem;

public class RandomPlatformSelector : PlatformSelector
{
}
