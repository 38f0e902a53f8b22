/*
 * Names launcher launch targets with explicit values 0 to 9, with ContinueStartup at 0. The
 * explicit values, not the declaration order, fix each number.
 */
namespace VALVINEX.Common.Utils.IntegrityCheckSupport
{
    public enum LauncherLaunchTargets
    {
        ContinueStartup = 0,
        LaunchApplication = 1,
        LocalSetupCaptureCommandExecute = 2,
        LaunchMsiEditorCommandExecute = 3,
        LaunchMsiGeneratorCommandExecute = 4,
        LaunchQualityApproverCommandExecute = 5,
        LaunchDocuGeneratorCommandExecute = 6,
        RemoteSetupCaptureCommandExecute = 7,
        TakeLocalSnapshotCommandExecute = 8,
        CompareSnapshotsCommandExecute = 9,
    }
}
