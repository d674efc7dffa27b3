/*
 * Implements the criteria interface without tracking anything. Registration and recording calls
 * are ignored, every criteria list can run and none has failed, GetFailedNode returns null and
 * every order is 0, so nodes run with no dependency gating.
 */
using System.Collections.Generic;

using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Strings;
namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    public class EnvironmentCriteriaNotTracked : IEnvironmentCriteria
    {
        public void Register(IDiagnosticNode node)
        {
        }

        public void RegisterAll(IList<IDiagnosticSuiteNode> suites)
        {
        }

        public bool CanRun(string[] criteria)
        {
            return true;
        }

        public bool IsFailed(string[] criteria)
        {
            return false;
        }


        public void AddPassed(string criteria)
        {
        }

        public void AddNotRun(string criteria)
        {
        }

        public int GetOrderFor(string type)
        {
            return 0;
        }


        public IDiagnosticNode GetFailedNode(string[] criteria)
        {
            return null;
        }
    }
}
