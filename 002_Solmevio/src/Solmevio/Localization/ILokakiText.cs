/*
 * Text item that can refresh its displayed text and remove its instance.
 */
namespace Solmevio.Localization
{
	public interface ILokakiText
	{
		void UpdateText();
		void RemoveInstance();
	}
}
