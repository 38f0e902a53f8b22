// Stand-in for the maker's licence-checking library (Tordadex.VALVINEX.LicenseChecking): the exception its
// checks throw when a key is refused.
using System;

namespace Tordadex.VALVINEX.LicenseChecking
{
    public class LicenseCheckException : Exception
    {
        public LicenseCheckException(string message) : base(message)
        {
        }
    }
}
