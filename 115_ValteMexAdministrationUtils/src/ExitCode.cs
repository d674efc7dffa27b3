/*
 * Lists process exit codes: failure outcomes are negative, and service, cancellation and restart
 * outcomes are positive.
 */
namespace ValteMex.Administration.Utils
{
    public enum ExitCode
    {
        Error = -2,

        IncorrectArgument = -3,

        CompatibilityError = -4,

        ServiceUnhandledException = 1,

        UninstallationCancelled = 2,

        SelfRestart = 3,
    }
}
