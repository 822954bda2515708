/*
 * Shows one Facebook user's name and photo, and goes back to its starting values whenever a logout
 * event fires. The name is set at once, while the photo downloads in a coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Solmevio.Trigger;
using Solmevio.Social.Facebook;

public class RenrenorFbUserDataUI : MonoBehaviour
{
	private const string DEBUG_TITLE = "[RenrenorFbProfileTest]: ";

	[SerializeField]
	private Image m_pProfileImage;
	[SerializeField]
	private Text m_pProfileName;

	private Sprite m_pDefaultSprite;
	private string m_sDefaultName;
	private bool m_bIsLoggedIn;

	protected virtual void OnValidate()
	{
		// Editor-time fallback: an unassigned reference takes the first matching component on this
		// object or its children.
		if (m_pProfileImage == null)
		{
			m_pProfileImage = GetComponentInChildren<Image>();
		}

		if (m_pProfileName == null)
		{
			m_pProfileName = GetComponentInChildren<Text>();
		}
	}

	protected virtual void Awake()
	{
		// Whatever the prefab shows at Awake becomes the logout default, so both references must
		// be set by then.
		m_pDefaultSprite = m_pProfileImage.sprite;
		m_sDefaultName = m_pProfileName.text;

		RenrenorTriggerManager.AddEvent("OKTLIB_ON_FB_LOGOUT", OnFbLogout);
	}

	protected virtual void OnDestroy()
	{
		RenrenorTriggerManager.RemoveEvent("OKTLIB_ON_FB_LOGOUT", OnFbLogout);
	}

	public void SetFBUserData(FBUserData pFbUserData)
	{
		m_pProfileName.text = pFbUserData.name;

		// StartCoroutine needs an active GameObject. Each call starts its own download, and
		// whichever download finishes last sets the sprite.
		StartCoroutine(DownloadFBUserPhoto(pFbUserData.url));
	}

	private IEnumerator DownloadFBUserPhoto(string sPhotoUrl)
	{
		WWW pPhotoRequest = new WWW(sPhotoUrl);
		yield return pPhotoRequest;

		// On failure the current sprite is left in place.
		if (string.IsNullOrEmpty(pPhotoRequest.error) && pPhotoRequest.texture != null)
		{
			Texture2D pPhotoTexture = pPhotoRequest.texture;
			// The sprite covers the whole texture, with its pivot at the centre.
			Sprite pPhotoSprite = Sprite.Create(pPhotoTexture, new Rect(0f, 0f, pPhotoTexture.width, pPhotoTexture.height), new Vector2(0.5f, 0.5f));
			m_pProfileImage.sprite = pPhotoSprite;
		}
		else
		{
			Debug.LogError(DEBUG_TITLE + "Failed to retrieve User Data from the Player. Error: " + pPhotoRequest.error);
		}
	}

	private void OnFbLogout(RenrenorTriggerEvent pEvent)
	{
		m_pProfileImage.sprite = m_pDefaultSprite;
		m_pProfileName.text = m_sDefaultName;
	}
}
