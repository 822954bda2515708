/*
 * Platform file backend. It has an Initialize step, loads a file described by RenrenorFileConfig
 * as text or bytes, and saves text or bytes, reporting success as a bool.
 */
namespace Solmevio.FileSystem
{
	public interface IRenrenorFileSystemImplementation
	{
		void Initialize();
		string LoadFileStringContent(RenrenorFileConfig pFileConfig);
		byte[] LoadFileByteContent(RenrenorFileConfig pFileConfig);
		bool SaveFile(RenrenorFileConfig pFileConfig, string sContent);
		bool SaveFile(RenrenorFileConfig pFileConfig, byte[] vContent);
	}
}
