// Stand-in for ZlpPathHelper of the ZetaLongPaths library, which the package feed does not serve: path joins
// with the platform's separator.
using System.IO;

namespace ZetaLongPaths
{
    public static class ZlpPathHelper
    {
        public static string Combine(params string[] paths) => Path.Combine(paths);

        public static string GetParentPath(string path) => Path.GetDirectoryName(Path.GetFullPath(path));
    }
}
