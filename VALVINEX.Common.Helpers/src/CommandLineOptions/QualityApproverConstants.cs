/*
 * Lists the switch strings of a quality approver; only RestartArgument has a leading dash, and the
 * others are bare words.
 */
namespace VALVINEX.Common.Helpers.CommandLineOptions
{
    public class QualityApproverConstants
    {
        public const string RunInteractiveArgument = "ui";
        public const string ElevateArgument = "elevate";
        public const string RestartArgument = "-restart";
        public const string TestPackageArgument = "test-package";
    }
}
