/*
 * Fills a collectable row with its localized title and description, a locked or unlocked icon
 * sprite taken from server defs, and a button that is enabled only when the collectable is
 * completed. Load ignores null and keeps the previous collectable. Clicking the icon passes the
 * collectable to the info popup and opens it.
 */
using UnityEngine;

public class UIViewCollectable : Solmevio.Utils.AutoReferenceMonoBehaviour
{
	public const string LOCKED = "sprite-icon-locked";
	public const string UNLOCKED = "sprite-icon-checkin";

	[SerializeField]
	private UIRenrenorLabel m_pTitleLabel;
	[SerializeField]
	private UIRenrenorLabel m_pDescriptionLabel;
	[SerializeField]
	private UIRenrenorSprite m_pIconSprite;
	[SerializeField]
	private UIRenrenorButton m_pButton;

	private Collectable m_pCollectable;
	
	public void Load(Collectable pCollectable)
	{
		if (pCollectable != null)
		{
			m_pCollectable = pCollectable;

			UpdateInfo();
		}
	}

	private void UpdateInfo()
	{
		if (m_pCollectable != null)
		{
			if (m_pTitleLabel != null)
			{
				m_pTitleLabel.text = m_pCollectable.LocalizedTitle;
			}

			if (m_pDescriptionLabel != null)
			{
				m_pDescriptionLabel.text = m_pCollectable.LocalizedDescription;
			}

			if (m_pIconSprite != null)
			{
				if (m_pCollectable.Completed)
				{
					m_pIconSprite.spriteName = GameServerDefs.GetData().GetCollectableUnlockedSprite();
				}
				else
				{
					m_pIconSprite.spriteName = GameServerDefs.GetData().GetCollectableLockedSprite();
				}
			}

			if (m_pButton != null)
			{
				m_pButton.isEnabled = m_pCollectable.Completed;
			}

			// Priority is zero-padded to two digits, so 7 gives "[07 - UIViewCollectable] Title";
			// three-digit priorities stay as they are.
			string pad = m_pCollectable.Priority.ToString().PadLeft(2, '0');
            gameObject.name = "[" + pad + " - UIViewCollectable] " + m_pCollectable.LocalizedTitle;
		}
	}

	public void OnClickIcon()
	{
		CollectableInfoPopup pPopup = UIPopupManager.GetPopup<CollectableInfoPopup>(false);
		// Nothing opens if the popup isn't found or no collectable has been loaded.
		if (pPopup != null && m_pCollectable != null)
		{
			pPopup.SetData(m_pCollectable);
			pPopup.Open();
		}
	}
}
