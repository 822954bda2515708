/*
 * Routes share requests for SMS, email, Facebook, Twitter and WhatsApp to a platform
 * implementation set through SetImplementation. Availability checks return false when no
 * implementation is set. Each Share method returns false without calling the implementation when
 * it is missing or reports the channel unavailable; otherwise it returns the implementation's own
 * result. The result callback is passed through unchanged, so outcomes come from the
 * implementation.
 */
using UnityEngine;


using System;

namespace Solmevio.Social.Sharing {
	/// <summary>
	/// This enum defines different share states, the difference between Failed and Cancelled
	/// is important so we can for example show a dialog informing the user that his message wasn't sent.
	/// </summary>
	public enum ShareResult {
		/// <summary>
		/// The user sent the item on the target report.
		/// </summary>
		SUCCEEDED,
		/// <summary>
		/// The user cancelled sending.
		/// </summary>
		CANCELLED,
		/// <summary>
		/// He sending failed.
		/// </summary>
		FAILED
	}
	
	
	public class RenrenorSharing : MonoBehaviour {
		/// <summary>
		/// Null until SetImplementation is called, and every method checks it first.
		/// </summary>
		private IRenrenorSharingImplementation m_pImpl;

		public void SetImplementation(IRenrenorSharingImplementation pImpl) {
			m_pImpl = pImpl;
		}

		public IRenrenorSharingImplementation GetImplementation() {
			return m_pImpl;
		}

		public bool IsTwitterAvailable() {
			if(m_pImpl != null) {
				return m_pImpl.IsTwitterAvailable();
			}
			return false;
		}
		
		public bool IsFacebookAvailable() {
			if(m_pImpl != null) {
				return m_pImpl.IsFacebookAvailable();
			}
			return false;
		}
		
		public bool IsWhatsAppAvailable() {
			if(m_pImpl != null) {
				return m_pImpl.IsWhatsAppAvailable();
			}
			return false;
		}
		
		public bool IsEmailAvailable() {
			if(m_pImpl != null) {
				return m_pImpl.IsEmailAvailable();
			}
			return false;
		}

		public bool IsSMSAvailable() {
			if(m_pImpl != null) {
				return m_pImpl.IsSMSAvailable();
			}
			return false;
		}
		
		/// <summary>
		/// The availability check is repeated here, so calling ShareBySMS without first calling
		/// IsSMSAvailable still returns false cleanly on an unavailable channel.
		/// </summary>
		public bool ShareBySMS(string sMessage, string sRecipient, Action<string> dResultCallback = null) {
			if(m_pImpl == null) {
				Log("No RenrenorSharingImplementation found.");
				return false;
			}
			
			if(!m_pImpl.IsSMSAvailable()) {
				Log("SMS Sharing Unavailable.");
				return false;
			}
			Log("Sharing by SMS");
			return m_pImpl.ShareBySMS(sMessage, sRecipient, dResultCallback);
		}
		
		
		/// <summary>
		/// Omitted CC, BCC and attachment arrays reach the implementation as null rather than as
		/// empty arrays.
		/// </summary>
		public bool ShareByEmail(	string sMessage, 
									string sSubject, 
									bool bIsHtml,
									string[] vRecipients, 
									string[] vCCRecipients = null, 
									string[] vBCCRecipients = null, 
									string[] vAttachmentPaths = null, 
									bool bAttachScreenshot = false, 
									System.Action<string> dResultCallback = null ) {
			if(m_pImpl == null) {
				Log("No RenrenorSharingImplementation found.");
				return false;
			}
			
			if(!m_pImpl.IsEmailAvailable()) {
				Log("Email Sharing Unavailable.");
				return false;
			}
			Log("Sharing by Email");
			return m_pImpl.ShareByEmail(sMessage, sSubject, bIsHtml, vRecipients, vCCRecipients, vBCCRecipients, vAttachmentPaths, bAttachScreenshot, dResultCallback);
		}
		
		/// <summary>
		/// sURL and vImagePaths are forwarded as given, and availability comes from the
		/// implementation's IsFacebookAvailable alone.
		/// </summary>
		public bool ShareByFacebook(string sMessage, string sURL, string[] vImagePaths = null, bool bAttachScreenshot = false, Action<string> dResultCallback = null) {
			if(m_pImpl == null) {
				Log("No RenrenorSharingImplementation found.");
				return false;
			}
			
			if(!m_pImpl.IsFacebookAvailable()) {
				Log("Facebook Sharing Unavailable.");
				return false;
			}
			Log("Sharing by Facebook");
			return m_pImpl.ShareByFacebook(sMessage, sURL, vImagePaths, bAttachScreenshot, dResultCallback);
		}
		
		public bool ShareByTwitter(string sMessage, string sURL, string[] vImagePaths = null, bool bAttachScreenshot = false, Action<string> dResultCallback = null) {
			if(m_pImpl == null) {
				Log("No RenrenorSharingImplementation found.");
				return false;
			}
			
			if(!m_pImpl.IsTwitterAvailable()) {
				Log("Twitter Sharing Unavailable.");
				return false;
			}
			Log("Sharing by Twitter");
			return m_pImpl.ShareByTwitter(sMessage, sURL, vImagePaths, bAttachScreenshot, dResultCallback);
		}
		
		/// <summary>
		/// Unlike the Facebook and Twitter variants this takes no URL, so any link has to be part
		/// of sMessage.
		/// </summary>
		public bool ShareByWhatsApp(string sMessage, string[] vImagePaths = null, bool bAttachScreenshot = false, Action<string> dResultCallback = null) {
			if(m_pImpl == null) {
				Log("No RenrenorSharingImplementation found.");
				return false;
			}
			
			if(!m_pImpl.IsWhatsAppAvailable()) {
				Log("Whats App Sharing Unavailable.");
				return false;
			}
			Log("Sharing by Whats App");
			return m_pImpl.ShareByWhatsApp(sMessage, vImagePaths, bAttachScreenshot, dResultCallback);
		}

		/// <summary>
		/// Has an empty body, so every Log message above is discarded; adding output here affects
		/// all share paths.
		/// </summary>
		protected void Log(string s) {
		}
	}
}
