/*
 * Pairs a diagnostics contract with its UTC creation time and a lock of its own. ContractStorage
 * expires entries by Age, and DiagnosticsProxy holds Lock around every contract call.
 */
using ValteMex.Diagnostics.Contract;
using System;

namespace ValteMex.Administration.DiagnosticsService
{
    public class ContractEntry
    {
        public ContractEntry(IDiagnosticsContract contract)
        {
            created = DateTime.UtcNow;
            Contract = contract;
        }

        public IDiagnosticsContract Contract { get; private set; }

        public TimeSpan Age => DateTime.UtcNow - created;

        public object Lock { get; } = new object();

        private readonly DateTime created;
    }
}
