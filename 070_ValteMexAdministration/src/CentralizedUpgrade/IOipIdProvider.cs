/*
 * Exposes a session identifier and a machine identifier as Guid properties, plus a call that
 * creates a new session identifier. Both getters carry a suppression of the analyzer rule against
 * throwing from property getters.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace ValteMex.Administration.CentralizedUpgrade
{
    public interface IOipIdProvider
    {
        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "It's not critical exception if ID has not been generated(this case is already handled), and doesn't make any sense to propagate this exception up to Administration.Service")]
        Guid OipIdForSession { get; }

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "It's not critical exception if ID has not been generated(this case is already handled), and doesn't make any sense to propagate this exception up to Administration.Service")]
        Guid MachineId { get; }

        void CreateNewIdForSession();
    }
}
