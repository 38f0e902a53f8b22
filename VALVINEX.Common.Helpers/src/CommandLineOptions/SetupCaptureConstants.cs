/*
 * Lists the switch strings of a setup capture tool; RestartArgument has the same value as the
 * quality approver's and is the only one with a leading dash.
 */
namespace VALVINEX.Common.Helpers.CommandLineOptions
{
    public static class SetupCaptureConstants
    {
        public const string TakeSnapshotUiArgument = "take-snapshot-ui";
        public const string CompareSnapshotsUiArgument = "compare-snapshot-ui";
        public const string CompleteSnapshottingUiArgument = "completeSnapshotting";
        public const string CaptureRemotelyUiArgument = "captureRemotely";
        public const string RestartArgument = "-restart";
    }
}
