/*
 * Answers interface-type and vendor lookups from two CSV files in the data folder, each read into
 * a Hashtable by a Populate method that a static holder calls. Interface types are keyed by the
 * type number as text and vendor rows by object ID. The static getters read those tables, and the
 * explicit interface members forward to them. A failed read is logged and keeps whatever rows were
 * loaded, so later lookups miss rather than throw.
 */
using System;
using System.Collections;
using System.IO;
using ValteMex.Common.Threading;
using ValteMex.Logging;
using ValteMex.NTM.Common;
using ValteMex.Orion.Core.Common.DALs;

namespace ValteMex.NTM.Discovery.PluginAdapters
{
    public class NTMDiscoveryDAL:IDiscoveryDatabaseDAL
    {
        /// <summary>
        /// Static, so one pair of tables serves every caller; each holder is built from the
        /// Populate method passed to it.
        /// </summary>
        private static readonly LazyWithoutExceptionCache<Hashtable> _sysobject = new LazyWithoutExceptionCache<Hashtable>(PopulateAllVendors);
        private static readonly LazyWithoutExceptionCache<Hashtable> _interfaceTypes = new LazyWithoutExceptionCache<Hashtable>(PopulateAllTypes);
        private static Log _log = new Log();
        public const string ESXServerOID = "1.3.6.1.4.1.6876.60.1";

        public static string GetInterfaceTypeName(int ifType)
        {
            // The key is the type number as text, so type 6 looks up "6"; an unknown type gives an
            // empty string, not null.
            if (_interfaceTypes.Value.Contains(ifType.ToString()))
            {
                return ((InterfaceDetails)_interfaceTypes.Value[ifType.ToString()]).TypeName;
            }
            return string.Empty;
        }

        public static string GetInterfaceTypeDescription(int ifType)
        {
            if (_interfaceTypes.Value.Contains(ifType.ToString()))
            {
                return ((InterfaceDetails)_interfaceTypes.Value[ifType.ToString()]).TypeDescription;
            }
            return string.Empty;
        }
        /// <summary>
        /// Only an exact object ID key matches here, with no prefix matching; a miss gives null,
        /// which lets callers walk up to a parent ID and try again.
        /// </summary>
        public static string GetVendor(string oid)
        {
            if (_sysobject.Value.Contains(oid))
            {
                return ((SysObjectDetails)_sysobject.Value[oid]).Vendor;
            }
            return null;
        }
        public static int? GetCategory(string oid)
        {
            if (_sysobject.Value.Contains(oid))
            {
                return ((SysObjectDetails)_sysobject.Value[oid]).Category;
            }
            return null;
        }
        /// <summary>
        /// Scans every row and returns the enterprise of the first whose vendor matches by exact,
        /// case-sensitive comparison. Hashtable order is undefined, so if rows for one vendor
        /// differ in enterprise, which one is returned is not fixed; no match gives null.
        /// </summary>
        public static int? GetEnterpriseID(string vendorName)
        {
            var hashTable = _sysobject.Value;
            foreach (DictionaryEntry item in hashTable)
            {
                SysObjectDetails sysObjectDetails = (SysObjectDetails)item.Value;
                if (sysObjectDetails.Vendor.Equals(vendorName))
                {
                    sysObjectDetails = (SysObjectDetails)item.Value;
                    return sysObjectDetails.Enterprise;
                }
            }
            return null;
        }

        string IDiscoveryDatabaseDAL.GetInterfaceTypeName(int ifType)
        {
            return GetInterfaceTypeName(ifType);
        }

        string IDiscoveryDatabaseDAL.GetInterfaceTypeDescription(int ifType)
        {
            return GetInterfaceTypeDescription(ifType);
        }

        string IDiscoveryDatabaseDAL.GetVendor(string oid)
        {
            return GetVendor(oid);
        }

        int? IDiscoveryDatabaseDAL.GetCategory(string oid)
        {
            return GetCategory(oid);
        }

        /// <summary>
        /// A vendor name with no row gives 0, as the database's lookup does.
        /// </summary>
        int IDiscoveryDatabaseDAL.GetEnterpriseID(string vendorName)
        {
            return GetEnterpriseID(vendorName) ?? 0;
        }

        /// <summary>
        /// Stored boxed in the Hashtable, so each reader casts the entry back to this type.
        /// </summary>
        private struct InterfaceDetails
        {
            public string TypeName { get; set; }
            public string TypeDescription { get; set; }
        }

        private struct SysObjectDetails
        {
            public int Category { get; set; }
            public int Enterprise { get; set; }
            public string Vendor { get; set; }
        }

        /// <summary>
        /// Finds the Type, Name and Description columns by header name, so the file's column order
        /// may change. Each later line is split on every comma, with no quoting, and a repeated
        /// type overwrites the earlier row. A missing header gives index -1, so the first data row
        /// throws; the catch logs it and the table read so far is returned.
        /// </summary>
        public static Hashtable PopulateAllTypes()
        {
            _log.Debug("Initiating all interfaces types from DB...");
            Hashtable _hashtable = new Hashtable();
            string InterfaceTypesFilePath = Path.Combine(ConfigsLocationHolder.DataFolderPath, "InterfaceTypes.csv");
            InterfaceDetails interfaceDetails = new InterfaceDetails();
            try
            {
                using (var reader = new StreamReader(InterfaceTypesFilePath))
                {
                    // An empty file makes ReadLine return null, so Split throws and the result is
                    // an empty table.
                    string[] headers = reader.ReadLine().Split(',');
                    int typeIndex = Array.IndexOf(headers, "Type");
                    int NameIndex = Array.IndexOf(headers, "Name");
                    int DescriptionIndex = Array.IndexOf(headers, "Description");
                    while (!reader.EndOfStream)
                    {
                        var values = reader.ReadLine().Split(',');
                        interfaceDetails = new InterfaceDetails();
                        interfaceDetails.TypeName = values[NameIndex];
                        interfaceDetails.TypeDescription = values[DescriptionIndex];
                        _hashtable[values[typeIndex]] = interfaceDetails;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error("Initiating all interface types from CSV file Exception : " + ex.Message);
            }
            _log.DebugFormat("Initiated {0} interface types.", _hashtable.Values.Count);
            return _hashtable;
        }
        /// <summary>
        /// Uses the same header scheme as PopulateAllTypes, but ObjectCategory and EnterpriseID are
        /// parsed as integers; an empty or non-numeric field throws and ends loading at that row,
        /// keeping the rows before it.
        /// </summary>
        public static Hashtable PopulateAllVendors()
        {
            _log.Debug("Initiating all vendors from DB...");
            Hashtable _hashtable = new Hashtable();
            string SWISysObjectFilePath = Path.Combine(ConfigsLocationHolder.DataFolderPath, "SWISysObjects.csv");
            SysObjectDetails sysObjectDetails = new SysObjectDetails();
            try
            {
                using (var reader = new StreamReader(SWISysObjectFilePath))
                {

                    string[] headers = reader.ReadLine().Split(',');
                    int objectCategory = Array.IndexOf(headers, "ObjectCategory");
                    int enterprise = Array.IndexOf(headers, "EnterpriseID");
                    int vendor = Array.IndexOf(headers, "Vendor");
                    int oid = Array.IndexOf(headers, "ObjectID");
                    while (!reader.EndOfStream)
                    {
                        var values = reader.ReadLine().Split(',');
                        sysObjectDetails = new SysObjectDetails();
                        sysObjectDetails.Category = Convert.ToInt32(values[objectCategory]);
                        sysObjectDetails.Enterprise = Convert.ToInt32(values[enterprise]);
                        sysObjectDetails.Vendor = values[vendor];
                        // Only trailing whitespace is trimmed, so lookups must match the key
                        // exactly; "1.3.6.1.4.1.9." and "1.3.6.1.4.1.9" are different keys.
                        string ID = values[oid].TrimEnd();
                        _hashtable[ID] = sysObjectDetails;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error("Initiating all vendors from CSV file Exception : " + ex.Message);
            }
            _log.DebugFormat("Initiated {0} vendors.", _hashtable.Values.Count);
            return _hashtable;
        }
    }
}
