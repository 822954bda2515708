/*
 * When a tagged object with a PowerUpsController enters the trigger, this reads the item's upgrade
 * level, or 0 if it is not an UpgradableItem, and fires the SecondChance power-up.
 */
using UnityEngine;

public class DashOnTrigger : MonoBehaviour
{
    public string targetTag;

    public string itemId;
    public float[] distances;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag != targetTag) return;

        PowerUpsController powerUpsController = other.GetComponent<PowerUpsController>();
        if (powerUpsController)
        {
            UpgradableItem item = Inventory.GetItem(itemId) as UpgradableItem;
            int level = item ? item.Level : 0;

            powerUpsController.UsePowerup(PowerUpName.SecondChance);
        }
    }
}
