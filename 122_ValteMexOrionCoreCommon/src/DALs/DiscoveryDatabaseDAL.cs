/*
 * Answers discovery lookups against the SWISysObjects and InterfaceTypes tables. Vendor and
 * interface-type lookups read Hashtables that PopulateAllVendors and PopulateAllTypes build from a
 * full table read, passed as factories to LazyWithoutExceptionCache and reached through its Value.
 * Category, enterprise ID and vendor-list queries go to the database on every call.
 * GetNodeCategorizer reads every OID/category pair into a tree keyed by OID segments. The explicit
 * interface members forward to the statics, so instance and static callers get the same results.
 */
using System;
using System.Collections;
using System.CodeDom;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ValteMex.Common.Threading;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.Data;
using ValteMex.Orion.Core.Common.Enums;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common.DALs
{

	public class DiscoveryDatabaseDAL : IDiscoveryDatabaseDAL
	{
		public const string ESXServerOID = "1.3.6.1.4.1.6876.60.1";

		/// <summary>
		/// Keys are trimmed OID strings and values are vendor names; filled by PopulateAllVendors.
		/// </summary>
		private static readonly LazyWithoutExceptionCache<Hashtable> _vendors =
			new LazyWithoutExceptionCache<Hashtable>(PopulateAllVendors);


		/// <summary>
		/// Keys are boxed int interface types and values are InterfaceDetails; filled by
		/// PopulateAllTypes.
		/// </summary>
		private static readonly LazyWithoutExceptionCache<Hashtable> _interfaceTypes =
			new LazyWithoutExceptionCache<Hashtable>(PopulateAllTypes);
		
		private static Log _log = new Log();


		private struct InterfaceDetails
		{
			public string TypeName { get; set; }
			public string TypeDescription { get; set; }
		}


		public static string GetInterfaceTypeName(int ifType)
		{
			if (_interfaceTypes.Value.Contains(ifType))
				return ((InterfaceDetails)_interfaceTypes.Value[ifType]).TypeName;

			// A missing type yields an empty string, not null; GetVendor differs and returns null.
			return String.Empty;
		}


		public static string GetInterfaceTypeDescription(int ifType)
		{
			if (_interfaceTypes.Value.Contains(ifType))
				return ((InterfaceDetails)_interfaceTypes.Value[ifType]).TypeDescription;

			return String.Empty;
		}


		/// <summary>
		/// The key is matched exactly; stored OIDs were trimmed, so an argument with surrounding
		/// spaces finds nothing.
		/// </summary>
		public static string GetVendor(string oid)
		{
			if (_vendors.Value.Contains(oid))
				return _vendors.Value[oid].ToString();

			return null;
		}


		public static int? GetCategory(string oid)
		{
			using (SqlCommand cmd = SqlHelper.GetTextCommand(@"SELECT [ObjectCategory] FROM [SWISysObjects] WHERE [ObjectID] = @oid"))
			{
				cmd.Parameters.AddWithValue("oid", oid);

				object value = SqlHelper.ExecuteScalar(cmd);

				// A missing row gives null and a NULL column gives DBNull; both map to a null
				// result.
				return value != null && value != DBNull.Value
					? (int?)value
					: null;
			}
		}

		public static TreeCategorizer<string, string, NodeCategory> GetNodeCategorizer()
		{
			var categoryTree = new TreeCategorizer<string, string, NodeCategory>(
				// this function defines what is a delimiter and how to extract path elements from string OID
				oid => (oid ?? "").Split('.').Where(s => !string.IsNullOrWhiteSpace(s)));


			using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT [ObjectID], [ObjectCategory] FROM [dbo].[SWISysObjects]"))
			using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
			{
				while (reader.Read())
				{
					var category = DatabaseFunctions.GetInt32(reader, 1);

					// hardcoded list where OID is on higher layer but the category is defined with different member than parent
					if (category == (int)NodeCategory.Printer || category == (int)NodeCategory.UPS || category == (int)NodeCategory.VoIP)
						category = (int)NodeCategory.Other;

					categoryTree.Add(
						DatabaseFunctions.GetString(reader, 0),
						(NodeCategory)category);
				}
			}

			return categoryTree;
		}

		public static int GetEnterpriseID(string vendorName)
		{
			// Lowest SearchOrder wins; among rows tied on it, the highest EnterpriseID is taken.
			using (SqlCommand cmd = SqlHelper.GetTextCommand(@"SELECT TOP 1 [EnterpriseID] FROM [SWISysObjects] WHERE [Vendor] = @vendor ORDER BY [SearchOrder], [EnterpriseID] DESC"))
			{
				cmd.Parameters.AddWithValue("vendor", vendorName);
				object value = SqlHelper.ExecuteScalar(cmd);
				// Returns 0 when no row matches the vendor or the ID is NULL.
				return value == null || value == DBNull.Value ? 0 : (int)value;
			}
		}

		public static DataTable GetVendors()
		{
			// Rows with EnterpriseID 0 or below and the 'Unknown' vendor are excluded.
			using (SqlCommand cmd = SqlHelper.GetTextCommand(
					 @"SELECT [Vendor], [ObjectID], [EnterpriseID]
                          FROM [SWISysObjects] 
                          WHERE [EnterpriseID] > 0 AND [Vendor] <> 'Unknown'
                          ORDER BY [Vendor]"))
			{
				return SqlHelper.ExecuteDataTable(cmd);
			}
		}

        public static Hashtable PopulateAllTypes()
        {
            _log.Debug("Initiating all interfaces types from DB...");
            Hashtable allVendors = new Hashtable();
            DataTable dt;
            using (SqlCommand cmd = SqlHelper.GetTextCommand(@"SELECT [Type], [Name], [Description] FROM [InterfaceTypes]"))
            {
                dt = SqlHelper.ExecuteDataTable(cmd);
            }

            foreach (DataRow row in dt.Rows)
            {
                int type = (int)row["Type"];
                string name = row["Name"].ToString();
                string description = row["Description"].ToString();

                // Negative types and rows with empty names are skipped; a repeated type keeps the
                // last row read.
                if ((type > -1) && (!String.IsNullOrEmpty(name)))
                {
                    InterfaceDetails details = new InterfaceDetails { TypeName = name, TypeDescription = description };

                    allVendors[type] = details;
                }
            }

            // The count is taken after filtering, so it can be lower than the row count.
            _log.DebugFormat("Initiated {0} types from DB.", allVendors.Values.Count);

            return allVendors;
        }

        public static Hashtable PopulateAllVendors()
        {
            _log.Debug("Initiating all vendors from DB...");
            Hashtable allVendors = new Hashtable();
            DataTable dt;
            using (SqlCommand cmd = SqlHelper.GetTextCommand(@"SELECT [ObjectID], [Vendor] FROM [SWISysObjects]"))
            {
                dt = SqlHelper.ExecuteDataTable(cmd);
            }

            foreach (DataRow row in dt.Rows)
            {
                string oid = row["ObjectID"].ToString().Trim();
                string vendor = row["Vendor"].ToString().Trim();

                // Both values are checked after trimming, so whitespace-only entries are skipped;
                // a repeated OID keeps the last vendor read.
                if ((!string.IsNullOrEmpty(vendor)) && (!string.IsNullOrEmpty(oid)))
                {
                    allVendors[oid] = vendor;
                }
            }
            _log.DebugFormat("Initiated {0} vendors from DB.", allVendors.Values.Count);

            return allVendors;

        }

		#region IDiscoveryDatabaseDAL implementation
		/// <summary>
		/// Each interface member only forwards to the static method of the same name.
		/// </summary>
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

		int IDiscoveryDatabaseDAL.GetEnterpriseID(string vendorName)
		{
			return GetEnterpriseID(vendorName);
		}
		#endregion
	}
}
