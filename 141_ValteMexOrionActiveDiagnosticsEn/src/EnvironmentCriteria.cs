/*
 * Tracks dependency state between diagnostic nodes. Nodes are registered by their internal full
 * name, and callers then record names as passed or not run and ask whether a node's dependency
 * list lets it run or has failed. Registration also counts, per suite prefix, how many
 * dependencies point into that suite, and GetOrderFor reports this count as an ordering weight.
 * Registration should come before the queries, because CanRun and GetFailedNode look names up in
 * the registered set.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Strings;
namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    public partial class EnvironmentCriteria : IEnvironmentCriteria
    {
        private readonly Dictionary<string, IDiagnosticNode> all = new Dictionary<string, IDiagnosticNode>();
        private readonly HashSet<string> passed = new HashSet<string>();
        private readonly HashSet<string> notRun = new HashSet<string>();
        /// <summary>
        /// Counts dependency references per prefix before the first '.', e.g. dependencies
        /// "Core.Db" and "Core.Net" give parents["Core"] = 2.
        /// </summary>
        private readonly Dictionary<string, int> parents = new Dictionary<string, int>();
        
        public void Register(IDiagnosticNode node)
        {
            // Dictionary.Add throws on a duplicate FullNameInternal, so each node name can be
            // registered only once.
            all.Add(node.FullNameInternal, node);
            if (node.DependsOn != null)
            {
                foreach (string dependency in node.DependsOn)
                {
                    string suite = dependency.Split('.')[0];
                    if (!parents.ContainsKey(suite)) parents.Add(suite, 1); else parents[suite]++;
                }
            }
        }

        public void RegisterAll(IList<IDiagnosticSuiteNode> suites)
        {
            foreach (var testSuite in suites)
            {
                foreach (var test in testSuite.DiagnosticNodes)
                {
                    Register(test);
                }
            }
        }

        /// <summary>
        /// Passed must contain all resolved dependencies as criteria
        /// </summary>
        public bool CanRun(string[] criteria)
        {
            lock (passed)
            {
                // Criteria that name unregistered nodes are dropped, so an unknown dependency
                // never blocks a node, and an empty criteria array yields true.
                var remaining = criteria
                .Where(n => all.Keys.Contains(n))
                .Except(passed);

                return !remaining.Any();
            }
        }

        public bool IsFailed(string[] criteria)
        {
            lock (notRun)
            {
                // True as soon as any one criterion has been marked as not run.
                return criteria.Any(notRun.Contains);
            }
        }

        public IDiagnosticNode GetFailedNode(string[] criteria)
        {
            var failed = criteria.Where(notRun.Contains).FirstOrDefault();
            if (failed != null) return all[failed];
            return null;
        }

        public void AddPassed(string criteria)
        {
            lock (passed)
            {
                passed.Add(criteria);
            }
        }

        public void AddNotRun(string criteria)
        {
            lock (notRun)
            {
                notRun.Add(criteria);
            }
        }

        public int GetOrderFor(string type)
        {
            // Returns the count for the first prefix the type name ends with, or 0 when none
            // matches, since FirstOrDefault on int yields 0.
            return parents.Keys.Where(key => type.EndsWith(key)).Select(key => parents[key]).FirstOrDefault();
        }
    }
}
