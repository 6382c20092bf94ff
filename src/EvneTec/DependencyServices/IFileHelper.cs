/*
 * Declares platform hooks that resolve a local file path and read a file's bytes.
 */
namespace EvneTec
{
	public interface IFileHelper
	{
		string GetLocalFilePath (string filename);
        byte[] GetFileBytes(string filePath);
	}
}
