/*
 * Defines the dash-prefixed command-line switches of an MSI generator as constants, so the
 * launching side and the receiving side spell each switch the same way.
 */
namespace VALVINEX.Common.Helpers.CommandLineOptions
{
    public static class MsiGeneratorConstants
    {
        public const string RunInteractiveArgument = "-ui";
        public const string EditFiltersArgument = "-filter";
        public const string CreateNewMgpArgument = "-newmgp";
        public const string EditMgpArgument = "-editmgp";
        public const string TailoringArgument = "-tailoring";
        public const string IntuneArgument = "-intune";
    }
}
