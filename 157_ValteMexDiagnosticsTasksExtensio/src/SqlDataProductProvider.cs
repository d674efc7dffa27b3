/*
 * Base class for product-specific SQL access plugins, which are found by their string PluginKeys.
 * A subclass supplies ConnectionString, and the base derives a master-database variant and the
 * catalog name from it. The virtual connection, command and reader helpers each receive the task's
 * XML configuration so overrides can vary per task; the defaults ignore it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using Microsoft.Extensions.Logging;
using ValteMex.DepInjectedClassWalker;
using ValteMex.DepInjectedClassWalker.Interfaces;
using ValteMex.DepInjectedClassWalker.IoC;

namespace ValteMex.Diagnostics.Tasks.Extension
{
    public abstract class SqlDataProductProvider : IProvidesPluginKeys<String>
    {
        protected static readonly ILogger Log = Installer.GetLogger<SqlDataProductProvider>();

        public abstract IEnumerable<String> PluginKeys { get; }

        public abstract string ConnectionString { get; }

        public string ConnectionStringToMaster
        {
            get 
            {
                // The connection string is parsed again on every get, and only the catalog
                // changes: Initial Catalog=App comes back as Initial Catalog=master.
                var master = new SqlConnectionStringBuilder(ConnectionString);
                master.InitialCatalog = "master";
                return master.ToString();
            }
        }
        public string InitialCatalog
        {
            get { return new SqlConnectionStringBuilder(ConnectionString).InitialCatalog; }
        }

        public virtual SqlConnection CreateSqlConnection(XmlNode taskConfiguration, bool connectToMaster)
        {
            // Returns an unopened connection, which the caller opens and disposes.
            return new SqlConnection(connectToMaster ? ConnectionStringToMaster : ConnectionString);
        }

        public virtual SqlCommand GetTextCommand(string sqlText, XmlNode taskConfiguration)
        {
            // No Connection is set on the command, so the caller must assign one before executing
            // it.
            var command = new SqlCommand() { CommandType = CommandType.Text, CommandText = sqlText };
            return command;
        }

        public virtual IDataReader ExecuteReader(SqlCommand command, XmlNode taskConfiguration)
        {
            return command.ExecuteReader();
        }
    }

}
