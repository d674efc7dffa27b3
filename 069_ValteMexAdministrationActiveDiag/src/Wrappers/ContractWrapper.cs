/*
 * Wraps an ActiveDiagnosticsContract. Nodes flattens the nodes of every suite, in suite order,
 * into NodeWrappers; it builds the list on first access and returns that same list afterwards.
 * IsValid probes the contract by asking its first node for its full name, and Dispose disposes the
 * contract.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.ActiveDiagnostics.Contract;

namespace ValteMex.Administration.ActiveDiagnosticsService.Wrappers
{
    public class ContractWrapper : IContractWrapper
    {
        private readonly ActiveDiagnosticsContract contract;
        private List<INodeWrapper> nodes;

        protected ContractWrapper() { }

        public ContractWrapper(ActiveDiagnosticsContract contract)
        {
            this.contract = contract;
        }

        public List<INodeWrapper> Nodes
        {
            get
            {
                if (nodes == null)
                {
                    nodes = new List<INodeWrapper>();
                    foreach (var suite in contract.Suites)
                    {
                        foreach (var node in suite.Nodes)
                        {
                            nodes.Add(new NodeWrapper(node));
                        }
                    }
                }
                return nodes;
            }
        }

        public bool IsValid
        {
            get
            {
                try
                {
                    // An empty Suites or Nodes makes First throw, and a null contract from the
                    // protected constructor throws as well. Each such failure reports the contract
                    // as invalid.
                    contract.Suites.First().Nodes.First().GetFullNameInternal();
                }
                catch
                {
                    return false;
                }
                return true;
            }
        }

        public void Dispose()
        {
            contract?.Dispose();
        }
    }
}
