/*
 * Exposes a contract's nodes flattened across its suites and a validity probe. Disposing releases
 * the contract.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Administration.ActiveDiagnosticsService.Wrappers
{
    public interface IContractWrapper : IDisposable
    {
        List<INodeWrapper> Nodes { get; }
        bool IsValid { get; }
    }
}
