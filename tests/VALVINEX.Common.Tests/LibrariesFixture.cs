using System;
using System.IO;
using VALVINEX.Common.Logging;
using Xunit;

namespace VALVINEX.Common.Tests
{
    /// <summary>
    /// Logger is a process-wide static, so it is configured here once, before any test logs.
    /// </summary>
    public class LibrariesFixture
    {
        public LibrariesFixture()
        {
            Logger.Initialize(new FileInfo(DataPath("log4net.config")));
        }

        public static string DataPath(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name);

        public static string ReadLog()
        {
            using (var stream = new FileStream(Logger.GetLogFileName(), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }
    }

    [CollectionDefinition("Libraries")]
    public class LibrariesCollection : ICollectionFixture<LibrariesFixture>
    {
    }
}
