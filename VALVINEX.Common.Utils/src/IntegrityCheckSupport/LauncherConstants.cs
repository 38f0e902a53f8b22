/*
 * Pairs a fully qualified type name with a method name as string constants.
 */
namespace VALVINEX.Common.Utils.IntegrityCheckSupport
{
    public static class LauncherConstants
    {
        public const string InstanceFullName = "IntegrityCheckSupport.IntegrityChecker";

        public const string MethodName = "ProceedCheck";
    }
}
