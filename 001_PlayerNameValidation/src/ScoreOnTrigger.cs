/*
 * When a collider with the target tag enters, fires the Collected_Coins_Event trigger carrying the
 * score and item type, which defaults to soft currency.
 */
using Solmevio.Trigger;
using UnityEngine;

public class ScoreOnTrigger : MonoBehaviour
{
    public string targetTag;

    public ITEM_TYPE ItemType = ITEM_TYPE.SoftCurrency;

    public int score;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag != targetTag) return;
        RenrenorTriggerManager.TriggerEvent("Collected_Coins_Event", new object[] { score, ItemType });
    }
}
