namespace ValteMex.Orion.FluentSqlClientProxy
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.SqlClient;

	/// <summary>
	/// Collects the table name, options and mappings, then passes itself to ISqlClient, which reads
	/// these properties when it runs the copy.
	/// </summary>
	internal class FluentSqlClientBulkCopy : IFluentSqlClientBulkCopy
	{
		private readonly ISqlClient sqlClient;
		private readonly List<SqlBulkCopyColumnMapping> columnMappings;

		public string DestinationTableName { get; private set; }

		public SqlBulkCopyOptions Options { get; private set; }

		/// <summary>
		/// Exposes the live list, so mappings added after this is read still show up when the copy
		/// runs.
		/// </summary>
		public IEnumerable<SqlBulkCopyColumnMapping> ColumnMappings
		{
			get
			{
				return columnMappings;
			}
		}

		internal FluentSqlClientBulkCopy(ISqlClient sqlClient, string destinationTableName)
		{
			this.sqlClient = sqlClient;
			DestinationTableName = destinationTableName;
			columnMappings = new List<SqlBulkCopyColumnMapping>();
			// Default options apply until WithOptions replaces them; later calls overwrite earlier
			// ones and are not combined.
			Options = SqlBulkCopyOptions.Default;
		}

		/// <summary>
		/// Adds SqlBulkCopyColumnMapping instance to collection of column mappings.
		/// </summary>
		/// <param name="bulkCopyColumnMapping">Instance of SqlBulkCopyColumnMapping which should be added to collection of column mappings.</param>
		/// <returns>Instance of <see cref="IFluentSqlClientBulkCopy"/> class.</returns>
		/// <exception cref="ArgumentNullException">In case bulkCopyColumnMapping is null.</exception>
		/// <exception cref="ArgumentException">In case bulkCopyColumnMapping has both SourceOrginal and SourceColumn not set.</exception>
		/// <exception cref="ArgumentException">In case bulkCopyColumnMapping has both DestinationOrginal and DestinationColumn not set.</exception>
		public IFluentSqlClientBulkCopy WithColumnMapping(SqlBulkCopyColumnMapping bulkCopyColumnMapping)
		{
			if (bulkCopyColumnMapping == null)
			{
				throw new ArgumentNullException("bulkCopyColumnMapping");
			}
			// SqlBulkCopyColumnMapping uses -1 for an ordinal that is not set, so a mapping needs
			// either an ordinal or a non-blank name on each side.
			if (bulkCopyColumnMapping.SourceOrdinal == -1
				&& string.IsNullOrWhiteSpace(bulkCopyColumnMapping.SourceColumn))
			{
				throw new ArgumentException("SourceOrdinal and SourceColumn both are not set for provided instance of SqlBulkCopyColumnMapping.", "bulkCopyColumnMapping");
			}

			if (bulkCopyColumnMapping.DestinationOrdinal == -1
				&& string.IsNullOrWhiteSpace(bulkCopyColumnMapping.DestinationColumn))
			{
				throw new ArgumentException("DestinationOrdinal and DestinationColumn both are not set for provided instance of SqlBulkCopyColumnMapping.", "bulkCopyColumnMapping");
			}

			// Duplicates are not rejected; the same mapping added twice is stored twice.
			columnMappings.Add(bulkCopyColumnMapping);

			return this;
		}

		/// <summary>
		/// Creates and initializes a new instance of a SqlBulkCopyColumnMapping based on provided parameters, then 
		/// adds it to collection of column mappings.
		/// </summary>
		/// <param name="sourceColumn">Name of the column in the source table that is mapped to the name of the column in the destination table.</param>
		/// <param name="destinationColumn">Name of the column in the destination table that corresponds to the appropriate column in the source.</param>
		/// <returns>Instance of <see cref="IFluentSqlClientBulkCopy"/> class.</returns>
		public IFluentSqlClientBulkCopy WithColumnMapping(string sourceColumn, string destinationColumn)
		{
			// Null or blank names reach the checks in WithColumnMapping(SqlBulkCopyColumnMapping)
			// and are rejected there as ArgumentException.
			return WithColumnMapping(new SqlBulkCopyColumnMapping(sourceColumn, destinationColumn));
		}

		/// <summary>
		/// Creates and initializes a new instance of a SqlBulkCopyColumnMapping based on provided parameters, then 
		/// adds it to collection of column mappings.
		/// </summary>
		/// <param name="sourceColumnIndex">Index of the column in the source table that is mapped to the specified column in the destination table.</param>
		/// <param name="destinationColumn">Name of the column in the destination table that corresponds to the appropriate column in the source.</param>
		/// <returns>Instance of <see cref="IFluentSqlClientBulkCopy"/> class.</returns>
		public IFluentSqlClientBulkCopy WithColumnMapping(int sourceColumnIndex, string destinationColumn)
		{
			return WithColumnMapping(new SqlBulkCopyColumnMapping(sourceColumnIndex, destinationColumn));
		}

		/// <summary>
		/// Creates and initializes a new instance of a SqlBulkCopyColumnMapping based on provided parameters, then 
		/// adds it to collection of column mappings.
		/// </summary>
		/// <param name="sourceColumn">Name of the column in the source table that is mapped to the name of the column in the destination table.</param>
		/// <param name="destinationColumnIndex">Index of the column in the destination table that corresponds to the appropriate column in the source.</param>
		/// <returns>Instance of <see cref="IFluentSqlClientBulkCopy"/> class.</returns>
		public IFluentSqlClientBulkCopy WithColumnMapping(string sourceColumn, int destinationColumnIndex)
		{
			return WithColumnMapping(new SqlBulkCopyColumnMapping(sourceColumn, destinationColumnIndex));
		}

		/// <summary>
		/// Creates and initializes a new instance of a SqlBulkCopyColumnMapping based on provided parameters, then 
		/// adds it to collection of column mappings.
		/// </summary>
		/// <param name="sourceColumnIndex">Index of the column in the source table that is mapped to the specified column in the destination table.</param>
		/// <param name="destinationColumnIndex">Index of the column in the destination table that corresponds to the appropriate column in the source.</param>
		/// <returns>Instance of <see cref="IFluentSqlClientBulkCopy"/> class.</returns>
		public IFluentSqlClientBulkCopy WithColumnMapping(int sourceColumnIndex, int destinationColumnIndex)
		{
			return WithColumnMapping(new SqlBulkCopyColumnMapping(sourceColumnIndex, destinationColumnIndex));
		}

		/// <summary>
		/// Adds range of SqlBulkCopyColumnMapping instances to collection of column mappings.
		/// </summary>
		/// <param name="collection">Range of SqlBulkCopyColumnMapping instances to add.</param>
		/// <returns>Instance of <see cref="IFluentSqlClientBulkCopy"/> class.</returns>
		public IFluentSqlClientBulkCopy WithColumnMappingRange(IEnumerable<SqlBulkCopyColumnMapping> collection)
		{
			// A null collection throws NullReferenceException, not ArgumentNullException; an
			// invalid item throws after the items before it have already been added.
			foreach (var mapping in collection)
			{
				WithColumnMapping(mapping);
			}
			return this;
		}

		/// <summary>
		/// Bitwise flag that specifies one or more options to use with an instance of <see cref="SqlBulkCopy"/>.
		/// </summary>
		/// <param name="options">A combination of the <see cref="SqlBulkCopyOptions"/> values.</param>
		/// <returns>Instance of <see cref="IFluentSqlClientBulkCopy"/> class.</returns>
		public IFluentSqlClientBulkCopy WithOptions(SqlBulkCopyOptions options)
		{
			// Replaces the whole flag set, so combine flags with | in one call, for example
			// KeepIdentity | CheckConstraints.
			Options = options;
			return this;
		}

		/// <summary>
		/// Copies all rows in the supplied <see cref="DataRow"/> array to a destination table specified by the DestinationTableName property 
		/// of the <see cref="IFluentSqlClientBulkCopy"/> instance.
		/// </summary>
		/// <param name="dataRows">An array of <see cref="DataRow"/> containing the data to be copied to the destination table.</param>
		/// <exception cref="ArgumentNullException">In case dataRows is null.</exception>
		public void Execute(DataRow[] dataRows)
		{
			if (dataRows == null)
			{
				throw new ArgumentNullException("dataRows");
			}
			// Each Execute overload checks only for null; an empty array, table or reader is
			// passed on to ISqlClient as it is.
			sqlClient.ExecuteBulkCopy(this, dataRows);
		}

		/// <summary>
		/// Copies all rows in the supplied <see cref="DataTable"/> to a destination table specified by the DestinationTableName property of the
		/// <see cref="IFluentSqlClientBulkCopy"/> instance.
		/// </summary>
		/// <param name="dataTable">The <see cref="DataTable"/> containing the data to be copied to the destination table.</param>
		/// <exception cref="ArgumentNullException">In case dataTable is null.</exception>
		public void Execute(DataTable dataTable)
		{
			if (dataTable == null)
			{
				throw new ArgumentNullException("dataTable");
			}
			sqlClient.ExecuteBulkCopy(this, dataTable);
		}

		/// <summary>
		/// Copies all rows in the supplied <see cref="IDataReader"/> to a destination table specified by the DestinationTableName property of the
		/// <see cref="IFluentSqlClientBulkCopy"/> instance.
		/// </summary>
		/// <param name="dataReader">The <see cref="IDataReader"/> containing the data to be copied to the destination table.</param>
		/// <exception cref="ArgumentNullException">In case dataReader is null.</exception>
		public void Execute(IDataReader dataReader)
		{
			if (dataReader == null)
			{
				throw new ArgumentNullException("dataReader");
			}
			sqlClient.ExecuteBulkCopy(this, dataReader);
		}
	}
}
