/*
 * Button that hides the ad system's banner; polling every frame keeps it clickable only while a
 * banner is showing.
 */
using UnityEngine;
using UnityEngine.UI;
using Solmevio.AdSystem;

public class HideBannerButton : MonoBehaviour
{
    [SerializeField]
    private RenrenorAdSystem m_pAdSystem = null;
    [SerializeField]
    private Button m_pButton = null;

    protected virtual void Start()
    {
        // Replaces any serialized Button with the one on this GameObject.
        m_pButton = this.GetComponent<Button>();
        m_pButton.onClick.AddListener(OnClick);
    }

    protected virtual void Update()
    {
        m_pButton.interactable = m_pAdSystem.IsShowingBanner();
    }

    private void OnClick()
    {
        m_pAdSystem.HideBanner();
    }
}
