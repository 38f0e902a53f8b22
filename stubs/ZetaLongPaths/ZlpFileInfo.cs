// Stand-in for ZlpFileInfo and ZlpDirectoryInfo of the ZetaLongPaths library, which the package feed does not
// serve: the names 004 reads and the case-insensitive folder comparison it makes.
using System;
using System.IO;

namespace ZetaLongPaths
{
    public class ZlpFileInfo
    {
        public ZlpFileInfo(string path)
        {
            FullName = Path.GetFullPath(path);
        }

        public string FullName { get; }

        public string Name => Path.GetFileName(FullName);
    }

    public class ZlpDirectoryInfo
    {
        public ZlpDirectoryInfo(string path)
        {
            FullName = Path.GetFullPath(path);
        }

        public string FullName { get; }

        public bool EqualsNoCase(string path)
        {
            var trim = new[] { '\\', '/' };
            return string.Equals(FullName.TrimEnd(trim), Path.GetFullPath(path).TrimEnd(trim), StringComparison.OrdinalIgnoreCase);
        }
    }
}
