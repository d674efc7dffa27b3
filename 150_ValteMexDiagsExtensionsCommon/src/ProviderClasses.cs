using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using Microsoft.Extensions.Logging;
using ValteMex.Pluggability;
using ValteMex.Pluggability.Contract;
using ValteMex.Pluggability.IoC;

namespace ValteMex.Diags.Extensions.Common
{
	/// <summary>
	/// Provider for SqlDataProductProvider instances
	/// </summary>
	public class SqlDatabaseProvider : ISingletonService
	{
		private readonly KeyedPluginInstancesCache<SqlDataProductProvider, string> sqlDataProductProviders;

		public SqlDatabaseProvider(IPluginProvider pluginProvider)
		{
			// Plugin keys match case-insensitively, so "Orion" and "orion" reach the same
			// provider.
			this.sqlDataProductProviders = new KeyedPluginInstancesCache<SqlDataProductProvider, string>(pluginProvider, null, StringComparer.OrdinalIgnoreCase);
		}

		public SqlDataProductProvider GetSqlDataProductProvider(XmlNode taskConfiguration)
		{
			var productName = Task.GetAttribute(taskConfiguration, "Product", true);
			// A missing or empty Product attribute turns into a null key, which looks up the
			// provider registered for no product.
			var key = string.IsNullOrEmpty(productName) ? null : productName;
			var sqlDataProductProvider = this.sqlDataProductProviders.GetPlugin(key);
			// Fails at task setup rather than when a query runs, so a misconfigured task fails
			// with a message naming the attribute.
			if (sqlDataProductProvider == null)
				throw new InvalidOperationException("No diagnostics extension has been provided to satify the task element 'Product' = " + productName + ".  If this XML attribute is null in your diagnostics file for this " + taskConfiguration.Name +
													" task, then the ValteMex.Diagnostics.Orion.Tasks.Extension needs to be placed in your plugin folder.");
			return sqlDataProductProvider;
		}
	}

	public abstract class SqlDataProductProvider : IProvidesPluginKeys<string>
	{
		protected static readonly ILogger Log = Installer.GetLogger<SqlDataProductProvider>();

		/// <summary>
		/// The PluginKeys if not null must be unique because
		/// if multiple plugins address the same PluginKey the last is wins, no error.
		/// </summary>
		public abstract IEnumerable<string> PluginKeys { get; }

		/// <summary>
		/// Connection string to product database, initial catalog may reference master db.
		/// </summary>
		public abstract string ConnectionString { get; }

		/// <summary>
		/// Connection string to master database.
		/// </summary>
		public string ConnectionStringToMaster { get { return new SqlConnectionStringBuilder(ConnectionString) { InitialCatalog = "master" }.ToString(); } }

		/// <summary>
		/// Gets the Sql Initial Catalog of the product database connection string.
		/// </summary>
		public string InitialCatalog { get { return new SqlConnectionStringBuilder(ConnectionString).InitialCatalog; } }

		/// <summary>
		/// Gets a <see cref="SqlConnection"/> object based on the product database connection string.
		/// </summary>
		/// <param name="taskConfiguration">XML element of the task.</param>
		/// <param name="connectToMaster">True to open a connection to the master database, false otherwise.</param>
		/// <returns>A new, not yet opened <see cref="SqlConnection"/>.</returns>
		public virtual SqlConnection CreateSqlConnection(XmlNode taskConfiguration, bool connectToMaster)
		{
			// The caller owns the connection and must open and dispose it.
			return new SqlConnection(connectToMaster ? ConnectionStringToMaster : ConnectionString);
		}

		public virtual SqlCommand GetTextCommand(string sqlText, XmlNode taskConfiguration)
		{
			// No connection is attached; the caller must set one before executing.
			return new SqlCommand { CommandType = System.Data.CommandType.Text, CommandText = sqlText };
		}

		public virtual IDataReader ExecuteReader(SqlCommand command, XmlNode taskConfiguration)
		{
			// Virtual so product providers can wrap execution; the caller disposes the reader.
			return command.ExecuteReader();
		}
	}
}
