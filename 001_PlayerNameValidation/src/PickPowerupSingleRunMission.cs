/*
 * Counts pickups of one configured power-up type, but only within a single run. The count restarts
 * when a normal-mode game begins and is discarded at game over unless the target was reached.
 * Game-cycle and power-up events are subscribed only while the component is enabled, and
 * completion disables it, which ends those subscriptions. FromHashtable reads the type from
 * parameter1 and the target from parameter2.
 */
using System.Collections;
using Solmevio.Trigger;
using Solmevio.Utils;
using Solmevio.Utils.Extensions;

/// <summary>
/// Save and Restore are inherited, so PowerupsObtained is not written to Data; only Percentage, the
/// flags and the reward JSON are.
/// </summary>
public class PickPowerupSingleRunMission : Mission {
    private const string POWERUP_OBTAINED_ATTRIBUTE = "PowerupsObtained";
    private const string FIRST_PARAMETER = "parameter1";
    private const string SECOND_PARAMETER = "parameter2";

    public PowerUpName PowerupName { get; set; }
    public int PowerupsToObtain { get; set; }
    public int PowerupsObtained { get; set; }

    public override MissionType MissionNameJson { get { return MissionType.PickPowerupSingleRun; } }
    
    protected virtual void OnEnable() {
        GameCycle.OnGameInit += OnGameInit;
        GameCycle.OnGameOver += OnGameOver;    
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnPowerupAcquired, OnPowerupAcquired);
    }

    protected virtual void OnDisable() {
        GameCycle.OnGameInit -= OnGameInit;
        GameCycle.OnGameOver -= OnGameOver;    
        RenrenorTriggerManager.RemoveEvent(this);
    }

    private void OnGameInit(GameMode eMode) {
        // Other game modes leave the current count untouched.
        if (eMode != GameMode.NORMAL) {
            return;
        }
        
        ResetData();
    }

    private void OnGameOver() {
        // A completed mission keeps its full progress, while the partial count of any other run is
        // thrown away.
        if (!completed) {
            ResetData();
        }
    }

    public override void ResetData() {
        base.ResetData();

        PowerupsObtained = 0;
    }
    
    private void OnPowerupAcquired(RenrenorTriggerEvent pEvent) {
        if (pEvent.HasParam<PowerUpName>(0)) {
            PowerUpName powerUpName = pEvent.GetParam<PowerUpName>(0);

            if (powerUpName == PowerupName) {
                PowerupsObtained++;
                // Example: with a target of 3, the first matching pickup in a run gives about 0.33
                // and a partial report. The third gives 1.0 and calls OnCompleted.
                Percentage = (float)PowerupsObtained / (float)PowerupsToObtain; 

                if (Percentage < 1f) {
                    OnPartialCompleted();
                } else {
                    OnCompleted();
                }
            }
        }
    }

    protected override string GetDescription ()
    {
        string description = base.GetDescription ();
        string powerupName = GameUtility.GetPowerupName(PowerupName);
        description = description.Replace("<parameter1>", powerupName);
        description = description.Replace("<parameter2>", RenrenorGeneralUtility.ThousandFormat(PowerupsToObtain));
        
        return description;
    }
    
    public override void FromHashtable(Hashtable pHash) {
        base.FromHashtable(pHash);

        if (pHash.ContainsKey(FIRST_PARAMETER)) {
            PowerupName = pHash[FIRST_PARAMETER].ToString().ParseEnum<PowerUpName>();
        }
        
        int powerupsToObtain = 0;
        if (pHash.ContainsKey(SECOND_PARAMETER) && int.TryParse(pHash[SECOND_PARAMETER].ToString(), out powerupsToObtain)) {
            PowerupsToObtain = powerupsToObtain;
        }
    }

    public override Hashtable ToHashtable() {
        Hashtable hash = base.ToHashtable();

        hash.Add(FIRST_PARAMETER, PowerupName);
        hash.Add(SECOND_PARAMETER, PowerupsToObtain);

        return hash;
    }
}
