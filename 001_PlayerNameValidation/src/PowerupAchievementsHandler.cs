/*
 * While enabled, listens for the powerup level-added trigger and re-fires it under an event name
 * built from the powerup's enum name, with the item's current level as the value. Achievements
 * subscribed to that name can then track the level.
 */
using Solmevio.Trigger;
using UnityEngine;

public class PowerupAchievementsHandler : MonoBehaviour
{
    protected virtual void OnEnable()
    {
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnPowerupDataAddLevel, OnPowerupDataUpgrade);
    }

    protected virtual void OnDisable()
    {
        RenrenorTriggerManager.RemoveEvent(GAME_TRIGGER.OnPowerupDataAddLevel, OnPowerupDataUpgrade);
    }

    private void OnPowerupDataUpgrade(RenrenorTriggerEvent pEvent)
    {
        // Events that do not carry a powerup item as their first parameter are ignored.
        if(pEvent.HasParam<PowerupData.JsonSerializer.Item>(0))
        {
            PowerupData.JsonSerializer.Item pItem = pEvent.GetParam<PowerupData.JsonSerializer.Item>(0);
            // A powerup whose enum name is Shield produces the event "OnShieldPowerupAcquired".
            string sTriggerName = "On<PowerupName>PowerupAcquired".Replace("<PowerupName>", pItem.PowerupNameEnum.ToString());
            RenrenorTriggerManager.TriggerEvent(sTriggerName, pItem.CurrentLevel);
        }
    }
}
