using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;

namespace VALVINEX.Common.Logging
{
    /// <summary>
    /// Usage: At the begining of the code <code>Logger.Initialize();</code> and when log message to the log file <code>Logger.Log(LogLevel.Error, "Exception {0} at {1}", exception.Message, DateTime.Now);</code>. 
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Configures logger from the default application config file.
        /// </summary>
        public static void Initialize()
        {
            Initialize(null);
        }

        /// <summary>
        /// Configures logger from the specified log4net configuration file.
        /// If no file is specified, the default application config file is used.
        /// </summary>
        /// <param name="log4NetConfig">Configuration file (log4net.config) containing logger configuration.</param>
        public static void Initialize(FileInfo log4NetConfig)
        {
            // The flag is checked again inside the lock, so of two threads that both see false
            // only the first configures and writes the startup info.
            if (!initialized)
            {
                lock (lockObject) //Ensure that logger initialization will be executed only in one thread.
                {
                    if (initialized) return;
                    // Due to log4net will create a log file in %current_user%\AppData\Local\VirtualStore\Program Files , 
                    // we should re-mapped the value of %PathToLog% parameter.
                    GlobalContext.Properties["PathToLog"] = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

                    if (log4NetConfig != null)
                        XmlConfigurator.Configure(log4NetConfig);
                    else
                        XmlConfigurator.Configure();

                    var appDomainName = AppDomain.CurrentDomain.FriendlyName;
                    // Logger name is the friendly name cut at the first dot, so "Tool.exe" gives
                    // "Tool" and "My.App.exe" gives "My". A name without a dot is used whole.
                    loggerInstance = LogManager.GetLogger(appDomainName.IndexOf(".") != -1 ? appDomainName.Substring(0, appDomainName.IndexOf('.')) : appDomainName);

                    // The flag is set before WriteInitialInfo, because that method calls Log,
                    // which reads LoggerInstance; with the flag still false it would call
                    // Initialize again.
                    initialized = true;
                    WriteInitialInfo();
                }
            }
        }

        /// <summary>
        /// Closes all appenders and dispose their resources.
        /// </summary>
        public static void Shutdown()
        {
            foreach (var appender in LogManager.GetRepository().GetAppenders())
                appender.Close();
        }

        public static string GetLogFileName()
        {
            // Only appenders attached directly to the root logger are searched, and the first
            // FileAppender wins. An appender on a named logger is not found and gives an empty
            // string.
            var appender = ((Hierarchy)LogManager.GetRepository()).Root.Appenders.OfType<FileAppender>().FirstOrDefault();
            return appender == null ? string.Empty : appender.File;
        }

        /// <summary>
        /// Path to the log file.
        /// </summary>
        public static string PathToLog
        {
            get
            {
                var logFileName = GetLogFileName();
                // An empty string is returned rather than null when no file appender exists, so
                // callers can test with IsNullOrEmpty.
                return string.IsNullOrEmpty(logFileName) ? string.Empty : Path.GetDirectoryName(logFileName);
            }
        }

        public static ILog LoggerInstance
        {
            get
            {
                // Reading this property before any Initialize call triggers configuration from the
                // default application config file.
                if (!initialized)
                    Initialize();
                return loggerInstance;
            }
        }

        public static void ConfigureConsoleAppender()
        {
            var consoleAppender = new ConsoleAppender
            {
                Name = "ConsoleAppender",
            };

            var layout = new PatternLayout
            {
                ConversionPattern = "%d [%t] %-5p %c - %m%n"
            };
            layout.ActivateOptions();
            consoleAppender.Layout = layout;

            consoleAppender.ActivateOptions();
            ((log4net.Repository.Hierarchy.Logger)LoggerInstance.Logger).AddAppender(consoleAppender);
        }

        /// <summary>
        /// Logs a formatted message using the specified format provider and arguments.
        /// </summary>
        public static void Log(LogLevel level, IFormatProvider provider, string format, params object[] args)
        {
            // pass null instead of an empty argument array
            args = args == null || args.Length != 0 ? args : null;

            switch (level)
            {
                case LogLevel.Debug:
                    if (LoggerInstance.IsDebugEnabled)
                        LoggerInstance.DebugFormat(provider, format, args);
                    break;
                case LogLevel.Info:
                    if (LoggerInstance.IsInfoEnabled)
                        LoggerInstance.InfoFormat(provider, format, args);
                    break;
                case LogLevel.Warn:
                    if (LoggerInstance.IsWarnEnabled)
                        LoggerInstance.WarnFormat(provider, format, args);
                    break;
                case LogLevel.Error:
                    if (LoggerInstance.IsErrorEnabled)
                        LoggerInstance.ErrorFormat(provider, format, args);
                    break;
                case LogLevel.Fatal:
                    if (LoggerInstance.IsFatalEnabled)
                        LoggerInstance.FatalFormat(provider, format, args);
                    break;
                case LogLevel.Perfomance:
                    // Performance and Operation entries are written at Info with no IsInfoEnabled
                    // check; log4net still drops them if the logger level is above Info.
                    LoggerInstance.InfoFormat(provider, "[Performance] " + format, args);
                    break;
                case LogLevel.DebugPerfomance:
                    if (LoggerInstance.IsDebugEnabled)
                        LoggerInstance.DebugFormat(provider, "[Performance] " + format, args);
                    break;
                case LogLevel.Operation:
                    LoggerInstance.InfoFormat(provider, "[Operation] " + format, args);
                    break;
            }
        }

        public static void Log(LogLevel level, string format, params object[] args)
        {
            // The invariant culture keeps number and date formatting the same across machine
            // locales.
            Log(level, CultureInfo.InvariantCulture, format, args);
        }

        public static void Log(LogLevel level, Exception exception, string message)
        {
            switch (level)
            {
                case LogLevel.Debug:
                    if (LoggerInstance.IsDebugEnabled)
                        LoggerInstance.Debug(message, exception);
                    break;
                case LogLevel.Info:
                    if (LoggerInstance.IsInfoEnabled)
                        LoggerInstance.Info(message, exception);
                    break;
                case LogLevel.Warn:
                    if (LoggerInstance.IsWarnEnabled)
                        LoggerInstance.Warn(message, exception);
                    break;
                case LogLevel.Error:
                    if (LoggerInstance.IsErrorEnabled)
                        LoggerInstance.Error(message, exception);
                    break;
                case LogLevel.Fatal:
                    if (LoggerInstance.IsFatalEnabled)
                        LoggerInstance.Fatal(message, exception);
                    break;
                // With an exception, Performance, DebugPerfomance and Operation entries are
                // written at Info, Debug and Info, as without one.
                case LogLevel.Perfomance:
                    LoggerInstance.Info("[Perfomance] " + message, exception);
                    break;
                case LogLevel.DebugPerfomance:
                    LoggerInstance.Debug("[Perfomance] " + message, exception);
                    break;
                case LogLevel.Operation:
                    LoggerInstance.Info("[Operation]  " + message, exception);
                    break;
            }
        }

        /// <summary>
        /// Logs in the file computer information required to improve diagnostic if there will be some errors into the log file.
        /// </summary>
        static void WriteInitialInfo()
        {
            const string formatString = "{0}: '{1}'";

            // Commandline used to start application.
            Log(LogLevel.Info, formatString, "CommandLine", Environment.CommandLine);

            // Get application current directory.
            Log(LogLevel.Info, formatString, "CurrentDirectory", Environment.CurrentDirectory);

            // Get the fully qualified NetBIOS name of this local computer.
            Log(LogLevel.Info, formatString, "MachineName", Environment.MachineName);

            // Get information (platform identifier, version number) of operating system.
            Log(LogLevel.Info, formatString, "OSVersion", Environment.OSVersion);

            // Get full name of entry assembly (if there is none, log the name of this assembly)
            if (Assembly.GetEntryAssembly() != null)
                Log(LogLevel.Info, formatString, "EntryAssembly FullName", Assembly.GetEntryAssembly().GetName().FullName);
            else
                Log(LogLevel.Info, formatString, "Assembly FullName", typeof(Logger).Assembly.FullName);

            // Gets the number of processors on the current machine.
            Log(LogLevel.Info, formatString, "ProcessorCount", Environment.ProcessorCount);

            // Gets the fully qualified path of the system directory.
            Log(LogLevel.Info, formatString, "SystemDirectory", Environment.SystemDirectory);

            // Gets the name of the network domain to which the local user belongs.
            Log(LogLevel.Info, formatString, "UserDomainName", Environment.UserDomainName);

            // Gets the user name of the person who is currently logged on to the Windows operating system.
            Log(LogLevel.Info, formatString, "UserName", Environment.UserName);

            // Get the major, minor, build, and revision numbers of common language runtime.
            Log(LogLevel.Info, formatString, "CLR Version", Environment.Version);

            // Gets the amount of physical memory mapped to the process context.
            Log(LogLevel.Info, "{0}: '{1} Kb'", "WorkingSet size", Convert.ToInt64(Environment.WorkingSet / 1024).ToString("N1", CultureInfo.InvariantCulture));

            // Gets the identifier of the computer processor.
            Log(LogLevel.Info, formatString, "PROCESSOR_IDENTIFIER", Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER"));

            // Gets the Windows locale (OS language).
            Log(LogLevel.Info, formatString, "OS Language", CultureInfo.InstalledUICulture.DisplayName);

            // Decimal separator
            Log(LogLevel.Info, formatString, "NumberDecimalSeparator", CultureInfo.InstalledUICulture.NumberFormat.NumberDecimalSeparator);

            // Separator between digit groups
            Log(LogLevel.Info, formatString, "NumberGroupSeparator", CultureInfo.InstalledUICulture.NumberFormat.NumberGroupSeparator);

            // Get bit capacity of the current process (x64 vs x86)
            Log(LogLevel.Info, formatString, "Execution context", IntPtr.Size == 8 ? "x64" : "x86");

            // Get screen (all screens) width.
            Log(LogLevel.Info, formatString, "Screen width", SystemInformation.VirtualScreen.Width);

            // Get screen (all screens) height.
            Log(LogLevel.Info, formatString, "Screen height", SystemInformation.VirtualScreen.Height);

            // Logs path to temporary directory.
            var pathToTempDirectory = Path.GetTempPath();
            Log(LogLevel.Info, "Path to temp: '{0}'.", pathToTempDirectory);

            try
            {
                var pathRoot = Path.GetPathRoot(pathToTempDirectory);
                var drive = DriveInfo.GetDrives().FirstOrDefault(x => x.Name == pathRoot);
                //Log free space for temp folder.
                if (drive != null)
                    Log(LogLevel.Info, "Free space on temp drive: '{0, 15}' Kb.\r\n", Convert.ToInt64(drive.TotalFreeSpace / 1024).ToString("N1", CultureInfo.InvariantCulture));
            }
            catch (UnauthorizedAccessException error)
            {
                Log(LogLevel.Info, "No access to system drives: '{0}'.\r\n", error.Message);
            }
            catch (IOException error)
            {
                Log(LogLevel.Info, "Unknown I/O error while getting system drives info '{0}'.\r\n", error.Message);
            }
            catch (Exception error)
            {
                Log(LogLevel.Info, "Unknown error while getting system info '{0}'.\r\n", error.Message);
            }
        }

        private static readonly object lockObject = new object();
        private static volatile bool initialized;
        private static log4net.ILog loggerInstance;
        private const string EventLogSourceName = "VALVINEX.Common";
    }
}
