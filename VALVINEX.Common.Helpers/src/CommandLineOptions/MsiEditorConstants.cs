/*
 * Collects the command-line switch strings of an MSI editor so that launchers and argument parsers
 * use matching text.
 */
namespace VALVINEX.Common.Helpers.CommandLineOptions
{
    public class MsiEditorConstants
    {
        /// <summary>
        /// Holds -openclean, a different switch value from the -create-msi value of
        /// CreateNewMsiArgument.
        /// </summary>
        public const string ___CreateNewMsiArgument___          = "-openclean";
        public const string CreateNewMsiArgument                = "-create-msi";
        public const string OpenMstArgument                     = "-mst";
        public const string EstimateComplexityArgument          = "-estimate-complexity";
        public const string OpenFileArgument                    = "-open-file";
        public const string CreatePatchArgument                 = "-create-patch";
        public const string IntegrateUpgradeArgument            = "-integrate-upgrade";
        public const string CreateMstArgument                   = "-create-mst";
        public const string IceValidationArgument               = "-run-ice-validation";
        public const string DeployToSccmArgument                = "-deploy-to-sccm";
        public const string GeneratePackageReportArgument       = "-generate-package-report";
        public const string GenerateDeploymentCmdArgument       = "-generate-deployment-cmd";
        /// <summary>
        /// Unlike the other members this is a static field rather than a const, so it is read at
        /// run time, and its value has no leading dash.
        /// </summary>
        public static string SignMsi = "sign-msi";
    }
}
