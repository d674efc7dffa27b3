using System;

namespace ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext
{
	/// <summary>
	/// Represents SuiteExecutionDatabase entity
	/// </summary>
	public enum SuiteExecutionDatabase
	{
		/// <summary>
		/// No DB was set
		/// </summary>
		None,

		/// <summary>
		/// Orion is connected to an on-prem SQL DB
		/// </summary>
		SqlServer,

		/// <summary>
		/// Orion is connected to an Azure SQL DB.
		/// Currently only Tablular Data Stream (TDS) is detected.
		/// </summary>
		AzureSql,

		/// <summary>
		/// Orion is connected to an Azure SQL Managed Instance (MI).
		/// </summary>
		AzureSqlMi
	}

	/// <summary>
	/// Bit flags for matching several database kinds. Unspecified is 0 and sets no bit.
	/// </summary>
	[Flags]
	public enum SuiteExecutionDatabaseOptions
	{
		Unspecified = 0,

		SqlServer = 1,

		AzureSql = 2,

		AzureSqlMi = 4,

		/// <summary>
		/// AnyAzureSql is 6 and AnyDb is 7.
		/// </summary>
		AnyAzureSql = AzureSql | AzureSqlMi,

		AnyDb = SqlServer | AnyAzureSql,

		RequiresOnPremDatabase = SqlServer,
		RequiresDatabaseSchemaOut = AnyAzureSql,

		OrionServerNonSharedDatabase = SqlServer,
		OrionServerSharedDatabase = AnyAzureSql,
		AzureDatabase = AnyAzureSql
	}
}
