/*
 * Names generator launch targets with explicit values 0 to 12. Unlike the other launch-target
 * enums, it has no ContinueStartup member at all.
 */
namespace VALVINEX.Common.Utils.IntegrityCheckSupport
{
    public enum GeneratorLaunchTargets
    {
        ImportFiles = 0,
        BuildAppX = 1,
        BuildAppv = 2,
        BuildThinApp = 3,
        BuildMsiMst = 4,
        LaunchTailoring = 5,
        OpenPackageFromSelectMode = 6,
        OpenRecentProject = 7,
        CreateSnapshot = 8,
        CreateProjectWithWizard = 9,
        SetDate = 10,
        ImportrRegistry = 11,
        LaunchIntuneWin = 12,
    }
}
