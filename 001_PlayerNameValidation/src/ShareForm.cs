/*
 * Posts a feed share built from four editable fields and shows the outcome in a text label. Each
 * time the form is enabled, the label is hidden and every field is refilled with defaults, so
 * edits do not survive hiding the form.
 */
using UnityEngine;
using UnityEngine.UI;
using Solmevio.Trigger;
using Solmevio.Social.Facebook;

public class ShareForm : MonoBehaviour 
{
	[SerializeField]
	private InputField m_pContentUrl;
	[SerializeField]
	private InputField m_pContentTitle;
	[SerializeField]
	private InputField m_pContentDescripition;
	[SerializeField]
	private InputField m_pPictureUrl;
	[SerializeField]
	private Text m_pResultText;
	[SerializeField]
	private RenrenorFacebook m_pFacebook;

	protected void OnEnable()
	{
		m_pResultText.text = string.Empty;
		m_pResultText.gameObject.SetActive(false);
		m_pContentUrl.text = "http://studio.example/";
		m_pContentTitle.text = "Sample Studio";
		m_pContentDescripition.text = "We are a mobile game startup, founded in 2008 by professionals with more than 10 years of industry experience!";
		m_pPictureUrl.text = "http://studio.example/images/logo.png";
	}

	public void Share()
	{
		// The previous outcome is hidden before posting, so the label stays empty until
		// ShareCallback runs.
		m_pResultText.text = string.Empty;
		m_pResultText.gameObject.SetActive(false);
		m_pFacebook.PostFeed(
			m_pContentUrl.text,
			m_pContentTitle.text,
			m_pContentDescripition.text,
			m_pPictureUrl.text,
			ShareCallback,
			true,
			false
		);
	}

	private void ShareCallback (bool bCancelled, string sResult, string sError)
	{
		m_pResultText.gameObject.SetActive(true);
		// As in the invite form, an error wins over the cancel flag; only an error-free,
		// uncancelled reply logs the result.
		if (string.IsNullOrEmpty(sError))
		{
			if (!bCancelled)
			{
				m_pResultText.text = "Post compartilhado com sucesso!";
				Debug.Log("Share Result: " + sResult);
			}
			else
			{
				m_pResultText.text = "Post cancelado!";
			}
		}
		else
		{
			m_pResultText.text = "Ocorreu um erro: " + sError;
		}
	}
}
