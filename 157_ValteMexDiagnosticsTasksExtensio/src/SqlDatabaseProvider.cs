/*
 * Singleton that selects the SqlDataProductProvider plugin matching a task's Product attribute.
 * Keys are compared case-insensitively in a keyed plugin cache built once in the constructor.
 */
using System;
using System.Xml;
using ValteMex.DepInjectedClassWalker;
using ValteMex.DepInjectedClassWalker.Attributes;
using ValteMex.DepInjectedClassWalker.Interfaces;
using ValteMex.Diags.Extensions.Common;

namespace ValteMex.Diagnostics.Tasks.Extension
{
    [Lifestyle(Lifestyle.Singleton)]
    public class SqlDatabaseProvider : ISingletonService
    {
        private readonly KeyedPluginInstancesCache<SqlDataProductProvider, string> sqlDataProductProviders;

        public SqlDatabaseProvider(IPluginProvider pluginProvider)
        {
            sqlDataProductProviders = new KeyedPluginInstancesCache<SqlDataProductProvider, String>(pluginProvider, null, StringComparer.OrdinalIgnoreCase);
        }

        public SqlDataProductProvider GetSqlDataProductProvider(XmlNode taskConfiguration)
        {
            var product = Task.GetAttribute(taskConfiguration, "Product", true);
            // An empty Product attribute is looked up as a null key.
            var databaseKey = String.IsNullOrEmpty(product) ? null : product;

            var provider = sqlDataProductProviders.GetPlugin(databaseKey);
            // When no plugin answers the key, the method throws InvalidOperationException naming
            // the Product value and the task element, so callers never receive null.
            if (provider == null)
                throw new InvalidOperationException("No diagnostics extension has been provided to satify the task element 'Product' = " + product + ".  If this XML attribute is null in your diagnostics file for this " + taskConfiguration.Name 
                    + " task, then the ValteMex.Diagnostics.Orion.Tasks.Extension needs to be placed in your plugin folder.");

            return provider;
        }
    }
}
