/*
 * Sharing through email, Facebook, SMS, Twitter and WhatsApp. Each channel has an availability
 * check and a Share method that returns bool and takes an optional string result callback.
 */
using System;
namespace Solmevio.Social.Sharing
{
	public interface IRenrenorSharingImplementation
	{
		bool IsEmailAvailable();
		bool IsFacebookAvailable();
		bool IsSMSAvailable();
		bool IsTwitterAvailable();
		bool IsWhatsAppAvailable();
		/// <summary>
		/// Email requires a recipients array and an isHtml flag. The cc, bcc and attachment paths
		/// default to null, and bAttachScreenshot defaults to false.
		/// </summary>
		bool ShareByEmail(string sMessage, string sSubject, bool isHtml, string[] vRecipients, string[] vCCRecipients = null, string[] vBCCRecipients = null, string[] vAttachmentPaths = null, bool bAttachScreenshot = false, Action<string> dResultCallback = null);
		bool ShareByFacebook(string sMessage, string sURL, string[] vImagePaths = null, bool bAttachScreenshot = false, Action<string> dResultCallback = null);
		bool ShareBySMS(string sMessage, string sRecipient, Action<string> dResultCallback = null);
		bool ShareByTwitter(string sMessage, string sURL, string[] vImagePaths = null, bool bAttachScreenshot = false, Action<string> dResultCallback = null);
		bool ShareByWhatsApp(string sMessage, string[] vImagePaths = null, bool bAttachScreenshot = false, Action<string> dResultCallback = null);
	}
}
