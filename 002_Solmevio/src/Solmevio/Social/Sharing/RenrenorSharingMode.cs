/*
 * Five sharing channels, MAIL being 0, one for each channel of the sharing implementation.
 */
namespace Solmevio.Social.Sharing
{
	public enum RenrenorSharingMode
	{
		MAIL,
		WHATS_APP,
		TWITTER,
		FACEBOOK,
		SMS
	}
}
