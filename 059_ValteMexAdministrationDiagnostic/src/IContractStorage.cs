/*
 * Stores diagnostics contracts under generated Guid keys so that later calls can find them.
 */
using System;
using ValteMex.Diagnostics.Contract;

namespace ValteMex.Administration.DiagnosticsService
{
    public interface IContractStorage
    {
        Guid Add(IDiagnosticsContract contract);

        ContractEntry Get(Guid key);

        void Remove(Guid key);
    }
}
