/*
 * Tracks cumulative distance toward TotalRunToAchieve, which is read from parameter1. Init,
 * Restore and ResetData each take a baseline from Profile.TotalRun and set Percentage from it.
 * While the component is enabled, each distance update adds the current run's distance to that
 * baseline and reports partial or full completion.
 */
using System.Collections;
using Solmevio.Utils;

public class ProfessionalRunner : Mission {

    private const string DISTANCE_ATTRIBUTE = "Distance";
    private const string FIRST_PARAMETER = "parameter1";

    public int TotalRun { get; private set; }
	public int TotalRunToAchieve { get; set; }

    public override MissionType MissionNameJson { get { return MissionType.ProfessionalRunner; } }

    private void OnEnable() {
        GameManager.OnDistanceUpdated += OnPlayerDistanceUpdated;
    }

    private void OnDisable() {
        GameManager.OnDistanceUpdated -= OnPlayerDistanceUpdated;
    }

    public override void Init()
    {
        base.Init();
        TotalRun = Profile.TotalRun;
        UpdatePercentage(TotalRun);
    }

    private void OnPlayerDistanceUpdated(int iCurrentRunDistance) {
        // TotalRun is not advanced here, so every update in a run is measured from the same
        // baseline. Example: with a baseline of 8000 and a goal of 10000, a run distance of 1500
        // gives 0.95 and a partial report, and 2000 gives 1.0 and calls OnCompleted.
        int iTotalRunDistance = TotalRun + iCurrentRunDistance;
        UpdatePercentage(iTotalRunDistance);

        if (Percentage < 1f) {
            OnPartialCompleted();
        } else {
            OnCompleted();
        }
    }

    protected override string GetDescription ()
    {
        string description = base.GetDescription ();
        string iTotalRunToAchieve = RenrenorGeneralUtility.ThousandFormat(TotalRunToAchieve);
        description = description.Replace("<parameter1>", iTotalRunToAchieve);

        return description;
    }

    public override void Restore(Data data) {
        base.Restore(data);
        // Progress comes from the profile total, not from the saved Percentage that base.Restore
        // has just set.
        TotalRun = Profile.TotalRun;
        UpdatePercentage(TotalRun);
    }
    
    public override void ResetData() {
        base.ResetData ();
        TotalRun = Profile.TotalRun;
        UpdatePercentage(TotalRun);
    }

    private void UpdatePercentage(int iTotalRun) {
        // With a goal of 0, Percentage is left as it was instead of being computed by a division.
        if (TotalRunToAchieve != 0)
            Percentage = (float) (iTotalRun) / (float) TotalRunToAchieve;
    }
    
    #region SERIALIZATION
    
    public override void FromHashtable(Hashtable pHash) {
        base.FromHashtable(pHash);

        int iValueToAchieve;

        if (pHash.ContainsKey(FIRST_PARAMETER) && int.TryParse(pHash[FIRST_PARAMETER].ToString(), out iValueToAchieve))  {
            TotalRunToAchieve = iValueToAchieve;
        }
    }

    public override Hashtable ToHashtable() {
        Hashtable hash = base.ToHashtable();

        hash.Add(FIRST_PARAMETER, this.TotalRunToAchieve);

        return hash;
    }

    #endregion
}
