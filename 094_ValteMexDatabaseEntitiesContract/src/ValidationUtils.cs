using System.Text.RegularExpressions;

namespace ValteMex.Database.Entities.Contracts
{
	public static class ValidationUtils
	{
		/// <summary>
		/// First character must be a letter, then 1 to 100 letters, digits or underscores, so names
		/// are 2 to 101 characters long; "a" alone fails.
		/// </summary>
		private static readonly Regex _sqlIdentifierRegex = new Regex(@"^[\p{L}][\p{L}\p{N}_]{1,100}$", RegexOptions.Compiled);

		// Validates SQL column names, tables and any other identifiers to prevent SQL injection
		// For reference, see https://msdn.microsoft.com/en-us/library/ms174986.aspx
		public static bool IsValidSqlIdentifier(string sqlIdentifier)
		{
			return _sqlIdentifierRegex.IsMatch(sqlIdentifier);
		}
	}
}
