/*
 * Store item view that records its shop item data and powerup item and forwards each to the inner
 * shopping item view when one is assigned. The getters return the values stored here, which are
 * kept even when no inner view exists.
 */
using UnityEngine;
using Solmevio.Utils;

public class UIViewStoreItem : AutoReferenceMonoBehaviour
{

    //----------------------------------------------
    // Fields
    //----------------------------------------------
    [SerializeField] protected UIViewShopingItem    m_pShopingItem;
    protected Transform                             m_tTitle;
    protected ShopItemData                          m_pShopItemData;
    protected PowerupDataManager.PowerupItem        m_pPowerupItem;


    public void SetShopItemData(ShopItemData pShopItemData)
    {
        m_pShopItemData = pShopItemData;

        if(m_pShopingItem != null)
        {
            m_pShopingItem.SetShopItemData(pShopItemData);
        }
    }

    public ShopItemData GetShopItemData()
    {
        return m_pShopItemData;
    }

    public void SetPowerupItem(PowerupDataManager.PowerupItem pPowerupItem)
    {
        m_pPowerupItem = pPowerupItem;

        // texture it
        if (m_pShopingItem != null)
        {
            m_pShopingItem.SetPowerupItem(pPowerupItem);
        }
    }

    public PowerupDataManager.PowerupItem GetPowerupItem()
    {
        return m_pPowerupItem;
    }

}
