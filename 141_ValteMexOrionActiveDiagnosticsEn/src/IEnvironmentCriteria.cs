/*
 * Defines criteria bookkeeping for diagnostic nodes. Nodes are registered, criteria are marked as
 * passed or not run, and callers ask whether a criteria set can run or has failed.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    public interface IEnvironmentCriteria
    {
        void Register(IDiagnosticNode node);

        void RegisterAll(IList<IDiagnosticSuiteNode> suites);

        bool CanRun(string[] criteria);

        bool IsFailed(string[] criteria);

        void AddPassed(string criteria);

        void AddNotRun(string criteria);

        IDiagnosticNode GetFailedNode(string[] criteria);
        
        int GetOrderFor(string type);
    }
}
