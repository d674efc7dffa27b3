/*
 * Builds SilentRunnerException instances in three ways: by wrapping an inner exception, from a
 * message paired with an ExitCode, or from an ICustomerIssue predicate paired with an ExitCode.
 */
using ValteMex.Administration.Installer.Silent.Exceptions;
using ValteMex.Administration.Utils;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using System;

namespace ValteMex.Administration.Installer.Silent
{
    public interface ISilentRunnerExceptionFactory
    {
        SilentRunnerException GetException(Exception innerException);

        SilentRunnerException GetException(string message, ExitCode exitCode);

        SilentRunnerException GetException<T>(Func<T, bool> predicate, ExitCode exitCode) where T : ICustomerIssue;
    }
}
