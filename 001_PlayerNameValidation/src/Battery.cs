/*
 * When a collider with the target tag and a Charge component enters the trigger, this adds amount
 * to that Charge, raises OnBatteryCollected if it has listeners, and then notifies GameManager.
 */
using System;
using UnityEngine;

public class Battery : MonoBehaviour
{
    public string targetTag;

    public float amount;

    public event Action OnBatteryCollected;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag != targetTag) return;

        Charge charge = other.gameObject.GetComponent<Charge>();
        if (!charge) return;

        charge.OnCharge(amount);

        if (OnBatteryCollected != null)
        {
            OnBatteryCollected();
        }

        GameManager.BatteryCollected();
    }
}
