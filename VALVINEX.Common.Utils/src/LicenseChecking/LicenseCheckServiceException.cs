namespace VALVINEX.Common.Utils.LicenseChecking
{
    using System;

    using Tordadex.VALVINEX.LicenseChecking;

    /// <summary>
    /// Thrown at any LicenseCheckingService call fail.
    /// </summary>
    public class LicenseCheckServiceException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the LicenseCheckServiceException class.
        /// </summary>
        /// <param name="message">
        /// The message that describes the exception.
        /// </param>
        public LicenseCheckServiceException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the LicenseCheckServiceException class.
        /// </summary>
        /// <param name="message">
        /// The message that describes the exception.
        /// </param>
        /// <param name="innerException">
        /// The exception that is the cause of the current exception. If the innerException
        /// parameter is not a null reference, the current exception is raised in a catch
        /// block that handles the inner exception.
        /// </param>
        public LicenseCheckServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the LicenseCheckServiceException class.
        /// </summary>
        /// <param name="innerException">
        /// The exception that is the cause of the current exception. If the innerException
        /// parameter is not a null reference, the current exception is raised in a catch
        /// block that handles the inner exception.
        /// </param>
        public LicenseCheckServiceException(LicenseCheckException innerException)
            : base(innerException.Message, innerException)
        {
        }
    }
}
