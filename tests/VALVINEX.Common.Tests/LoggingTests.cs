/*
 * Checks that Logger writes each level to the log file named by the test configuration, that the
 * console appender can be configured, and that PerformanceLogger writes started and completed
 * entries, reading the file back through LibrariesFixture.ReadLog.
 */
using System;
using VALVINEX.Common.Logging;
using Xunit;

namespace VALVINEX.Common.Tests
{
    [Collection("Libraries")]
    public class LoggingTests
    {
        [Fact]
        public void LogsEachLevelToTheFileTheConfigNames()
        {
            foreach (LogLevel level in new[] { LogLevel.Debug, LogLevel.Info, LogLevel.Warning, LogLevel.ERROR, LogLevel.Fatal, LogLevel.Operation })
                Logger.Log(level, "entry {0}", (int)level);
            Logger.Log(LogLevel.Warn, new InvalidOperationException("boom"), "failed");

            Assert.EndsWith("common-tests.log", Logger.GetLogFileName());
            var log = LibrariesFixture.ReadLog();
            // The expected lines pin the enum values Debug 0 to Fatal 4 and Operation 7. Warning
            // and Warn both print WARN, Operation entries are written at INFO with an [Operation]
            // tag, and the exception's message "boom" lands in the log.
            foreach (var line in new[] { "DEBUG entry 0", "INFO entry 1", "WARN entry 2", "ERROR entry 3", "FATAL entry 4", "INFO [Operation] entry 7", "WARN failed", "boom" })
                Assert.Contains(line, log);
        }

        [Fact]
        public void ConsoleAppenderCanBeAddedBeforeInitialize()
        {
            // The fixture has initialised this domain's logger, so the call runs in a fresh domain.
            var domain = AppDomain.CreateDomain("fresh", null, AppDomain.CurrentDomain.SetupInformation);
            // An exception thrown inside DoCallBack fails the test, and finally unloads the domain
            // in either case.
            try { domain.DoCallBack(Logger.ConfigureConsoleAppender); }
            finally { AppDomain.Unload(domain); }
        }

        [Fact]
        public void PerformanceLoggerWritesStartedAndCompletedEntries()
        {
            using (var perf = new PerformanceLogger("load"))
                perf.SetNewOperationDesc("parse");

            var log = LibrariesFixture.ReadLog();
            Assert.Contains("INFO [Performance] load Started", log);
            Assert.Contains("INFO [Performance] parse Completed: 00:00:", log);
        }
    }
}
