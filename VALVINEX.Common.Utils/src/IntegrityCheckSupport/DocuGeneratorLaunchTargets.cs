/*
 * Names document-generator launch targets with fixed integer values, ContinueStartup being 0.
 */
namespace VALVINEX.Common.Utils.IntegrityCheckSupport
{
    public enum DocuGeneratorLaunchTargets
    {
        ContinueStartup = 0,
        RecordScenario = 1,
        OpenProject = 2,
        SaveToDoc = 3,
    }
}
