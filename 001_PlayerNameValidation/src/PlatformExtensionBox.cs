/*
 * When a tagged object with a PowerUpsController enters the trigger, this reads the item's upgrade
 * level, or 0 if it is not an UpgradableItem, and then writes an error message to the log.
 */
using UnityEngine;

public class PlatformExtensionBox : MonoBehaviour
{
    public string targetTag;
    public string itemId;
    public int[] amounts;


    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag != targetTag) return;

        PowerUpsController powerUpsController = other.GetComponent<PowerUpsController>();
        if (powerUpsController)
        {
            UpgradableItem item = Inventory.GetItem(itemId) as UpgradableItem;
            int level = item ? item.Level : 0;

            Debug.LogError("IChanged something, them it wont work..");
        }
    }
}
