/*
 * Hides or shows a module's license by managing a record in Orion.Licensing.LicenseFilters keyed
 * by product name and license version. Hide creates the record only when LoadUri finds none, and
 * Show deletes the one it finds, so repeating either call changes nothing more. Each call opens
 * and disposes its own system SWIS connection, and any exception is logged with product and
 * version, then rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using ValteMex.Orion.Core.Common.Swis;

namespace ValteMex.Orion.Core.Common.Licensing
{
    public class ModuleLicenseFilter
    {
        private static readonly ValteMex.Logging.Log Log = new ValteMex.Logging.Log();

        private readonly string _productName;
        private readonly string _licenseVersion;

        /// <summary>
        /// The integer version is rendered with the invariant culture, so 12 always becomes "12"
        /// whatever the thread culture.
        /// </summary>
        public ModuleLicenseFilter(string productName, int licenseVersion)
            : this(productName, licenseVersion.ToString(CultureInfo.InvariantCulture))
        {
        }

        /// <summary>
        /// Both values are required because together they form the key used by every lookup and
        /// create.
        /// </summary>
        public ModuleLicenseFilter(string productName, string licenseVersion)
        {
            if( productName == null )
            {
                throw new ArgumentNullException("productName");
            }
            if( licenseVersion == null )
            {
                throw new ArgumentNullException("licenseVersion");
            }
            _productName = productName;
            _licenseVersion = licenseVersion;
        }

        public void Hide()
        {
            using( Log.Block("Hide") )
            {
                try
                {
                    using( SwisConnectionProxy connection = SwisConnectionProxyPool.GetSystemCreator().CreateSwisConnection() )
                    {
                        string uri = LoadUri(connection);
                        // Only a missing filter leads to a create, so calling Hide twice leaves a
                        // single record.
                        if (string.IsNullOrWhiteSpace(uri))
                        {
                            IDictionary<string, object> values = new Dictionary<string, object>();
                            values["LicenseVersion"] = _licenseVersion;
                            values["ProductName"] = _productName;

                            uri = connection.Create("Orion.Licensing.LicenseFilters", values);
                        }
                    }                    
                }
                catch(Exception ex)
                {
                    Log.ErrorFormat( "Exception hidding license '{0}v{1}'.\r\n{2}", _productName, _licenseVersion, ex );
                    throw;
                }
            }
        }

        public void Show()
        {
            using( Log.Block("Show") )
            {
                try
                {
                    using( SwisConnectionProxy connection = SwisConnectionProxyPool.GetSystemCreator().CreateSwisConnection() )
                    {
                        string uri = LoadUri(connection);
                        // With no matching filter there is nothing to delete and Show returns
                        // quietly.
                        if( !string.IsNullOrWhiteSpace(uri) )
                        {
                            connection.Delete(uri);
                        }
                    }                    
                }
                catch(Exception ex)
                {
                    Log.ErrorFormat( "Exception showing license '{0}v{1}'.\r\n{2}", _productName, _licenseVersion, ex );
                    throw;
                }
            }
        }
    
        /// <summary>
        /// Looks up the filter with a parameterized query, returning null when no row matches and
        /// the first row's Uri when several do.
        /// </summary>
        private string LoadUri(SwisConnectionProxy connection)
        {
            const string query = @"
select 
    Uri
from 
    Orion.Licensing.LicenseFilters lf
where 
    lf.LicenseVersion = @licenseVersion 
    and 
    lf.ProductName = @productName";

            var parameters = new Dictionary<string, object>
                             {
                                 {"licenseVersion", _licenseVersion},
                                 {"productName", _productName}
                             };
            DataTable filters = connection.Query(query, parameters);
            if( filters.Rows.Count < 1 )
            {
                return null;
            }

            DataRow filter = filters.AsEnumerable().First();

            return filter.Field<string>("Uri");
        }
    }
}
