/*
 * Marks a replay action handler class with the action type string that ReplayPlaybackDevice uses
 * as its registry key.
 */
using System;

namespace Solmevio.Replay.Attributes
{
    public class ReplayBattleActionHandlerAttribute : Attribute
    {
        public string m_sActionType;

        public ReplayBattleActionHandlerAttribute(string pCanHandleType)
        {
            m_sActionType = pCanHandleType;
        }
    }
}
