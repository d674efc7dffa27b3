/*
 * Static helpers over the report data-access layer, plus file-based loading of *.OrionReport files
 * from the Reports folder under the install path. TryLoadReports scans that folder, keeps web
 * reports and collects the paths that failed. LoadReports and MigrateLegacyReports build on it,
 * the latter passing the loaded reports to the database layer. RestoreOrionReportsIfExist goes the
 * other way, writing stored definitions back to files for names that have no file yet.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Common
{
    public class OrionReportHelper
    {
        public const string ReportFolder = @"Reports";

        private static readonly ValteMex.Logging.Log log = new ValteMex.Logging.Log();

        private const int DefaultRetry = 4;
        private const int DefaultPostpone = 250;

        #region get from DB

        public static List<string> GetAllLimitationCategories()
        {
            return DALs.OrionReportDAL.GetAllLimitationCategories();
        }

        #endregion get from DB

        #region Save/Update

        public static void UpdateReport(OrionReportBase report)
        {
            DALs.OrionReportDAL.UpdateReport(report);
        }

        public static void TurnOffReportJobsIfNoReports()
        {
            log.DebugFormat("Turn off Report Jobs if there is no reports");

           DALs.ReportJobDAL.TurnOffReportJobsIfNoReports();
        }

        #endregion Save/Update

        #region Load

        /// <summary>
        /// A missing folder gives an empty list, an empty failure array and true. With the folder
        /// present, the return value is whether any file failed. Files that load as null or as
        /// non-web reports are skipped without being recorded as failures. With throwOnFailure, the
        /// first failure is logged and recorded, then rethrown, ending the scan.
        /// </summary>
        private static bool TryLoadReports(bool throwOnFailure, out List<OrionReportBase> reports, out string[] reportsFailing)
        {
            string reportFolderPath = Path.Combine(OrionConfiguration.InstallPath, ReportFolder);
            List<string> failedReportsList = new List<string>();
            if (Directory.Exists(reportFolderPath))
            {
                // Subfolders are searched as well, and the list is presized to the number of files
                // found.
                string[] reportFiles = Directory.GetFiles(reportFolderPath, "*.OrionReport", SearchOption.AllDirectories);
                reports = new List<OrionReportBase>(reportFiles.Length);

                foreach (string reportFilePath in reportFiles)
                {
                    try
                    {
                        log.DebugFormat("Loading report from {0}", reportFilePath);
                        OrionReportBase report = OrionReportBase.Load(reportFilePath);
                        if (report != null)
                        {
                            if (report.IsWeb)
                            {
                                log.DebugFormat("Loading report {0}", report.Name);
                                reports.Add(report);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        log.Error("Failed to load report from " + reportFilePath, e);
                        failedReportsList.Add(reportFilePath);
                        if (throwOnFailure) throw;
                    }
                }

                reportsFailing = failedReportsList.ToArray();
                return failedReportsList.Any();
            }
            reportsFailing = new string[0];
            reports = new List<OrionReportBase>(0);
            return true;
        }

        [Obsolete("Core-Split cleanup. If you need this member please contact Core team", true)]
        public static List<OrionReportBase> LoadReports()
        {
            return LoadReports(true);
        }

        /// <summary>
        /// The failure list and the return value are discarded, so callers only see the loaded web
        /// reports, or an exception when throwOnFailure is set.
        /// </summary>
        public static List<OrionReportBase> LoadReports(bool throwOnFailure)
        {
            List<OrionReportBase> reports;
            string[] reportsFailing;
            TryLoadReports(throwOnFailure, out reports, out reportsFailing);
            return reports;
        }

        /// <summary>
        /// An ID of 0 returns null without calling the data layer.
        /// </summary>
        public static OrionReportBase GetReportbyID(int reportID)
        {
            if (reportID == 0)
                return null;

            OrionReportBase report = DALs.OrionReportDAL.GetReport(reportID);
            return report;
        }

        public static OrionReportBase GetReportbyName(string reportName)
        {
            return DALs.OrionReportDAL.GetReport(reportName);
        }

        #endregion Load

        #region Delete
        public static void DeleteReports(List<int> reportIds)
        {
            // A null list is logged as empty text and still passed on to the data layer.
            log.Debug("Deleting report with ids = " + (reportIds == null ? null : string.Join(", ", reportIds)));
            DALs.OrionReportDAL.DeleteReportByIds(reportIds);
        }
        #endregion Delete

        #region Core Split Migration
        /// <summary>
        /// Loads without throwing, so one unreadable file does not stop the other reports from
        /// being stored; the failing file paths are returned to the caller.
        /// </summary>
        public static string[] MigrateLegacyReports()
        {
            string[] reportsFailing;
            List<OrionReportBase> allReports;
            TryLoadReports(false, out allReports, out reportsFailing);

            DALs.OrionReportDAL.PopulateOrionReports(allReports);
            return reportsFailing;
        }

        public static void RestoreAllLegacyOrionReportsIfExistInDB()
        {
            RestoreOrionReportsIfExist(DALs.OrionReportDAL.GetAllLegacyReportNames().ToArray());
        }

        /// <summary>
        /// The folder is created only when there are names to restore; if that fails, nothing is
        /// restored. A null array throws at Any. Each name maps to
        /// Reports\&lt;name&gt;.OrionReport, and existing files are never overwritten.
        /// </summary>
        public static void RestoreOrionReportsIfExist(string[] reportsToRestore)
        {
            string reportFolderPath = Path.Combine(OrionConfiguration.InstallPath, ReportFolder);
            if (reportsToRestore.Any())
            {
                try
                {
                    Directory.CreateDirectory(reportFolderPath);
                }
                catch (Exception ex)
                {

                    log.ErrorFormat("Could not create a '{0}' folder.   {1} - {2}", reportFolderPath, ex.Message, ex);
                    return;

                }
            }

            foreach (string rName in reportsToRestore)
            {

                string reportFileName = Path.Combine(reportFolderPath, rName + ".OrionReport");

                if (!File.Exists(reportFileName))
                {
                    try
                    {
                        // A report that is not found (null) or has no LegacyPath is skipped. Any
                        // other per-report exception is logged, and the loop moves on to the next
                        // name.
                        OrionReportBase rt = GetReportbyName(rName);

                        // skip when reporting file have already lost path in discovery
                        if (string.IsNullOrEmpty(rt?.LegacyPath))
                            continue;

                        // Parsing before saving means a definition that is not valid XML throws
                        // here, and no file is written for that report.
                        XDocument doc = XDocument.Parse(rt.Definition);
                        doc.Save(reportFileName);
                    }
                    catch (Exception ex)
                    {
                        log.ErrorFormat("Error Restoring Orion reports.  {0} - {1}", ex.Message, ex);
                    }
                }
            }
        }
        #endregion Core Split Migration
    }
}
