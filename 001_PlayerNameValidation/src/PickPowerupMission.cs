/*
 * Tracks pickups of one configured power-up type across runs and completes once the count reaches
 * the target. FromHashtable sets the type from parameter1 and the target from parameter2. While
 * the component is enabled, each OnPowerupAcquired trigger updates the count and Percentage and
 * reports partial or full completion through the base class. Save and Restore carry the count
 * between sessions as a string attribute, and ResetData sets it back to zero.
 */
using System.Collections;
using System.Collections.Generic;
using Solmevio.Trigger;
using Solmevio.Utils;
using Solmevio.Utils.Extensions;

public class PickPowerupMission : Mission {
    private const string POWERUP_OBTAINED_ATTRIBUTE = "PowerupsObtained";
    private const string FIRST_PARAMETER = "parameter1";
    private const string SECOND_PARAMETER = "parameter2";

    public PowerUpName PowerupName { get; set; }
    public int PowerupsToObtain { get; set; }
    public int PowerupsObtained { get; set; }

    private int m_iPowerupsObtained;

    public override MissionType MissionNameJson { get { return MissionType.PickPowerup; } }
    
    protected virtual void OnEnable() {
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnPowerupAcquired, OnPowerupAcquired);
    }

    protected virtual void OnDisable() {
        RenrenorTriggerManager.RemoveEvent(this);
    }

    public override void Init () {
        base.Init ();
        // Recomputes progress from a count already set, so a count of 2 against a target of 8
        // gives 0.25 instead of the 0 that base.Init leaves.
        Percentage = (float)PowerupsObtained / (float)PowerupsToObtain; 
    }

    private void OnPowerupAcquired(RenrenorTriggerEvent pEvent) {
        if (pEvent.HasParam<PowerUpName>(0)) {
            PowerUpName powerUpName = pEvent.GetParam<PowerUpName>(0);

            if (powerUpName == PowerupName) {
                PowerupsObtained++;
                Percentage = (float)PowerupsObtained / (float)PowerupsToObtain; 

                // Example: with a target of 5, the third matching pickup gives 0.6 and a partial
                // report. The fifth gives 1.0 and calls OnCompleted, which disables the component
                // so that OnDisable runs RemoveEvent.
                if (Percentage < 1f) {
                    OnPartialCompleted();
                } else {
                    OnCompleted();
                }
            }
        }
    }

    public override void ResetData() {
        base.ResetData();

        PowerupsObtained = 0;
    }

    protected override string GetDescription ()
    {
        string description = base.GetDescription ();
        string powerupName = GameUtility.GetPowerupName(PowerupName);
        description = description.Replace("<parameter1>", powerupName);
        description = description.Replace("<parameter2>", RenrenorGeneralUtility.ThousandFormat(PowerupsToObtain));

        return description;
    }
    
    public override Data Save() {
        // The count is written as text under the PowerupsObtained key, and Restore parses that
        // same key back.
        Dictionary<string, string> attributes = new Dictionary<string, string>() { { POWERUP_OBTAINED_ATTRIBUTE, PowerupsObtained.ToString () } };
        return new Data(id, completed, Percentage, m_sRewardDataJson, m_bRewardCollected, attributes);
    }

    public override void Restore(Data data) {
        base.Restore(data);

        int powerupsObtained = 0;
        
        // A missing or unparsable attribute leaves PowerupsObtained at its current value instead
        // of zeroing it.
        if (data.Attributes.ContainsKey(POWERUP_OBTAINED_ATTRIBUTE) && int.TryParse(data.Attributes[POWERUP_OBTAINED_ATTRIBUTE], out powerupsObtained)) {
            PowerupsObtained = powerupsObtained;
        }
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

        // Hashtable.Add throws on a duplicate key, so base.ToHashtable must not add these keys
        // too. The enum is stored as a value, and FromHashtable reads it back through ToString and
        // ParseEnum.
        hash.Add(FIRST_PARAMETER, PowerupName);
        hash.Add(SECOND_PARAMETER, PowerupsToObtain);

        return hash;
    }
}
