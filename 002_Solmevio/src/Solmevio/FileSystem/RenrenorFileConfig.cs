/*
 * Immutable name and extension pair that the file-system code joins as "name.extension"; the
 * this() call lets the auto-properties be assigned inside the struct constructor.
 */
namespace Solmevio.FileSystem
{
	public struct RenrenorFileConfig
	{
		public RenrenorFileConfig(string sFileName, string sFileExtension) : this()
		{
			this.FileName = sFileName;
			this.FileExtension = sFileExtension;
		}
		
		public string FileName { get; private set;}
		public string FileExtension {get; private set;}
	}
}
