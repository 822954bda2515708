/*
 * Sealed attribute without members, so only its presence carries information.
 */
namespace Solmevio.Utils
{
	public sealed class IgnoreAutoReference : System.Attribute
    {
        public IgnoreAutoReference()
        {
        }
    }//class

}//namespace
