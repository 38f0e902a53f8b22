/*
 * Zips a folder into one archive file with DotNetZip's ZipFile. It creates the output folder first
 * so that the save has a place to write.
 */
using System.IO;
using Ionic.Zip;
using VALVINEX.Common.Logging;

namespace VALVINEX.Common.UI.Feedback
{
	public static class ArchiveHelper
	{
		public static void ArchiveFolder(string sourceFolder, string outputFile, string outputFolder)
		{
			Logger.Log( LogLevel.Debug, $"{nameof(sourceFolder)}<{sourceFolder}>, {nameof(outputFile)}<{outputFile}>, {nameof(outputFolder)}<{outputFolder}>" );

			// The output folder is created on demand, so a fresh path works without setup.
			if ( !Directory.Exists( outputFolder ) )
				Directory.CreateDirectory( outputFolder );

			using (ZipFile zip = new ZipFile())
			{
				zip.AddDirectory(sourceFolder);
				zip.Save(Path.Combine(outputFolder, outputFile));
			}
		}
	}
}
