/*
 * File compression choice. NONE is 0 and so the default value.
 */
namespace Solmevio.FileSystem
{
	public enum CompressionType
	{
		NONE,
		GZIP
	}
}
