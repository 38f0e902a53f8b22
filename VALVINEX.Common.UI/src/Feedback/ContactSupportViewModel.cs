/*
 * Sets up the view model for a user-started support request. It builds the zip name
 * "<product>_FeedbackReport_<timestamp>.zip" from the product name as given, spaces kept. For
 * example, "My App" gives "My App_FeedbackReport_<timestamp>.zip". It defaults to sending, and it
 * collects the log and screenshot during construction, after the base constructor has created the
 * folder.
 */
using System;
using System.IO;
using VALVINEX.Common.Adapters;
using VALVINEX.Common.Logging;

namespace VALVINEX.Common.UI.Feedback
{
    public class ContactSupportViewModel : BaseFeedbackViewModel
    {
        private const string Name = "{0}_FeedbackReport_{1}.zip";

        private readonly string fileName;
        private string productName;

        /// <summary>
        /// Each instance gets its own folder under the system temp path, named after the first
        /// eight characters of a new Guid.
        /// </summary>
        public ContactSupportViewModel(string pathToLog, string supportEmailAddress, string productName,
            ZendeskCredentials credentials) : this(Path.Combine(Path.GetTempPath(),
            Guid.NewGuid().ToString().Substring(0, 8)), pathToLog, supportEmailAddress, productName, credentials)
        {
        }

        public ContactSupportViewModel(string tempFolderPath, string pathToLog, string supportEmailAddress,
            string productName, ZendeskCredentials credentials) :
            base(tempFolderPath, pathToLog, supportEmailAddress, credentials)
        {
            try
            {
                this.productName = productName;
                SelectedFeedbackOption = FeedbackOptoions.Send;
                // fileName is set before CollectFeedbackData, so FeedbackFile is usable from then
                // on.
                fileName = string.Format(Name, productName, FeedbackTimeStamp);
                CollectFeedbackData();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, ex, "ErrorFeedbackViewModel failed");
            }
        }
        
        protected override string FeedbackFileName => fileName;
        public override string WindowHeader => "Contact support";
        public override string WindowMessage => "Please fill in the form below to submit a request to VALVINEX support. If this system is not connected to the Internet, you can contact us via email";
        public override string ContentHeader => "Contact support";
    }
}
