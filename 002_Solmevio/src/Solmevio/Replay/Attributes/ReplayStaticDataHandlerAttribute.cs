/*
 * Marks a static data handler class with the data name it handles and its call time, "Initialize"
 * by default or "Play".
 */
using System;

namespace Solmevio.Replay.Attributes
{
    public class ReplayStaticDataHandlerAttribute : Attribute
    {
        public string m_sStaticDataName;
        public string m_sCallTime;

        public ReplayStaticDataHandlerAttribute(string sCanHandleName, string sCallTime = "Initialize")
        {
            m_sStaticDataName = sCanHandleName;
            m_sCallTime = sCallTime;
        }
    }
}
