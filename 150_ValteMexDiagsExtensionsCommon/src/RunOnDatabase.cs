using System;

namespace ValteMex.Diags.Extensions.Common
{
	/// <summary>
	/// Represents the type of database the task may apply onto. It is a <see cref="FlagsAttribute"/>. Tasks may accept any combination of values of this type.
	/// </summary>
	[Flags]
	public enum RunOnDatabase
	{
		/// <summary>
		/// Task should not be run onto any database provider (e.g. only for Products that do not need a SQL Server to run).
		/// </summary>
		DoNotRun = 0,

		/// <summary>
		/// Task should be run on any known database.
		/// </summary>
		All = 1,

		/// <summary>
		/// Task should be run on on-premise SQL Server instance.
		/// </summary>
		SQLServer = 2,

		/// <summary>
		/// Task should be run on Azure SQL database.
		/// </summary>
		AzureSQL = 4,

		/// <summary>
		/// Task should be run on SQL Managed Instance.
		/// </summary>
		AzureSQLManagedInstance = 8
	}
}
