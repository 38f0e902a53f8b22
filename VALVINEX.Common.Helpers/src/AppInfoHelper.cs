/*
 * Starts new instances of the running executable with given arguments, optionally asking for
 * elevation through the shell's runas verb, and checks whether the current process token is in the
 * Administrators role. RunAppCmdNoWait starts the child and returns at once. RunAppCmd runs the
 * child on a thread-pool thread, raises NotifyProcessStarted once it is running, waits for it to
 * exit and reports success as exit code zero.
 */
using System;
using System.Diagnostics;
using System.Security.Principal;
using System.Threading.Tasks;

namespace VALVINEX.Common.Helpers
{
    public static class AppInfoHelper
    {
        /// <summary>
        /// Raised on the thread-pool thread before the wait, with the Process as sender and its Id
        /// as argument; an exception from a handler makes RunAppCmd return false.
        /// </summary>
        public static event EventHandler<int> NotifyProcessStarted;

        public static bool CheckAdminRights()
        {
            var principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());

            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        public static bool RunAppCmdNoWait(string args, bool runAsAdministrator)
        {
            var startInfo = new ProcessStartInfo
            {
                UseShellExecute = true,
                WorkingDirectory = Environment.CurrentDirectory,
                FileName = Process.GetCurrentProcess().MainModule.FileName,
                Arguments = args,
                WindowStyle = ProcessWindowStyle.Hidden,
            };

            if (runAsAdministrator == true)
            {
                // The runas verb only takes effect with UseShellExecute set to true; a declined
                // elevation prompt throws, and the catch below turns that into false.
                startInfo.Verb = "runas";
            }

            try
            {
                Process.Start(startInfo)?.Dispose();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static async Task<bool> RunAppCmd(string args, bool runAsAdministrator)
        {
            var startInfo = new ProcessStartInfo
            {
                UseShellExecute = true,
                WorkingDirectory = Environment.CurrentDirectory,
                FileName = Process.GetCurrentProcess().MainModule.FileName,
                Arguments = args,
                WindowStyle = ProcessWindowStyle.Hidden,
            };

            if (runAsAdministrator == true)
            {
                startInfo.Verb = "runas";
            }

            try
            {
                return await Task.Run(() => RunProcess(startInfo));
            }
            catch
            {
                return false;
            }
        }

        private static bool RunProcess(ProcessStartInfo startInfo)
        {
            using var process = Process.Start(startInfo);
            NotifyProcessStarted?.Invoke(process, process.Id);
            process.WaitForExit();

            return process.ExitCode == 0;
        }
    }
}
