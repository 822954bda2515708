/*
 * Attribute carrying an integer array passed at construction and kept unchanged.
 */
namespace Solmevio.Localization
{
    public class LokakiID : System.Attribute
    {
        public int[] m_vId;

        public LokakiID(params int[] vId)
        {
            m_vId = vId;
        }
    }//class    
}//namespace
