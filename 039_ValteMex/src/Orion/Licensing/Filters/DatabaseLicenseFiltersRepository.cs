/*
 * Persists license filters in the Licensing_LicenseFilters SQL table: rows are read back as
 * LicenseFamilyIdentityFilter objects, and filters are added or deleted by product name and
 * version or by tag. Enum-valued columns are written as enum names and parsed back, with fallbacks
 * when a value is not recognized. The add and remove methods log and swallow any exception and
 * report failure as false, while LoadAll lets database errors propagate to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Licensing.Contract;

namespace ValteMex.Orion.Licensing.Filters
{
    public class DatabaseLicenseFiltersRepository : ILicenseFiltersRepository
    {
        private static readonly Log Log = new Log();

        /// <summary>
        /// The insert is skipped when a row with the same version, product name and license type
        /// already exists, so repeated calls keep one row; the tag and application mode of an
        /// existing row are left as they were.
        /// </summary>
        private const string addFilterQuery = @"IF NOT EXISTS (SELECT Id FROM [dbo].[Licensing_LicenseFilters] WHERE [LicenseVersion]=@licenseVersion AND [ProductName]=@productName AND [LicenseType]=@licenseType)
             INSERT INTO [dbo].[Licensing_LicenseFilters]([LicenseVersion], [ProductName], [Tag], [LicenseType], [ApplicationMode]) VALUES (@licenseVersion, @productName, @tag, @licenseType, @applicationMode);";


        public IReadOnlyCollection<ILicenseFilter> LoadAll()
        {
            const string query = @"
SELECT [Id]
      ,[LicenseVersion]
      ,[ProductName]
      ,[Tag]
      ,[LicenseType]
      ,[ApplicationMode]
  FROM [dbo].[Licensing_LicenseFilters]";

            using (var sqlCommand = SqlHelper.GetTextCommand(query))
            {
                using (var dataReader = SqlHelper.ExecuteReader(sqlCommand))
                {
                    // ToArray drains the lazy private iterator while the reader is still open;
                    // enumerating it after the using blocks end would read from a disposed reader.
                    var filters = LoadAll(dataReader).ToArray();
                    // The printout is built only when trace logging is on, which avoids joining
                    // all filter texts otherwise.
                    if (Log.IsTraceEnabled)
                    {
                        // DefaultIfEmpty is applied to the filter texts before joining, so with no
                        // filters the printout is "NONE".
                        string printout = String.Join(Environment.NewLine, filters.Select(f => f.ToString()).DefaultIfEmpty("NONE"));
                        Log.Trace("Loaded license filters:" + Environment.NewLine + printout);
                    }
                    return filters;
                }
            }
        }

        public bool AddLicenseFilter(ILicenseFamilyIdentity licenseFamilyIdentity, string tag = null, LicenseType? licenseType = null, LicenseFilterApplicationMode applicationMode = LicenseFilterApplicationMode.Late)
        {
            try
            {
                using (var sqlCommand = SqlHelper.GetTextCommand(addFilterQuery))
                {
                    // A null licenseFamilyIdentity throws here, inside the try, so the caller
                    // receives false and an error log rather than an exception.
                    sqlCommand.Parameters.AddWithValue("@licenseVersion", licenseFamilyIdentity.LicenseVersion);
                    sqlCommand.Parameters.AddWithValue("@productName", licenseFamilyIdentity.ProductName);
                    // Tag and license type are nullable columns, so absent values are sent as
                    // DBNull; the license type and application mode are stored as enum names,
                    // which LoadAll parses back.
                    sqlCommand.Parameters.AddWithValue("@tag", tag ?? (object) DBNull.Value);
                    sqlCommand.Parameters.AddWithValue("@licenseType", licenseType?.ToString() ?? (object) DBNull.Value);
                    sqlCommand.Parameters.AddWithValue("@applicationMode", applicationMode.ToString());
                    Log.Trace($"Inserting new license filter for productname={licenseFamilyIdentity.ProductName} and version={licenseFamilyIdentity.LicenseVersion}. tag={tag ?? "null"}] type={licenseType?.ToString() ?? "null"}, applicationMode={applicationMode}");
                    // Failures surface as exceptions that the catch below turns into false.
                    var result = SqlHelper.ExecuteNonQuery(sqlCommand) >= -1; //Insert, however doesn't return number of rows effected (because of the IF NOT EXISTS)
                    return result;
                }
            }
            catch (Exception ex)
            {
                Log.Error("An error occured while trying to add a license filter.", ex);
                return false;
            }
        }

        public bool RemoveLicenseFilter(string filterTag)
        {
            try
            {
                // Deletes every row carrying this tag, whatever its product or version.
                using (var sqlCommand = SqlHelper.GetTextCommand("DELETE FROM [dbo].[Licensing_LicenseFilters] WHERE [Tag]=@tag"))
                {
                    sqlCommand.Parameters.AddWithValue("@tag", filterTag);
                    Log.Trace($"Removing license filter for tag={filterTag}");
                    // Deleting zero rows still gives true, so true means the statement ran, not
                    // that a filter existed.
                    var result = SqlHelper.ExecuteNonQuery(sqlCommand) >= 0;
                    return result;
                }
            }
            catch (Exception ex)
            {
                Log.Error("An error occured while trying to remove a license filter.", ex);
                return false;
            }
        }

        public bool RemoveLicenseFilter(ILicenseFamilyIdentity licenseFamilyIdentity)
        {
            try
            {
                // Deletes all rows for this product name and version, regardless of their tag or
                // license type.
                using (var sqlCommand = SqlHelper.GetTextCommand("DELETE FROM [dbo].[Licensing_LicenseFilters] WHERE [LicenseVersion]=@licenseVersion AND [ProductName]=@productName"))
                {
                    sqlCommand.Parameters.AddWithValue("@licenseVersion", licenseFamilyIdentity.LicenseVersion);
                    sqlCommand.Parameters.AddWithValue("@productName", licenseFamilyIdentity.ProductName);
                    Log.Trace($"Removing license filter for productname={licenseFamilyIdentity.ProductName} and version={licenseFamilyIdentity.LicenseVersion}");
                    var result = SqlHelper.ExecuteNonQuery(sqlCommand) >= 0;
                    return result;
                }
            }
            catch (Exception ex)
            {
                Log.Error("An error occured while trying to remove a license filter.", ex);
                return false;
            }
        }

        /// <summary>
        /// This iterator reads one row per step, so it must be consumed before the reader is
        /// disposed; database NULLs in string columns arrive as empty strings through
        /// Convert.ToString.
        /// </summary>
        private IEnumerable<ILicenseFilter> LoadAll(IDataReader reader)
        {
            while (reader.Read())
            {
                // Convert.ToInt32 throws on a NULL or non-numeric version, which stops the
                // enumeration and propagates out of LoadAll.
                var version = Convert.ToInt32(reader["LicenseVersion"]);
                var productName = Convert.ToString(reader["ProductName"]);
                var tag = Convert.ToString(reader["Tag"]);
                LicenseType? licenseType = null;

                // An empty or NULL LicenseType column leaves licenseType null, which
                // LicenseFamilyIdentityFilter.Matches treats as matching every license type.
                if (!String.IsNullOrEmpty(Convert.ToString(reader["LicenseType"])))
                {
                    // Parsing accepts the names that AddLicenseFilter writes; an unknown name also
                    // leaves null, which widens the filter to all license types.
                    if (!Enum.TryParse(Convert.ToString(reader["LicenseType"]), out LicenseType parsedLicenseType))
                    {
                        // An unsupported license type was specified. Error logged and licenseType set to null.
                        Log.ErrorFormat("Unsupported LicenseType={0}. Using default null value.", Convert.ToString(reader["LicenseType"]) ?? "null");
                    }
                    else
                        licenseType = parsedLicenseType;
                }


                // On failure TryParse leaves the enum's zero value, so the explicit assignment
                // below is what guarantees Late.
                if (!Enum.TryParse(Convert.ToString(reader["ApplicationMode"]), out LicenseFilterApplicationMode applicationMode))
                {
                    // An unsupported application mode was specified. Error logged and applicationMode set to Late.
                    Log.ErrorFormat("Unsupported ApplicationMode={0}. Using default LATE value.", Convert.ToString(reader["ApplicationMode"]) ?? "null");
                    applicationMode = LicenseFilterApplicationMode.Late;
                }

                var filter = new LicenseFamilyIdentityFilter(new LicenseFamilyIdentity(version, productName), tag, licenseType, applicationMode);
                yield return filter;
            }
        }
    }
}
