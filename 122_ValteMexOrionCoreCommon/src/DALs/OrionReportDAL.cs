/*
 * Stores and reads report definitions in the dbo.ReportDefinitions table through SqlHelper,
 * together with the per-account rows in dbo.ReportFavorites and the rows in
 * dbo.ReportJobDefinitions that share a ReportID. Query methods turn each row into an
 * OrionReportBase through CreateFromReader. Legacy reports are the rows with a non-null
 * LegacyPath, and they are looked up by Name plus LegacyPath. ImportReport hashes the incoming
 * definition with CalculateReportHash and, when asked, lets TryGetObsoleteReportId decide between
 * inserting, updating or skipping. Each statement runs as its own command with no transaction
 * shown, and the only shared state is the static log.
 */
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.Data;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Reporting.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace ValteMex.Orion.Core.Common.DALs
{
	/// <summary>
	/// Mixes static and instance methods; the instance methods read no instance fields, so any
	/// instance serves, and UpdateReport and CreateReport with string arguments need one only to
	/// reach the favorite helpers.
	/// </summary>
	public class OrionReportDAL
	{
        /// <summary>
        /// Shared by all calls and written only by TryGetObsoleteReportId, which logs why it chose
        /// each import action.
        /// </summary>
        private static readonly Log log = new Log();

        /// <summary>
        /// Result of TryGetObsoleteReportId: Insert makes ImportReport run its guarded INSERT,
        /// Update runs the UPDATE against the found ReportID, and None makes ImportReport return at
        /// once without touching the table.
        /// </summary>
        internal enum ImportReportAction
        {
            Insert,
            Update,
            None
        }

        /// <summary>
        /// Returns each non-blank limitation category once; NULL and empty-string categories are
        /// filtered out in SQL, and NOLOCK lets the read see uncommitted rows rather than wait on
        /// locks.
        /// </summary>
        public static List<string> GetAllLimitationCategories()
        {
            List<string> result = new List<string>();
            using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT DISTINCT [LimitationCategory] \r\n" +
                                                              "  FROM [dbo].[ReportDefinitions] WITH (NOLOCK)\r\n" +
                                                              "  Where [LimitationCategory] IS NOT NULL AND [LimitationCategory] <> ''"))
            {
                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        string category = DatabaseFunctions.GetString(reader, "LimitationCategory");
                        result.Add(category);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// True when at least one report row uses the category; the match is an SQL equality, so
        /// its case sensitivity follows the column collation.
        /// </summary>
        public static bool CheckLimitationCategoryExists(string categoryName)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT 1 \r\n" +
                                                              "  FROM [dbo].[ReportDefinitions] WITH (NOLOCK)\r\n" +
                                                              "  Where [LimitationCategory] = @category"))
            {
                cmd.Parameters.AddWithValue("@category", categoryName);
                DataTable result = SqlHelper.ExecuteDataTable(cmd);
                return result.Rows.Count > 0;
            }
        }

		/// <summary>
		/// Deletes by the report's Id, so the definition, its favorites and its job definitions are
		/// all removed.
		/// </summary>
		public static void DeleteReport(OrionReportBase report)
		{
            DeleteReportById(report.Id);
        }

		public static void DeleteReport(string name, string legacyPath)
		{
            using (SqlCommand cmd = SqlHelper.GetTextCommand("DECLARE @Results AS Table (ReportID int NOT NULL);  \r\n"+
                "DELETE FROM dbo.ReportDefinitions OUTPUT deleted.ReportID INTO @Results WHERE Name = @Name AND LegacyPath = @LegacyPath\r\nSELECT ReportID FROM @Results" ))
            {
				cmd.Parameters.AddWithValue("@Name", name);
				cmd.Parameters.AddWithValue("@LegacyPath", legacyPath);
				DataTable dataTable = SqlHelper.ExecuteDataTable(cmd);
				// A null table means no IDs came back, so there are no favorites to clean up.
				if (dataTable == null) return;
				foreach (DataRow row in dataTable.Rows)
                    DeleteReportFavoriteMarkForReport(row.Field<int>(0));
            }
		}

        /// <summary>
        /// Removes the definition first and then its favorites and job definitions, each in a
        /// separate command; an ID with no rows simply deletes nothing.
        /// </summary>
        public static void DeleteReportById(int reportID)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand("DELETE FROM dbo.ReportDefinitions WHERE ReportID = @id"))
            {
                cmd.Parameters.AddWithValue("@id", reportID);
                SqlHelper.ExecuteNonQuery(cmd);
            }

            using (SqlCommand cmd = SqlHelper.GetTextCommand("DELETE FROM dbo.ReportFavorites WHERE ReportID = @id"))
            {
                cmd.Parameters.AddWithValue("@id", reportID);
                SqlHelper.ExecuteNonQuery(cmd);
            }
            using (SqlCommand cmd = SqlHelper.GetTextCommand("DELETE FROM dbo.ReportJobDefinitions WHERE ReportID = @id"))
            {
                cmd.Parameters.AddWithValue("@id", reportID);
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        public static void DeleteReportByIds(IList<int> ids)
        {
            List<string> prefixList = new List<string>(ids.Count);
            List<SqlParameter> sqlParameters = new List<SqlParameter>(ids.Count);
            for (int i = 0; i < ids.Count; i++)
            {
                string prefix = "@prefix" + i.ToString();
                prefixList.Add(prefix);
                sqlParameters.Add(new SqlParameter(prefix, ids[i]));
            }
            string concatPrefixses = string.Join(", ", prefixList);

            string sqlTextReport = string.Format("DELETE FROM dbo.ReportDefinitions WHERE ReportID in ({0})",
                concatPrefixses);
            string sqlTextFavorite = string.Format("DELETE FROM dbo.ReportFavorites WHERE ReportID in ({0})",
                concatPrefixses);
            string sqlTextJobs = string.Format("DELETE FROM dbo.ReportJobDefinitions WHERE ReportID in ({0})",
                concatPrefixses);

            // The three deletes use the same SqlParameter objects in turn.
            using (SqlCommand cmd = SqlHelper.GetTextCommand(sqlTextReport))
            {
                cmd.Parameters.AddRange(sqlParameters.ToArray());
                SqlHelper.ExecuteNonQuery(cmd);
                // A SqlParameter can belong to only one parameter collection at a time, so the
                // parameters are detached here before the next command adds them again.
                cmd.Parameters.Clear();
            }

            using (SqlCommand cmd = SqlHelper.GetTextCommand(sqlTextFavorite))
            {
                cmd.Parameters.AddRange(sqlParameters.ToArray());
                SqlHelper.ExecuteNonQuery(cmd);
                cmd.Parameters.Clear();
            }
            using (SqlCommand cmd = SqlHelper.GetTextCommand(sqlTextJobs))
            {
                cmd.Parameters.AddRange(sqlParameters.ToArray());
                SqlHelper.ExecuteNonQuery(cmd);
                cmd.Parameters.Clear();
            }
        }


        /// <summary>
        /// Removes only the given account's mark; other accounts' favorites on the same report
        /// stay.
        /// </summary>
        public void DeleteReportFavoriteMark(int reportId, string accountId)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand("DELETE FROM dbo.ReportFavorites WHERE ReportID = @reportID AND AccountID = @accountID"))
            {
                cmd.Parameters.AddWithValue("@reportID", reportId);
                cmd.Parameters.AddWithValue("@accountID", accountId);
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }
        /// <summary>
        /// Removes every account's mark on the report; DeleteReport by name and path calls this for
        /// each deleted ID.
        /// </summary>
        public static void DeleteReportFavoriteMarkForReport(int reportId)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand("DELETE FROM dbo.ReportFavorites WHERE ReportID = @reportID"))
            {
                cmd.Parameters.AddWithValue("@reportID", reportId);
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }
        /// <summary>
        /// The IF NOT EXISTS guard keeps at most one favorite row per report and account, so
        /// calling this twice adds nothing the second time.
        /// </summary>
        public void AddReportFavoriteMark(int reportId, string accountId)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand("IF NOT EXISTS (SELECT * FROM [dbo].[ReportFavorites] WHERE ReportID = @reportId AND AccountID = @accountId)\r\n" +
                                                                "BEGIN\r\n" +
                                                                    "INSERT INTO [dbo].[ReportFavorites]\r\n           ([ReportID], [AccountID])\r\n     VALUES\r\n           (@reportId, @accountId)\r\n" +
                                                                "END"))
            {
                cmd.Parameters.AddWithValue("@reportId", reportId);
                cmd.Parameters.AddWithValue("@accountId", accountId);
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }
		/// <summary>
		/// Loads every row with a non-null LegacyPath as a full OrionReportBase, definition
		/// included.
		/// </summary>
		public static IEnumerable<OrionReportBase> GetAllLegacyReports()
		{
			List<OrionReportBase> result = new List<OrionReportBase>();

            using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT * FROM dbo.ReportDefinitions WHERE LegacyPath IS NOT NULL"))
            {
				using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
				{
					while (reader.Read())
					{
                        OrionReportBase item = CreateFromReader(reader);
						result.Add(item);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Counts the same rows GetAllLegacyReports returns; it returns 0 when the helper returns
		/// no table or no rows.
		/// </summary>
		public static int GetLegacyReportsCount()
		{
            int ret = 0;
			using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT COUNT(*) AS Cnt FROM dbo.ReportDefinitions WHERE LegacyPath IS NOT NULL"))
			{
                DataTable res = SqlHelper.ExecuteDataTable(cmd);
                if (res != null && res.Rows.Count > 0)
                {
                    ret = res.Rows[0].Field<int>(0);
                }
			}
			return ret;
		}

		/// <summary>
		/// TOP 1 with no ORDER BY, so if several rows share Name and LegacyPath, which one comes
		/// back is not fixed; returns null when none match.
		/// </summary>
		public static OrionReportBase GetLegacyReportByPath(string name, string legacyPath)
		{
			using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT TOP 1 * FROM dbo.ReportDefinitions WHERE Name = @Name AND LegacyPath = @LegacyPath"))
			{
				cmd.Parameters.AddWithValue("@Name", name);
				cmd.Parameters.AddWithValue("@LegacyPath", legacyPath);
				using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
				{
					if (reader.Read())
					{
                        return CreateFromReader(reader);
					}
				}
			}

			return null;
		}

        /// <summary>
        /// Reads every report, legacy or not, keeping only Name and Title.
        /// </summary>
        public static List<ReportNameAndTitle> GetAllReportsNamesAndTitles()
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand("select Name, Title from [dbo].[ReportDefinitions]"))
            {
                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    List<ReportNameAndTitle> result = new List<ReportNameAndTitle>();
                    while (reader.Read())
                    {
                        result.Add(new ReportNameAndTitle()
                            {
                                Name = DatabaseFunctions.GetString(reader, "Name"),
                                Title = DatabaseFunctions.GetString(reader, "Title")
                            });
                    }
                    return result;
                }
            }
        }

		/// <summary>
		/// Matches LegacyPath exactly equal to \Reports and a ModuleTitle that is not blank after
		/// left-trimming; a NULL ModuleTitle makes the comparison unknown, so those rows are left
		/// out as well.
		/// </summary>
		public static List<String> GetAllLegacyReportNames()
		{
		    using (SqlCommand cmd = SqlHelper.GetTextCommand(@"Select Name
from [dbo].[ReportDefinitions]
Where LegacyPath = '\Reports' And Ltrim(ModuleTitle) <> ''"))
            {
				using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
				{
                    List<string> result = new List<string>();
					while (reader.Read())
					{
                        result.Add(DatabaseFunctions.GetString(reader, "Name"));
                    }
                    return result;
				}
			}
		}

		/// <summary>
		/// Returns null when no row has the ID; TOP 1 is only a guard, since a single row is
		/// expected per ID.
		/// </summary>
		public static OrionReportBase GetReport(int reportID)
		{
			using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT TOP 1 * FROM dbo.ReportDefinitions WITH (NOLOCK) WHERE ReportID = @id"))
			{
				cmd.Parameters.AddWithValue("@id", reportID);
				using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
				{
					if (reader.Read())
					{
                        return CreateFromReader(reader);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Looks up by Name alone, ignoring LegacyPath, and returns the first match or null.
		/// </summary>
		public static OrionReportBase GetReport(String name)
		{
			using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT TOP 1 * FROM dbo.ReportDefinitions WITH (NOLOCK) WHERE Name = @name"))
			{
				cmd.Parameters.AddWithValue("@name", name);
				using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
				{
					if (reader.Read())
					{
                        return CreateFromReader(reader);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first row whose ReportGuid matches, or null; the guid is bound as a Guid
		/// value here, while the import methods send it as a VarChar string.
		/// </summary>
		public static OrionReportBase GetReportByGuid(Guid reportGuid)
		{
			using (SqlCommand cmd = SqlHelper.GetTextCommand(@"
				SELECT TOP 1 * 
				FROM dbo.ReportDefinitions WITH (NOLOCK) 
				WHERE ReportGuid = @ReportGuid"))
			{
				cmd.Parameters.AddWithValue("ReportGuid", reportGuid);
				using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
				{
					if (reader.Read())
					{
						return CreateFromReader(reader);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// When checkHash is false the action stays Insert, and the INSERT only writes a row if no
		/// row already has the report's guid. When checkHash is true, TryGetObsoleteReportId picks
		/// the action and supplies the ReportID that the UPDATE targets. The None case returns that
		/// existing ReportID, and the other cases return what SqlHelper.ExecuteNonQuery returns.
		/// </summary>
		public static int ImportReport(Report report, string definition, bool checkHash = false)
		{
			// The hash is of the definition text as passed in, so it is computed the same way as
			// the stored-definition hash that TryGetObsoleteReportId compares it with.
			string reportHash = CalculateReportHash(definition);
			int reportId = 0;
			ImportReportAction importAction = ImportReportAction.Insert;
			if (checkHash)
			{
				importAction = TryGetObsoleteReportId(report.ReportGuid, reportHash, report.SourceHash, out reportId);
			}
			if (importAction == ImportReportAction.None)
			{
				return reportId;
			}

			using (
				SqlCommand cmd = SqlHelper.GetTextCommand(importAction == ImportReportAction.Update
					? @"
UPDATE [dbo].[ReportDefinitions]
   SET [Name] = @Name
      ,[Title] = @Title
      ,[SubTitle] = @SubTitle
      ,[Type] = @Type
      ,[Description] = @Description
      ,[Category] = @Category
      ,[Definition] = @Definition
      ,[ModuleTitle] = @ModuleTitle
      ,[LimitationCategory] = @LimitationCategory
      ,[Hash] = @ReportHash
      ,[OrionFeatureName] = @OrionFeatureName
      ,[LicenseFeatureName] = @LicenseFeatureName
 WHERE [ReportID] = @ReportId AND [ReportGuid] = @ReportGuid
"
					: "IF NOT EXISTS (SELECT * FROM [dbo].[ReportDefinitions] WHERE ReportGuid  = @ReportGuid)\r\n" +
						"BEGIN\r\n" + "INSERT INTO [dbo].[ReportDefinitions]\r\n" +
						"           ([Name], [Title], [SubTitle], [Type], [Description], [Category], [Definition], [ModuleTitle], [LimitationCategory], [Hash], [OrionFeatureName], [LicenseFeatureName])\r\n" +
						"     VALUES\r\n" +
						"           (@Name, @Title, @SubTitle, @Type, @Description, @Category, @Definition, @ModuleTitle, @LimitationCategory, @ReportHash, @OrionFeatureName, @LicenseFeatureName)\r\n" +
						"END"
				)
			)
			{
				cmd.Parameters.AddWithValue("@Name", report.Name);
				cmd.Parameters.AddWithValue("@Title", report.Header.Title);
				cmd.Parameters.AddWithValue("@SubTitle", report.Header.SubTitle);
				// Imported reports always get an empty Type, and a null ModuleTitle becomes an
				// empty string below, while empty feature names are stored as NULL.
				cmd.Parameters.AddWithValue("@Type", string.Empty);
				cmd.Parameters.AddWithValue("@Description", report.Description);
				cmd.Parameters.AddWithValue("@Category", report.Category);
				cmd.Parameters.AddWithValue("@Definition", definition);
				cmd.Parameters.AddWithValue("@ModuleTitle", report.ModuleTitle != null ? report.ModuleTitle : string.Empty);
				cmd.Parameters.AddWithValue("@LimitationCategory", report.LimitationCategory);
				// Sent on both paths, but only the UPDATE statement uses @ReportId; on the Insert
				// path it is 0.
				cmd.Parameters.AddWithValue("@ReportId", reportId);
				// The hash of the imported definition is saved in the Hash column, which
				// TryGetObsoleteReportId later compares with a fresh hash of the stored Definition
				// to see whether the row was edited after import.
				cmd.Parameters.AddWithValue("@ReportHash", reportHash);
				cmd.Parameters.AddWithValue("@OrionFeatureName", !string.IsNullOrEmpty(report.OrionFeatureName) ? report.OrionFeatureName : DBNull.Value);
				cmd.Parameters.AddWithValue("@LicenseFeatureName", !string.IsNullOrEmpty(report.LicenseFeatureName) ? report.LicenseFeatureName : DBNull.Value);
				// @ReportGuid is always declared because both statements reference it. An empty
				// guid is sent as NULL, which matches no stored row.
				if (report.ReportGuid != Guid.Empty)
				{
					cmd.Parameters.Add("@ReportGuid", SqlDbType.VarChar).Value = report.ReportGuid.ToString();
				}
				else
				{
					cmd.Parameters.Add("@ReportGuid", SqlDbType.VarChar).Value = DBNull.Value;
				}
				return SqlHelper.ExecuteNonQuery(cmd);
			}
		}

		/// <summary>
		/// UTF-8 bytes of the definition are hashed with SHA-256, and the 32 bytes are written as
		/// 64 uppercase hex digits, two per byte (a byte of 10 becomes "0A"). A null definition is
		/// hashed as the empty string, so it never throws.
		/// </summary>
		public static string CalculateReportHash(string definition)
		{
			byte[] thedata = Encoding.UTF8.GetBytes(definition ?? string.Empty);
			var sha = new SHA256CryptoServiceProvider();
			byte[] hashYaml = sha.ComputeHash(thedata);
			return string.Concat(Array.ConvertAll(hashYaml, x => x.ToString("X2")));
		}

		/// <summary>
		/// Finds the stored row with the same guid and decides what an import should do. If the
		/// stored definition hashes the same as the incoming one, the result is None. If the stored
		/// hash is in the import file's list of earlier source hashes, or it still equals the Hash
		/// saved at the last import, the result is Update. Any other case, including a missing row
		/// or an empty guid, gives Insert with reportId 0.
		/// </summary>
		internal static ImportReportAction TryGetObsoleteReportId(
			Guid reportGuid, 
			string reportHash,
			IEnumerable<string> sourceHashMatch, 
			out int reportId)
		{
			reportId = 0;
			if (reportGuid == Guid.Empty)
			{
				return ImportReportAction.Insert;
			}
			// A null list is only logged; the source-hash check below is skipped for it.
			if (sourceHashMatch == null)
			{
			    log.DebugFormat("The source hash set from imported report file is empty.");
			}
			string actualHash = null;
			string actualDefinition = null;
			// These stay null when no row has the guid, so every comparison below is false and the
			// method falls through to Insert.
			string actualDefinitionHash = null;
			using (
				SqlCommand cmd =
					SqlHelper.GetTextCommand(
						@"
SELECT TOP 1 [ReportID], [Definition], [Hash]
FROM [dbo].[ReportDefinitions] WITH (NOLOCK)
WHERE [ReportGuid] = @ReportGuid")
				)
			{
				cmd.Parameters.Add("@ReportGuid", SqlDbType.VarChar).Value = reportGuid.ToString();
				using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
				{
					if (reader.Read())
					{
						reportId = DatabaseFunctions.GetInt32(reader, "ReportID");
						actualHash = DatabaseFunctions.GetString(reader, "Hash");
						actualDefinition = DatabaseFunctions.GetString(reader, "Definition");
						// Hashing the stored Definition, not trusting the stored Hash column,
						// shows whether the text itself changed since it was written.
						actualDefinitionHash = CalculateReportHash(actualDefinition);
						log.VerboseFormat("The SQL values for actual report guid '{0}' => Hash: '{1}'; DefinitionHash: '{2}';", reportId, actualHash, actualDefinitionHash);
					}
				}
			}
			// Ignoring case lets hex hashes written in lowercase elsewhere match the uppercase
			// output of CalculateReportHash.
			if (string.Equals(actualDefinitionHash, reportHash, StringComparison.OrdinalIgnoreCase))
			{
			    log.DebugFormat("The actual report definition is not obsolete. The definition hash '{0}' is the same as from imported report file '{1}'.", actualDefinitionHash, reportHash);
				return ImportReportAction.None;
			}
			// Update here means the stored definition is one of the report's own earlier versions
			// listed by the import file, so it can be replaced.
			if (sourceHashMatch != null && sourceHashMatch.Any(hash => 
				{
					bool res = string.Equals(actualDefinitionHash, hash, StringComparison.OrdinalIgnoreCase);
				    log.VerboseFormat("Compare ActualHash '{0}' vs SourceHash '{1}' => {2}", actualDefinitionHash, hash, res);
					return res;
				}))
			{
			    log.DebugFormat("The actual report definition is obsolete. The definition hash '{0}' is found in source hash set from imported report file.", actualDefinitionHash);
				return ImportReportAction.Update;
			}
			// A stored Hash that still matches the stored Definition means nobody edited the row
			// after its last import, so it may be overwritten; an empty Hash never qualifies.
			if (!string.IsNullOrEmpty(actualHash) && string.Equals(actualDefinitionHash, actualHash, StringComparison.OrdinalIgnoreCase))
			{
			    log.DebugFormat("The actual report definition is obsolete. The definition hash '{0}' is the same as actual hash '{1}'.", actualDefinitionHash, actualHash);
				return ImportReportAction.Update;
			}
		    // Reached when the stored row was changed locally; Insert is returned, and the
		    // INSERT's guid guard then writes nothing because that guid already exists.
		    log.Debug("The actual report definition is not obsolete.");
			return ImportReportAction.Insert;
		}

		/// <summary>
		/// Inserts only when no row has the same Name and LegacyPath, so repeated calls with one
		/// legacy report add one row; it returns the helper's ExecuteNonQuery result rather than
		/// the new ID.
		/// </summary>
		public static int CreateReport(OrionReportBase report)
		{
            using (SqlCommand cmd = SqlHelper.GetTextCommand("IF NOT EXISTS (SELECT * FROM [dbo].[ReportDefinitions] WHERE Name = @Name AND LegacyPath = @LegacyPath)\r\n" +
                                                              "BEGIN\r\n" +
                                                                 "INSERT INTO [dbo].[ReportDefinitions]\r\n" +
                                                                    "           ([Name], [Title], [SubTitle], [Type], [Description], [Category], [LegacyPath], [Definition], [ModuleTitle], [LimitationCategory])\r\n" +
                                                                    "     VALUES\r\n" +
                                                                    "           (@Name, @Title, @SubTitle, @Type, @Description, @Category, @LegacyPath, @Definition, @ModuleTitle, @LimitationCategory)\r\n" +
                                                              "END"))
            {
                cmd.Parameters.AddWithValue("@Name", report.Name);
                cmd.Parameters.AddWithValue("@Title", report.Title);
                cmd.Parameters.AddWithValue("@SubTitle", report.SubTitle);
                cmd.Parameters.AddWithValue("@Type", report.Type);
                cmd.Parameters.AddWithValue("@Description", report.Description);
                cmd.Parameters.AddWithValue("@Category", report.Category);
                cmd.Parameters.AddWithValue("@LegacyPath", report.LegacyPath);
                cmd.Parameters.AddWithValue("@Definition", report.Definition);
                cmd.Parameters.AddWithValue("@ModuleTitle", report.ModuleTitle);
                cmd.Parameters.AddWithValue("@LimitationCategory", report.LimitationCategory);

                return SqlHelper.ExecuteNonQuery(cmd);
            }
		}

        /// <summary>
        /// Updates the editable fields by ReportID and then sets or clears the account's favorite
        /// mark; Type, ModuleTitle and LegacyPath are left as stored.
        /// </summary>
        public void UpdateReport(int reportId, string name, string description,
		    string limitationCategory, string category, string title, string subtitle, string definition, string isFavorite, string accountId)
        {
            using (
                SqlCommand cmd =
                    SqlHelper.GetTextCommand(@"
UPDATE [dbo].[ReportDefinitions]
   SET [Name] = @Name
      ,[Title] = @Title
      ,[SubTitle] = @SubTitle
      ,[Description] = @Description
      ,[Category] = @Category
      ,[Definition] = @Definition
      ,[LimitationCategory] = @LimitationCategory
	WHERE ReportID = @ReportID
  "
                        )
                )
            {
                cmd.Parameters.AddWithValue("@ReportID", reportId);
                cmd.Parameters.AddWithValue("@Name", name);
                cmd.Parameters.AddWithValue("@Title", title);
                cmd.Parameters.AddWithValue("@SubTitle", subtitle);
                cmd.Parameters.AddWithValue("@Description", description);
                cmd.Parameters.AddWithValue("@Category", category);
                cmd.Parameters.AddWithValue("@Definition", definition);
                cmd.Parameters.AddWithValue("@LimitationCategory", limitationCategory);


                SqlHelper.ExecuteNonQuery(cmd);
            }

            bool favorite;
            // bool.TryParse accepts "true" or "false" in any case, so a null or any other value
            // (such as "1") leaves the favorite mark unchanged.
            if (bool.TryParse(isFavorite, out favorite))
            {
                if (favorite)
                {
                    AddReportFavoriteMark(reportId, accountId);
                }
                else
                {
                    DeleteReportFavoriteMark(reportId, accountId);
                }
            }
        }

        /// <summary>
        /// Inserts a non-legacy report owned by accountId and returns its new ID; SCOPE_IDENTITY()
        /// returns a numeric value that Convert.ToInt32 turns into an int.
        /// </summary>
        public int CreateReport(string name, string description, string limitationCategory, string category, string title, string subtitle, string definition, string isFavorite, string accountId)
        {
            int reportId;
            using (SqlCommand cmd = SqlHelper.GetTextCommand("\r\nINSERT INTO [dbo].[ReportDefinitions]\r\n" +
                                                                    "           ([Name], [Title], [SubTitle], [Type], [Description], [Category], [Definition], [ModuleTitle], [LimitationCategory], [Owner])\r\n" +
                                                                    "     VALUES\r\n" +
                                                                    "           (@Name, @Title, @SubTitle, @Type, @Description, @Category, @Definition, @ModuleTitle, @LimitationCategory, @Owner)\r\nSELECT Scope_Identity();\r\n"))
            {
                cmd.Parameters.AddWithValue("@Name", name);
                cmd.Parameters.AddWithValue("@Title", title);
                cmd.Parameters.AddWithValue("@SubTitle", subtitle);
                cmd.Parameters.AddWithValue("@Type", string.Empty);
                cmd.Parameters.AddWithValue("@Description", description);
                cmd.Parameters.AddWithValue("@Category", category);
                cmd.Parameters.AddWithValue("@Definition", definition);
                cmd.Parameters.AddWithValue("@ModuleTitle", string.Empty);
                cmd.Parameters.AddWithValue("@LimitationCategory", limitationCategory);
                cmd.Parameters.AddWithValue("@Owner", accountId);

                reportId = Convert.ToInt32(SqlHelper.ExecuteScalar(cmd));
            }

            bool favorite;
            // Only a parsed true adds a mark, since a new report has no favorites to remove.
            if (bool.TryParse(isFavorite, out favorite) && favorite)
                AddReportFavoriteMark(reportId, accountId);

            return reportId;
        }
        /// <summary>
        /// Copies an existing report as a new row owned by accountId and returns the new ID; the ID
        /// must exist, since GetReport returns null otherwise and the Definition access would then
        /// fail.
        /// </summary>
        public int DuplicateReport(int reportId, string accountId)
        {
            OrionReportBase report = GetReport(reportId);

            // The definition must be well-formed XML, or XDocument.Parse throws before anything is
            // inserted.
            var def = XDocument.Parse(report.Definition);
            // ReportGuid is searched for in the root element's namespace, so a definition with a
            // default namespace still matches.
            XNamespace ns = def.Root == null ? (XNamespace)string.Empty : def.Root.Name.Namespace;
            var reportGuidEl = def.Descendants(ns + "ReportGuid").FirstOrDefault();
            if (reportGuidEl!=null)
            {
                // Resetting the first ReportGuid element to Guid.Empty keeps the copy from
                // carrying the source report's guid; with no such element the definition is copied
                // as is.
                reportGuidEl.SetValue(Guid.Empty.ToString());
                report.Definition = def.ToString();
            }

            // LegacyPath is not in the column list, so the copy is never a legacy report even when
            // the source was.
            using (SqlCommand cmd = SqlHelper.GetTextCommand(@"				
INSERT INTO [dbo].[ReportDefinitions]
           ([Name], [Title], [SubTitle], [Type], [Description], [Category], [Definition], [ModuleTitle], [LimitationCategory], [Owner])
    VALUES
           (@Name, @Title, @SubTitle, @Type, @Description, @Category, @Definition, @ModuleTitle, @LimitationCategory, @Owner)
SELECT Scope_Identity();
"))
            {
                cmd.Parameters.AddWithValue("@Name", report.Name);
                cmd.Parameters.AddWithValue("@Title", report.Title);
                cmd.Parameters.AddWithValue("@SubTitle", report.SubTitle);
                cmd.Parameters.AddWithValue("@Type", report.Type);
                cmd.Parameters.AddWithValue("@Description", report.Description);
                cmd.Parameters.AddWithValue("@Category", report.Category);
                cmd.Parameters.AddWithValue("@Definition", report.Definition);
                cmd.Parameters.AddWithValue("@ModuleTitle", report.ModuleTitle);
                cmd.Parameters.AddWithValue("@LimitationCategory", report.LimitationCategory);
                cmd.Parameters.AddWithValue("@Owner", accountId);

                return Convert.ToInt32(SqlHelper.ExecuteScalar(cmd));
            }

        }
        /// <summary>
        /// Writes the report's own Definition; the old name and path, when both are given, pick
        /// which row is updated.
        /// </summary>
        public static void UpdateReport(OrionReportBase report, String oldName, String oldLegacyPath)
		{
            UpdateReport(report.Id, report, report.Definition, oldName, oldLegacyPath);
        }

        public static void UpdateReport(OrionReportBase report, String definition, String oldName, String oldLegacyPath)
		{
            UpdateReport(report.Id, report, definition, oldName, oldLegacyPath);
        }
		/// <summary>
		/// When both oldName and oldLegacyPath are non-empty, the row is found by that old pair, so
		/// a legacy report can be renamed or moved; otherwise it is found by reportID. For example,
		/// oldName "A" with a null oldLegacyPath updates by ID.
		/// </summary>
		public static void UpdateReport(int reportID, OrionReportBase report, String definition, String oldName, String oldLegacyPath)
		{
		    string where = string.IsNullOrEmpty(oldLegacyPath) || string.IsNullOrEmpty(oldName) ? "WHERE ReportID = @ReportID" : "WHERE Name = @OldName AND LegacyPath = @OldLegacyPath";
			using (SqlCommand cmd = SqlHelper.GetTextCommand(string.Format(@"
UPDATE [dbo].[ReportDefinitions]
   SET [Name] = @Name
      ,[Title] = @Title
      ,[SubTitle] = @SubTitle
      ,[Type] = @Type
      ,[Description] = @Description
      ,[Category] = @Category
      ,[LegacyPath] = @LegacyPath
      ,[Definition] = @Definition
      ,[ModuleTitle] = @ModuleTitle
      ,[LimitationCategory] = @LimitationCategory
  {0}", where)))
			{
				// @ReportID is always added even when the WHERE clause uses the old name and path.
				cmd.Parameters.AddWithValue("@ReportID", reportID);
				cmd.Parameters.AddWithValue("@Name", report.Name);
				cmd.Parameters.AddWithValue("@Title", report.Title);
				cmd.Parameters.AddWithValue("@SubTitle", report.SubTitle);
				cmd.Parameters.AddWithValue("@Type", report.Type);
				cmd.Parameters.AddWithValue("@Description", report.Description);
				cmd.Parameters.AddWithValue("@Category", report.Category);
				// An empty LegacyPath is stored as NULL, which takes the row out of the LegacyPath
				// IS NOT NULL legacy queries.
				cmd.Parameters.AddWithValue("@LegacyPath", (string.IsNullOrEmpty(report.LegacyPath) ? DBNull.Value : report.LegacyPath));
				cmd.Parameters.AddWithValue("@Definition", definition);
				cmd.Parameters.AddWithValue("@ModuleTitle", report.ModuleTitle);
				cmd.Parameters.AddWithValue("@LimitationCategory", report.LimitationCategory);
                // The old-key parameters are added under the same condition that chose the WHERE
                // clause, so the SQL always has the names it refers to.
                if (!string.IsNullOrEmpty(oldLegacyPath) && !string.IsNullOrEmpty(oldName)) 
                {
                    cmd.Parameters.AddWithValue("@OldLegacyPath", oldLegacyPath);
                    cmd.Parameters.AddWithValue("@OldName", oldName);
                }

				SqlHelper.ExecuteNonQuery(cmd);
			}
		}

		/// <summary>
		/// Each of these overloads passes no old name or path, so the update always targets the
		/// report's ID.
		/// </summary>
		public static void UpdateReport(OrionReportBase report)
		{
			UpdateReport(report, report.Definition);
		}

		public static void UpdateReport(OrionReportBase report, String definition)
		{
            UpdateReport(report.Id, report, definition);
		}

		public static void UpdateReport(int reportID, OrionReportBase report, String definition)
		{
            UpdateReport(reportID, report, definition, null, null);
		}

		/// <summary>
		/// Bulk-copies into ReportDefinitions only the reports whose LegacyPath and Name are not
		/// already stored as a legacy report; null or empty input does nothing.
		/// </summary>
		public static void PopulateOrionReports(ICollection<OrionReportBase> reports)
		{
			if(reports == null || reports.Count == 0) return;

			// The key is Path.Combine(LegacyPath, Name), so LegacyPath \Reports with Name Nodes
			// becomes \Reports\Nodes; both values must be non-null, since Path.Combine rejects
			// null.
			IEnumerable<string> existingLegacyReports = GetAllLegacyReports().Select(item => Path.Combine(item.LegacyPath, item.Name)) ;

			// The index numbers in the switch must stay in step with the column names array below,
			// since index i is read as the column named at position i.
			SinglePropertyAccessor<OrionReportBase> dataReaderAccesor = new SinglePropertyAccessor<OrionReportBase>(
				(int index, OrionReportBase item) =>
					{
						switch(index)
						{
							case 0: return item.Name;
							case 1: return item.Title;
							case 2: return item.SubTitle;
							case 3: return item.Type;
							case 4: return item.Description;
							case 5: return item.Category;
							case 6: return item.LegacyPath;
							case 7: return item.Definition;
							case 8: return item.ModuleTitle;
							case 9: return item.LimitationCategory;
							default: throw new ArgumentOutOfRangeException("index", index, "Value not supported");
						}
					},
					new[]
				{
					"Name",
					"Title",
					"SubTitle",
					"Type",
					"Description",
					"Category",
					"LegacyPath",
					"Definition",
					"ModuleTitle",
					"LimitationCategory"
				});

			// With no stored legacy reports the whole input is copied; otherwise each input report
			// is checked against the existing keys, and only unmatched ones are passed to the bulk
			// copy.
			using(EnumerableDataReader<OrionReportBase> dataReader 
				= new EnumerableDataReader<OrionReportBase>(dataReaderAccesor, existingLegacyReports.Count() <= 0 ? reports : reports.Where(item => !existingLegacyReports.Contains(Path.Combine(item.LegacyPath, item.Name)))))
			{
				// Maps each source column to the table column of the same name; columns not
				// listed, such as Hash and the feature names, are left to the table's defaults.
				SqlHelper.ExecuteBulkCopy("ReportDefinitions", dataReader, SqlBulkCopyOptions.Default, new Dictionary<string, string> { 
																											{"Name", "Name"}, 
																											{"Title", "Title"}, 
																											{"SubTitle", "SubTitle"}, 
																											{"Type", "Type"}, 
																											{"Description", "Description"}, 
																											{"Category", "Category"}, 
																											{"LegacyPath", "LegacyPath"}, 
																											{"Definition", "Definition"}, 
																											{"ModuleTitle", "ModuleTitle"}, 
																											{"LimitationCategory", "LimitationCategory"} });
			}
		}

		/// <summary>
		/// The reader must include every column named here, which the SELECT * queries supply;
		/// IsWeb is always true, and Hash and LicenseFeatureName are not read.
		/// </summary>
		public static OrionReportBase CreateFromReader(IDataReader reader)
		{
            return new OrionReportBase
			{
				Id = DatabaseFunctions.GetInt32(reader, "ReportID"),
				Name = DatabaseFunctions.GetString(reader, "Name"),
				Title = DatabaseFunctions.GetString(reader, "Title"),
				SubTitle = DatabaseFunctions.GetString(reader, "SubTitle"),
				Type = DatabaseFunctions.GetString(reader, "Type"),
				Description = DatabaseFunctions.GetString(reader, "Description"),
				Category = DatabaseFunctions.GetString(reader, "Category"),
				LegacyPath = DatabaseFunctions.GetString(reader, "LegacyPath"),
				Definition = DatabaseFunctions.GetString(reader, "Definition"),
				ModuleTitle = DatabaseFunctions.GetString(reader, "ModuleTitle"),
				LimitationCategory = DatabaseFunctions.GetString(reader, "LimitationCategory"),
                OrionFeatureName = DatabaseFunctions.GetString(reader, "OrionFeatureName"),
                IsWeb = true
			};
		}

        /// <summary>
        /// Saves the duration of the last report rendering for the given report.
        /// </summary>
        /// <param name="reportId">The ID of the report to update.</param>
        /// <param name="seconds">The number of seconds it took to last run this report, null if the report has not been run yet. </param>
        public static void UpdateReportRenderDuration(int reportId, int? seconds)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand("UPDATE [dbo].[ReportDefinitions] SET [LastRenderDuration] = @Seconds WHERE ReportID = @ReportID"))
            {
                // A null duration is written as DBNull, so the column goes back to NULL.
                cmd.Parameters.AddWithValue("@Seconds", seconds.HasValue ? seconds.Value : DBNull.Value);
                cmd.Parameters.AddWithValue("@ReportID", reportId);
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

		/// <summary>
		/// Passes the enabled feature names to the stored procedure as one comma-separated string,
		/// for example ["A", "B"] becomes "A,B"; a null or empty list is sent as an empty string.
		/// </summary>
		public static void UpdateHiddenFieldBasedOnLicense(IEnumerable<string> enabledFeatureNames)
		{
			using (SqlCommand cmd = SqlHelper.GetStoredProcCommand("dbo.sw_SetReportDefinitionHiddenField"))
			{
				cmd.Parameters.AddWithValue("@enabledFeatureNames", enabledFeatureNames != null && enabledFeatureNames.Any() ? String.Join(",", enabledFeatureNames) : string.Empty);
				SqlHelper.ExecuteNonQuery(cmd);
			}
		}


	}
}
