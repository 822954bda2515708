/*
 * Contract for sprites whose look is switched by a named style.
 */
namespace Solmevio.UI
{
    public interface IStyledSprite
    {
        string GetStyleName();

        void SetStyle(string sName);
    }
}
