/*
 * Represents one selectable language: stores the language, shows its localized name on the label
 * and toggles a selection sprite.
 */
using UnityEngine;
using Solmevio.Utils;
using Solmevio.Localization;

public class UIViewLanguageOption : AutoReferenceMonoBehaviour
{
    [SerializeField]
    protected UILabel m_labelTitle;

    [SerializeField]
    protected UISprite m_spriteSelected;

    protected Lokaki.LANGUAGES m_eLanguage;
    
    public void SetLanguageType(Lokaki.LANGUAGES eLanguage)
    {
        m_eLanguage = eLanguage;
       
        string sLanguage = Lokaki.GetEnumLokakiText(eLanguage);
        
        if (m_labelTitle != null)
        {
            m_labelTitle.text = sLanguage; 
        }
        
        // Renaming the object with the language name tells option instances apart in the
        // hierarchy.
        gameObject.name = "LanguageOptionView: " + sLanguage;
    }

    public Lokaki.LANGUAGES GetLanguageType()
    {
        return m_eLanguage;
    }

    /// <summary>
    /// Only shows or hides the marker sprite; the stored language is unaffected.
    /// </summary>
    public void SetSelected(bool bSelected)
    {
        if (m_spriteSelected != null)
        {
            m_spriteSelected.gameObject.SetActive(bSelected);
        }
    }
}
