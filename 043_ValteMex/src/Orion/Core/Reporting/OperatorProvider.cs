/*
 * Looks up filter operators by RefID across three dictionaries: group, logical and internal. The
 * private Add methods register an operator under its RefID. Only the group and logical sets are
 * listed publicly, but the indexer can find an operator in any of the three.
 * AllDataDeclarationTypesBut is a helper for building an operator's supported-type list by
 * exclusion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Core.Strings;
using ValteMex.Reporting.Extensions;
using ValteMex.Reporting.Models.Data;

namespace ValteMex.Orion.Core.Reporting
{
    public class OperatorProvider : IOperatorProvider
    {
        Dictionary<string, ExprOperator> groupOperators;
        Dictionary<string, ExprOperator> logicalOperators;
        Dictionary<string, ExprOperator> internalOperators;

        /// <summary>
        /// Dictionary.Add throws if the RefID is already registered in that dictionary.
        /// </summary>
        void AddGroup(ExprOperator op)
        {
            groupOperators.Add(op.RefID, op);
        }

        void AddLogical(ExprOperator op)
        {
            logicalOperators.Add(op.RefID, op);
        }

        void AddInternal(ExprOperator op)
        {
            internalOperators.Add(op.RefID, op);
        }

        public IEnumerable<ExprOperator> GetGroupOperators()
        {
            return groupOperators.Values;
        }

        public IEnumerable<ExprOperator> GetLogicalOperators()
        {
            return logicalOperators.Values;
        }

        /// <summary>
        /// The dictionaries are searched in the order group, logical, internal, and the first match
        /// wins when a RefID is in more than one. A null or empty RefID throws
        /// ArgumentNullException, and an unknown one throws KeyNotFoundException.
        /// </summary>
        public ExprOperator this[string operatorRefID]
        {
            get
            {
                if (string.IsNullOrEmpty(operatorRefID))
                    throw new ArgumentNullException("operatorRefID");
                ExprOperator op;
                if (groupOperators.TryGetValue(operatorRefID, out op))
                {
                    return op;
                }
                if (logicalOperators.TryGetValue(operatorRefID, out op))
                {
                    return op;
                }
                if (internalOperators.TryGetValue(operatorRefID, out op))
                {
                    return op;
                }
                throw new KeyNotFoundException("Unknown operator " + operatorRefID);
            }
        }

        /// <summary>
        /// Returns every DataDeclarationType value except the excluded ones. Except uses set
        /// semantics, so duplicate enum values also come out only once.
        /// </summary>
        public static DataDeclarationType[] AllDataDeclarationTypesBut(params DataDeclarationType[] excluded)
        {
            return new List<DataDeclarationType>(Enum.GetValues(typeof(DataDeclarationType)).Cast<DataDeclarationType>()).Except(excluded).ToArray();
        }
    }
}
