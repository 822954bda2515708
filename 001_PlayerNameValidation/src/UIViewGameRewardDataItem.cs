/*
 * Shows one reward item through one of two child views: a power-up view for PowerUpName rewards or
 * a currency view for SHOP_ITEM_CURRENCY rewards. SetRewardDataItem fills the matching view and
 * uses a content switch built from both views to show that one.
 */
using UnityEngine;
using Solmevio.Componentes;
using Solmevio.Localization;
using Solmevio.Utils;

public class UIViewGameRewardDataItem : AutoReferenceMonoBehaviour
{
    [SerializeField]
    protected UIViewPowerupItem m_pPowerupItemView;

    [SerializeField]
    protected UIViewCurrency m_pUICurrencyView;

    protected RenrenorContentSwitch m_pContentSwitch;
    protected GameRewardDataItem m_pRewardDataItem;   

    public void SetRewardDataItem(GameRewardDataItem pRewardDataItem)
    {
        m_pRewardDataItem = pRewardDataItem;
        
        // A null item is stored but both views keep their current state.
        if (pRewardDataItem != null)
        {
            //Enable only one view
            Component pViewActive = null;

            if (pRewardDataItem.IsRewardType<PowerUpName>())
            {
                pViewActive = m_pPowerupItemView;

                if (m_pPowerupItemView != null)
                {
                    m_pPowerupItemView.SetRewardDataItem(pRewardDataItem);
                }
            }
            else if (pRewardDataItem.IsRewardType<SHOP_ITEM_CURRENCY>())
            {
                pViewActive = m_pUICurrencyView;

                if (m_pUICurrencyView != null)
                {
                    m_pUICurrencyView.SetRewardDataItem(pRewardDataItem);
                }
            }

            // A reward of neither type leaves pViewActive null, which is what the switch receives.
            GetContentSwitch().SetEnabled(pViewActive);
        }
    }

    public GameRewardDataItem GetRewardDataItem()
    {
        return m_pRewardDataItem;
    }

    /// <summary>
    /// Built on first use from the two child views.
    /// </summary>
    public RenrenorContentSwitch GetContentSwitch()
    {
        if (m_pContentSwitch == null)
        {
            m_pContentSwitch = new RenrenorContentSwitch();
            m_pContentSwitch.Add(m_pPowerupItemView);
            m_pContentSwitch.Add(m_pUICurrencyView);
        }

        return m_pContentSwitch;
    }
}
