/*
 * Completes when a single distance value reported by GameManager.OnDistanceUpdated reaches the
 * Distance read from parameter1, and reports partial progress while the value is below it.
 */
using System.Collections;
using Solmevio.Utils;

public class Sprint : Mission {

    private const string FIRST_PARAMETER = "parameter1";

    public int Distance { get; set; }

    public override MissionType MissionNameJson { get { return MissionType.Sprint; } }

    private void OnEnable() {
        GameManager.OnDistanceUpdated += OnPlayerDistanceUpdated;
    }

    private void OnDisable() {
        GameManager.OnDistanceUpdated -= OnPlayerDistanceUpdated;
    }

    private void OnPlayerDistanceUpdated(int gameDistance) {
        // The guard stops further updates after completion. OnCompleted also disables the
        // component, which removes the handler in OnDisable.
        if (!completed) {
            // Example: with a Distance of 1000, a reported 400 gives 0.4 and a partial report. A
            // value of 1000 or more calls OnCompleted, which sets Percentage to exactly 1.
            Percentage = (float)gameDistance / (float)Distance;

            if (Percentage < 1f) {
                OnPartialCompleted();
            } else {
                OnCompleted();
            }
        }
    }

    protected override string GetDescription ()
    {
        string description = base.GetDescription ();
        string sDistance = RenrenorGeneralUtility.ThousandFormat(Distance);
        description = description.Replace("<parameter1>", sDistance);
        
        return description;
    }

    #region SERIALIZATION

    public override void FromHashtable(Hashtable pHash) {
        base.FromHashtable(pHash);

        int iValue;

        if (pHash.ContainsKey(FIRST_PARAMETER) && int.TryParse(pHash[FIRST_PARAMETER].ToString(), out iValue)) {
            Distance = iValue;
        }
    }

    /// <summary>
    /// Serializes data to a Hashtable.
    /// </summary>
    /// <returns>Serialized data</returns>
    public override Hashtable ToHashtable() {
        Hashtable hash = base.ToHashtable();

        hash.Add(FIRST_PARAMETER, this.Distance);

        return hash;
    }
    #endregion

    /// <summary>
    /// Adds nothing to the base reset, which clears progress, completion and the reward-collected
    /// flag.
    /// </summary>
    public override void ResetData()
    {
        base.ResetData();
    }
}
