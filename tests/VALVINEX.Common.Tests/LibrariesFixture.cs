using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using VALVINEX.Common.Logging;
using Xunit;

namespace VALVINEX.Common.Tests
{
    /// <summary>
    /// Logger is a process-wide static, so it is configured here once, before any test logs. Every test
    /// class joins one collection, so tests run one at a time and may each point the per-user data folder
    /// (Mono's LocalApplicationData, read from XDG_DATA_HOME) at a fresh folder.
    /// </summary>
    public class LibrariesFixture : IDisposable
    {
        public static readonly bool OnMono = Type.GetType("Mono.Runtime") != null;

        private readonly string _root = Path.Combine(Path.GetTempPath(), "valvinex-common-tests-" + Guid.NewGuid().ToString("N"));

        public LibrariesFixture()
        {
            Logger.Initialize(new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log4net.config")));
        }

        public string NewFolder() => Directory.CreateDirectory(Path.Combine(_root, Guid.NewGuid().ToString("N"))).FullName;

        public string NewUserDataFolder()
        {
            var folder = NewFolder();
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            return folder;
        }

        public static void WriteAppSettings(string path, params (string Key, string Value)[] settings)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            new XElement("configuration", new XElement("appSettings",
                settings.Select(s => new XElement("add", new XAttribute("key", s.Key), new XAttribute("value", s.Value))))).Save(path);
        }

        /// <summary>
        /// 004 saves settings through ConfigurationElement.CurrentConfiguration, which Mono 6.8 lacks.
        /// </summary>
        public static void AssertSaved(Exception error)
        {
            if (OnMono)
                Assert.IsType<MissingMethodException>(error);
            else
                Assert.Null(error);
        }

        public static string ReadLog()
        {
            using (var stream = new FileStream(Logger.GetLogFileName(), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            if (Directory.Exists(_root))
                Directory.Delete(_root, true);
        }
    }

    [CollectionDefinition("Libraries")]
    public class LibrariesCollection : ICollectionFixture<LibrariesFixture>
    {
    }
}
