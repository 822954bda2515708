/*
 * Holds the inspector-configured settings for one difficulty level: mode name, distance, speed
 * increase and spawn intervals. Its properties are read-only except Index.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Game/Core/Manager/Level")]
[System.Serializable]
public class Level : MonoBehaviour
{
    public string mode;
    public float distance;
    public float speedIncrease;
    public Range specialBoxInterval;
    public Range batteryInterval;
    public float elevatorInterval;

    /// <summary>
    /// Names of the difficulty modes. They are static fields rather than constants, so they can be
    /// reassigned at run time.
    /// </summary>
    public static string EASY = "Easy";
    public static string MEDIUM = "Medium";
    public static string HARD = "Hard";
    public static string EXTREME = "Extreme";

    private int index;

    public string Mode { get { return mode; } }
    public float Distance { get { return distance; } }
    public float SpeedIncrease { get { return speedIncrease; } }
    public int Index { set { index = value; } get { return index; } }
    public Range SpecialBoxInterval { get { return specialBoxInterval; } }
    public Range BatteryInterval { get { return batteryInterval; } }
    public float ElevatorInterval { get { return elevatorInterval; } }
}
