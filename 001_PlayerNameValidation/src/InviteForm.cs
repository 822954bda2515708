/*
 * Sends an app invite built from two editable URL fields and shows the outcome in a text label.
 * Each time the form is enabled, the label is hidden and both fields are refilled with default
 * URLs.
 */
using UnityEngine;
using UnityEngine.UI;
using Solmevio.Trigger;
using Solmevio.Social.Facebook;

public class InviteForm : MonoBehaviour 
{
	[SerializeField]
	private InputField m_pAppLinkUrl;
	[SerializeField]
	private InputField m_pAppImageUrl;
	[SerializeField]
	private Text m_pResultText;
	[SerializeField]
	private RenrenorFacebook m_pFacebook;

	protected void OnEnable()
	{
		m_pResultText.text = string.Empty;
		m_pResultText.gameObject.SetActive(false);
		m_pAppLinkUrl.text = "https://fb.me/APP_LINK_ID";
		m_pAppImageUrl.text = "https://lh3.googleusercontent.com/APP_IMAGE_ID";
	}

	public void Invite()
	{
		m_pFacebook.AppInvite(
			m_pAppLinkUrl.text,
			m_pAppImageUrl.text,
			AppInviteCallback
		);
	}

	private void AppInviteCallback(bool bCancelled, string sResult, string sError)
	{
		m_pResultText.gameObject.SetActive(true);
		// A non-empty error wins over the cancel flag, and only an error-free, uncancelled reply
		// logs the result. The previous outcome stays visible until this callback replaces it.
		if (string.IsNullOrEmpty(sError))
		{
			if (!bCancelled)
			{
				m_pResultText.text = "Convite enviado com sucesso!";
				Debug.Log("Invite Result: " + sResult);
			}
			else
			{
				m_pResultText.text = "Convite cancelado!";
			}
		}
		else
		{
			m_pResultText.text = "Ocorreu um erro: " + sError;
		}
	}
}
