/*
 * Tags a game mode handler class with its mode key and scene name, which GameModeManager copies
 * onto the handler in Awake.
 */
using System;

namespace Solmevio.GameModes.GameModeManagement
{
    public class GameModeHandlerAttribute : Attribute
    {
        /// <summary>
        /// Key for the manager's handler dictionary; two handlers with the same value make its Add
        /// throw.
        /// </summary>
        public string m_sHandledType;
        public string m_sSceneName;
        
        public GameModeHandlerAttribute (string eHandledType, string sSceneName)
        {
            m_sHandledType = eHandledType;
            m_sSceneName = sSceneName;
        }
    }
}
