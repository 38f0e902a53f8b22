/*
 * Opens an http, https or mailto link, or an existing local file or folder, through the shell.
 * Other strings are resolved against the application base directory and dropped silently if they
 * don't exist. Shell failures are shown in a message box.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using VALVINEX.Common.Logging;
using VALVINEX.Common.MessageBox;

namespace VALVINEX.Common.UI.Helpers
{
	public static class UrlHelper
	{
		public static void OpenLink( string url )
		{
			Logger.Log( LogLevel.Debug, $"[UserAction] OpenLink {url}" );
			if ( !CheckUri( ref url ) )
				return;

			// Shell execute lets the OS open the URL or file with its associated handler.
			ProcessStartInfo psi = new ProcessStartInfo( url ) { UseShellExecute = true };

			try
			{
				// Process.Start can return null when no new process is started. Closing only frees
				// the handle and leaves the launched program running.
				using ( Process process = Process.Start( psi ) )
					process?.Close();
			}
			catch ( Win32Exception ex )
			{
				// Only Win32Exception, such as when no program handles the target, is caught;
				// other exceptions propagate.
				ValvinexMessageBox.Show( "Install application", ex.Message + "\n" + url );
			}
		}

		private static bool CheckUri( ref string url )
		{
			if ( string.IsNullOrEmpty( url ) )
				return false;
			if ( !url.StartsWith( "http://" ) && !url.StartsWith( "https://" ) && !url.StartsWith( "mailto:" ) )
			{
				url = NormalizePath( url,string.Empty,AppDomain.CurrentDomain.BaseDirectory);
				if ( !File.Exists( url ) && !Directory.Exists( url ) )
					return false;
			}
			return true;
		}

		/// <summary>
		/// Example: "docs\help.pdf" with root "C:\App\" gives "C:\App\docs\help.pdf". The
		/// process-wide current directory is switched to the root for GetFullPath, then put back.
		/// </summary>
		private static string NormalizePath(string path, string defaultRelative, string defaultRoot)
		{
			if (string.IsNullOrEmpty(path))
			{
				if (!string.IsNullOrEmpty(defaultRoot) &&
					 (Path.IsPathRooted(defaultRoot) || defaultRoot.StartsWith("\\\\")))
					path = Path.Combine(defaultRoot, defaultRelative);
				else
					path = Environment.CurrentDirectory;
			}
			else
			{
				// Rooted and UNC paths are returned untouched.
				if (Path.IsPathRooted(path) || path.StartsWith("\\\\"))
					return path;

				string currentRoot = Environment.CurrentDirectory;
				if (!string.IsNullOrEmpty(defaultRoot) && (Path.IsPathRooted(defaultRoot) || defaultRoot.StartsWith("\\\\")))
					Environment.CurrentDirectory = defaultRoot;

				path = Path.GetFullPath(path);
				Environment.CurrentDirectory = currentRoot;
			}

			return path;
		}
	}
}
