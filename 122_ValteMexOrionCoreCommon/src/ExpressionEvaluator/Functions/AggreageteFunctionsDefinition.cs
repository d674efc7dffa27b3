/*
 * Merges the function lists of several function definitions into one list and looks functions up
 * by name, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.Core.Common.ExpressionEvaluator.Functions
{
    public class AggreageteFunctionsDefinition : IFunctionsDefinition
    {
        private readonly List<FunctionInfo> _functions = new List<FunctionInfo>();

        public AggreageteFunctionsDefinition(IEnumerable<IFunctionsDefinition> functionsDefinitions)
        {
            if (functionsDefinitions == null)
            {
                throw new ArgumentNullException("functionsDefinitions");
            }

            foreach (IFunctionsDefinition definition in functionsDefinitions)
            {
                // Entries are appended in the order the definitions are enumerated, and duplicates
                // are kept. The enumeration happens once, here, so later changes to a source
                // definition are not seen.
                _functions.AddRange(definition.PredefinedFunctions);
            }
        }

        /// <summary>
        /// Returns the internal list itself, not a copy.
        /// </summary>
        public IEnumerable<FunctionInfo> PredefinedFunctions
        {
            get { return _functions; }
        }

        /// <summary>
        /// The first match in merge order wins, so a duplicate name from a later definition is
        /// never returned. Returns null when nothing matches, including when name is null.
        /// </summary>
        public FunctionInfo GetFunction(string name)
        {
            return _functions.FirstOrDefault(f => f.FunctionName.Equals(name, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
