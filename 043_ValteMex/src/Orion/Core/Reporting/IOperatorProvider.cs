using System.Collections.Generic;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Orion.Core.Reporting
{
	public interface IOperatorProvider
	{
		/// <summary>
		/// Complete list of group operators.
		/// </summary>
		IEnumerable<ExprOperator> GetGroupOperators();

		/// <summary>
		/// Complete list of logical operators.
		/// </summary>
		IEnumerable<ExprOperator> GetLogicalOperators();

		/// <summary>
		/// Return a specific operator.  Accepts both simple name and GUID.
		/// </summary>
		/// <param name="operatorRefID">Operator reference ID.  Two forms are accepted, simple name and string version of GUID.</param>
		/// <returns>the operator.  If no operator matches returns null (NB:  must not throw)</returns>
		ExprOperator this[string operatorRefID] { get; }
	}
}
