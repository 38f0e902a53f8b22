/*
 * Sets up the view model for the crash report window. It removes spaces from the product name
 * before building "<product>_CrashReport_<timestamp>.zip", so "My App" gives
 * "MyApp_CrashReport_<timestamp>.zip". It defaults to sending and collects the log and screenshot
 * during construction. The content header names the product as given, with its spaces kept.
 */
using System;
using System.IO;
using VALVINEX.Common.Adapters;
using VALVINEX.Common.Logging;

namespace VALVINEX.Common.UI.Feedback
{
    public class CrashFeedbackViewModel : BaseFeedbackViewModel
    {
        private const string Name = "{0}_CrashReport_{1}.zip";

        private readonly string fileName;
        private string productName;

        /// <summary>
        /// Each instance gets its own folder under the system temp path, named after the first
        /// eight characters of a new Guid.
        /// </summary>
        public CrashFeedbackViewModel(string pathToLog, string supportEmailAddress, string productName,
            ZendeskCredentials credentials) : this(Path.Combine(Path.GetTempPath(),
            Guid.NewGuid().ToString().Substring(0, 8)), pathToLog, supportEmailAddress, productName, credentials)
        {
        }

        public CrashFeedbackViewModel(string tempFolderPath, string pathToLog, string supportEmailAddress,
            string productName, ZendeskCredentials credentials) :
            base(tempFolderPath, pathToLog, supportEmailAddress, credentials)
        {
            try
            {
                this.productName = productName;
                SelectedFeedbackOption = FeedbackOptoions.Send;

                // A null productName throws here. The exception is logged, fileName stays null and
                // no data is collected.
                var productNameOneWord = productName.Replace(" ", "");

                fileName = string.Format(Name, productNameOneWord, FeedbackTimeStamp);
                CollectFeedbackData();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, ex, "ErrorFeedbackViewModel failed");
            }
        }

        protected override string FeedbackFileName => fileName;
        public override string WindowHeader => "App crash";
        public override string WindowMessage => "Please report this incident to VALVINEX support. If this system is not connected to the Internet, please share the app screenshot and log (find below) with us via email";
        public override string ContentHeader => $"{productName} has stopped abnormally";
    }
}
