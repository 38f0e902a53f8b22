// Stand-in for ZlpIOHelper of the ZetaLongPaths library, which the package feed does not serve: the file and
// folder calls that 004 makes, done through System.IO.
using System.IO;
using System.Linq;

namespace ZetaLongPaths
{
    /// <summary>
    /// Passes every call straight to System.IO, without the ZetaLongPaths library's own long-path
    /// handling, so only the runtime's path-length limits apply.
    /// </summary>
    public static class ZlpIOHelper
    {
        public static bool FileExists(string filePath) => File.Exists(filePath);

        public static bool DirectoryExists(string directoryPath) => Directory.Exists(directoryPath);

        public static void CreateDirectory(string directoryPath) => Directory.CreateDirectory(directoryPath);

        public static ZlpFileInfo[] GetFiles(string directoryPath, string pattern = "*.*")
        {
            return Directory.GetFiles(directoryPath, pattern).Select(path => new ZlpFileInfo(path)).ToArray();
        }

        public static void CopyFile(string sourceFilePath, string destinationFilePath, bool overwriteExisting)
        {
            File.Copy(sourceFilePath, destinationFilePath, overwriteExisting);
        }

        public static void MoveFile(string sourceFilePath, string destinationFilePath, bool overwriteExisting = false)
        {
            if (overwriteExisting && File.Exists(destinationFilePath))
            {
                File.Delete(destinationFilePath);
            }
            File.Move(sourceFilePath, destinationFilePath);
        }
    }
}
