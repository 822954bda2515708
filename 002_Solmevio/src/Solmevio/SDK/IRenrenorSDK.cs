/*
 * Lifecycle of one SDK: type, initialize, availability, validate, disable, key dump, pause and
 * quit hooks.
 */
namespace Solmevio.SDK
{
	public interface IRenrenorSDK
	{
		AvailableSDKs GetSdkType();
		void Initialize();
		bool IsAvailable();
		void Disable();
		bool Validate();
		string DumpKeys();
		void OnPause(bool bPause);
		void OnQuit();
	}
}
