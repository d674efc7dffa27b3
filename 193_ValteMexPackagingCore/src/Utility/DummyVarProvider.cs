/*
 * Stands in for variable handling when no substitution is wanted: each variable resolves to its
 * own name, the variable set is empty, and Replace returns its input unchanged.
 */
using System.Collections.Generic;
using ValteMex.Packaging.Contract;

namespace ValteMex.Packaging.Core.Utility
{
    internal class DummyVarProvider : IVariableProvider, IVariableReplacement
    {
        public Maybe<string> GetVariableValue(string variable)
        {
            return Maybe.FromInstance(variable);
        }

        public IDictionary<string, string> GetVariables()
        {
            return new Dictionary<string, string>();
        }

        public string Replace(string inputString)
        {
            return inputString;
        }

    }
}
