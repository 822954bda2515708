/*
 * Holds a title and an icon set in the inspector, exposed read-only.
 */
using UnityEngine;

public class MissionGroup : MonoBehaviour {
    public string title;
    public string icon;

    public string Title { get { return title; } }
    public string Icon { get { return icon; } }
}
