/*
 * Settings passed to ReplaySystem.Initialize, which forwards them to the recorder and player; the
 * interval is in seconds.
 */
namespace Solmevio.Replay
{
    public class ReplaySystemConfig
    {
        public IReplayFlowController m_pFlowController;

        public ReplayStaticDataHandler m_pGlobalStaticDataHandler;

        public float m_fCheckpointInterval;
    }
}
