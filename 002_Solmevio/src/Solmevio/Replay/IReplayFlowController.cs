/*
 * Receives replay start, stop, pause, resume and speed-change calls, and reports whether the game
 * is paused.
 */
namespace Solmevio.Replay
{
	public interface IReplayFlowController
	{
		bool IsGamePaused();
		void OnReplayPause();
		void OnReplayResume();
		void OnReplayStarted();
		void OnReplayStopped();
		void OnReplaySpeedChanged(float fScaleFactor);
	}
}
