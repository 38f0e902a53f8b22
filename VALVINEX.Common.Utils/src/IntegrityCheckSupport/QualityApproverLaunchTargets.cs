/*
 * Names quality-approver launch targets with explicit values, ContinueStartup being 0.
 */
namespace VALVINEX.Common.Utils.IntegrityCheckSupport
{
    public enum QualityApproverLaunchTargets
    {
        ContinueStartup = 0,
        TestPackage = 1,
        ConfigureNewVM = 2,
        EditVM = 3,
    }
}
