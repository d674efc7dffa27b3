using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ValteMex.Orion.Core.Common.DALs;

namespace ValteMex.Orion.Core.Common
{
	/// <summary>
	/// Applies account limitations to a query: the where clauses that the given limitations expand
	/// to (ExpandedLimitations) for the tables the query names are joined to it with AND.
	/// </summary>
	public static class Limitation
	{
		internal static IExpandedLimitationDAL ExpandedLimitationDAL = new ExpandedLimitationDAL();

		public static string LimitSQL(string sql, IEnumerable<int> limitationIDs)
		{
			if (sql == null) throw new ArgumentNullException(nameof(sql));
			if (limitationIDs == null || !limitationIDs.Any())
				return sql;

			var clauses = limitationIDs
				.SelectMany(id => ExpandedLimitationDAL.GetExpandedLimitationsByLimitationId(id))
				.Where(e => !string.IsNullOrWhiteSpace(e.WhereClause) && !string.IsNullOrEmpty(e.TableName)
					&& Regex.IsMatch(sql, @"\b" + Regex.Escape(e.TableName) + @"\b", RegexOptions.IgnoreCase))
				.Select(e => "(" + e.WhereClause + ")")
				.Distinct()
				.ToList();

			if (clauses.Count == 0)
				return sql;

			return sql + (Regex.IsMatch(sql, @"\bWHERE\b", RegexOptions.IgnoreCase) ? " AND " : " WHERE ") + string.Join(" AND ", clauses);
		}
	}
}
