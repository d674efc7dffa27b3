/*
 * Runs one import of report definitions from a remote site on a thread-pool thread that the
 * constructor starts, impersonating the user who created the session. The worker loads the local
 * report names, queries the remote site for the requested IDs and imports each definition. For
 * each one it adds a site-ID column to every table, rewrites custom SWQL macros, serializes the
 * report and applies the requested duplicate strategy. Progress, ImportedReportsCount and
 * CompletedOn are written by the worker and read by the manager from other threads. Cancellation
 * is cooperative, through a token.
 */
namespace ValteMex.Orion.Core.Reporting.Import
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Threading;
	using System.Xml.Linq;

	using ValteMex.InformationService.Contract2.Impersonation;
	using ValteMex.Logging;
	using ValteMex.Orion.Core.Common.DALs;
	using ValteMex.Orion.Core.Common.Models;
	using ValteMex.Orion.Core.Common.Swis;
	using ValteMex.Orion.Core.Reporting.DAL;
	using ValteMex.Orion.Core.Strings;
	using ValteMex.Reporting.Models;
	using ValteMex.Reporting.Models.Data;
	using ValteMex.Reporting.Models.Presentation;
	using ValteMex.Reporting.Models.Selection;
	using ValteMex.Reporting.Models.Styles;
	using ValteMex.Reporting.Models.Tables;
	using Resources = ValteMex.Orion.Core.Strings.Resources;

	public class ReportsImportSession
	{
		private static readonly Log m_Logger = new Log();

		public Guid SessionID { get; private set; }
        public DateTime? CompletedOn { get; private set; }

		public double Progress { get; private set; }
		public int ImportedReportsCount { get; private set; }
				
		private readonly CancellationTokenSource m_cancellationTokenSource;
		private readonly int m_SiteID;
		private readonly ImportingReportParams[] m_ImportingReports;
        private readonly string m_currentUserName;
		/// <summary>
		/// The worker fills this once before any import. Renaming appends to it, so later reports
		/// in the same session also avoid names already taken.
		/// </summary>
		private List<ReportNameAndTitle> m_ReportsNamesAndTitles;

		public ReportsImportSession(int siteID, ImportingReportParams[] importingReports)
		{
			SessionID = Guid.NewGuid();
			CompletedOn = null;

			m_cancellationTokenSource = new CancellationTokenSource();
			m_SiteID = siteID;
			m_ImportingReports = importingReports;
            // The user name is captured on the creating thread so the worker can impersonate that
            // user. The null-conditional yields null when there is no identity.
            m_currentUserName = Thread.CurrentPrincipal.Identity?.Name;

			// The worker starts at once, so it runs concurrently with the rest of this constructor
			// and with the manager storing the session.
			ThreadPool.QueueUserWorkItem(SessionThreadMethod);

			Progress = 0;
			ImportedReportsCount = 0;
		}

		public void CancelImport()
		{
			m_Logger.Info("Cancel Import Reports Session requested.");
			m_cancellationTokenSource.Cancel();
		}

		public event Action OnImportSessionCompleted;

		private void SessionThreadMethod(object state)
		{
			try
			{
				m_Logger.Info("Import Reports Session. Start.");

                // The names list must be loaded before ImportReports, because
                // GenerateNewNameForReport reads it. Both steps run under the captured user's
                // identity.
                using (new ImpersonationContext(this.m_currentUserName))
                {
                    this.m_ReportsNamesAndTitles = OrionReportDAL.GetAllReportsNamesAndTitles();
                    this.ImportReports(this.m_SiteID);
                }
            }
			catch (Exception exception)
			{
				m_Logger.Error("Error occured in Import Reports Session.", exception);
			}
			finally
			{
				// This runs after exceptions too, so every session ends with Progress 100 and a
				// CompletedOn time. The manager's sweep needs CompletedOn to remove the session.
				InvokeOnImportSessionCompleted();
				m_Logger.Info("Import Reports Session. Finish.");
			}
		}

		private void ImportReports(int siteId)
		{
			// Cancellation is checked before connecting and again after each report, so a report
			// already in progress when cancel arrives still completes.
			if (m_cancellationTokenSource.Token.IsCancellationRequested)
				return;

			using (var siteProxy = new OrionSiteSwisProxyProvider().CreateProxy(siteId))
			{
				List<int> reportIDsToImport = GetReportsIDsToImport();
				IList<OrionReportBase> reports = GetReportDefinitionsFromOrionSite(siteProxy, reportIDsToImport);

				for (var i = 0; i < reports.Count; i++)
				{
					OrionReportBase report = reports[i];

					try
					{
						ImportReport(report);
						ImportedReportsCount++;
					}
					catch (Exception exception)
					{
						// A failing report is logged and skipped. Only successes raise
						// ImportedReportsCount, while Progress counts every attempt.
						m_Logger.ErrorFormat("Error occured in Import Reports Session during import of report '{0}' with id '{1}':\n{2}",
											 report.Title, report.Id, exception);
					}

					// Progress is the rounded percentage of reports attempted, so with 3 reports
					// it goes 33, 67, 100. With no reports the loop never runs, and Progress stays
					// 0 until completion sets it to 100.
					Progress = Math.Round(((i + 1) / (double)reports.Count) * 100d);

					if (m_cancellationTokenSource.Token.IsCancellationRequested)
						return;
				}
			}
		}

		private IList<OrionReportBase> GetReportDefinitionsFromOrionSite(SwisConnectionProxy remoteSiteProxy, IList<int> reportIDs)
		{
			// it's secured by ReportIDs taken from known sources - SourceSite GetReportIDsPerformer)
			var securedReportsIDs = string.Join(", ", reportIDs.Select(r => r.ToString(CultureInfo.InvariantCulture)));
			// The IDs are formatted with the invariant culture and joined, so [5, 12] becomes "5,
			// 12" inside the IN list.
			var sql = string.Format(@"
				SELECT
				  ReportID,
				  Name,
				  Title,
				  SubTitle,
				  Type,
				  Description,
				  Category,
				  LegacyPath,
				  Definition,
				  ModuleTitle,
				  LimitationCategory
				FROM Orion.Report
				WHERE ReportID in ({0})", securedReportsIDs);

			var result = new List<OrionReportBase>();
			DataTable dataTable = remoteSiteProxy.Query(sql);

			// computed column
			dataTable.Columns.Add("OrionFeatureName", typeof (string), "Null");

			// The computed column with expression Null gives the reader an OrionFeatureName column
			// holding null in every row. Reports are collected in the order the query returns
			// them.
			using (var tableReader = dataTable.CreateDataReader())
			{
				while (tableReader.Read())
				{
					OrionReportBase report = OrionReportDAL.CreateFromReader(tableReader);
					result.Add(report);
				}
			}

			return result;
		}

		private void ImportReport(OrionReportBase source)
		{
			using (var reader = new StringReader(source.Definition))
			{
				Report report = Loader.Deserialize(XElement.Load(reader));
				CreateSiteNameColumn(report);

				// Order matters here: the site column and the SWQL rewrite must come before
				// serialization, so that the definition string carries both changes.
				string reportDefinition = MakeReportFederationSafe(report);

				ImportingDuplicatedReportStrategy strategy = GetImportingDuplicatedReportStrategy(source.Id);

				// Overwrite updates the local report with the same ReportGuid, and imports nothing
				// if there is none, which still counts as a success. Both renames the report and
				// gives it a new GUID, then imports it as a copy. KeepOriginal imports nothing. An
				// unknown value throws, and the caller logs it.
				switch (strategy)
				{
					case ImportingDuplicatedReportStrategy.None:
						OrionReportDAL.ImportReport(report, reportDefinition, false);
						break;
					case ImportingDuplicatedReportStrategy.Overwrite:
                       OrionReportBase existing = OrionReportDAL.GetReportByGuid(report.ReportGuid);

                       if (existing == null)
                       {
                           break;
                       }

                       // The update gets the remote row and the rewritten definition, applied to
                       // the local report's ID.
                       OrionReportDAL.UpdateReport(existing.Id, source, reportDefinition);
                       break;
					case ImportingDuplicatedReportStrategy.Both:
						GenerateNewNameForReport(report, ref reportDefinition);
						GenerateNewGuidForReport(report, ref reportDefinition);

						OrionReportDAL.ImportReport(report, reportDefinition, false);
						break;
					case ImportingDuplicatedReportStrategy.KeepOriginal:
						break;
					default:
						throw new Exception("Unknown Duplicated Report Strategy passed.");
				}
			}
		}

		private List<int> GetReportsIDsToImport()
		{
			var reportIDs = m_ImportingReports.Select(c => c.ReportID).ToList();
			return reportIDs;
		}

		private ImportingDuplicatedReportStrategy GetImportingDuplicatedReportStrategy(int reportID)
		{
			// The first entry with this ID wins. An ID missing from the request falls back to
			// None.
			ImportingReportParams reportParams = m_ImportingReports.FirstOrDefault(c => c.ReportID == reportID);

			if (reportParams == null)
				return ImportingDuplicatedReportStrategy.None;

			return reportParams.ImportingDuplicatedReportStrategy;
		}

		private void CreateSiteNameColumn(Report report)
		{
			// Each table configuration gets one new column after its existing ones. Columns is an
			// array, so a new, longer array is assigned.
			foreach (ConfigurationData config in report.Configs)
			{
				var tableConfiguration = config as TableConfiguration;
				if (tableConfiguration != null && tableConfiguration.Columns != null)
				{
					var newColumns = new List<TableColumn>();
					newColumns.AddRange(tableConfiguration.Columns);

					var siteCommonNameColumn = new TableColumn();
					siteCommonNameColumn.RefId = Guid.NewGuid();
					newColumns.Add(siteCommonNameColumn);

					siteCommonNameColumn.DisplayName = Resources.CannedReport_Column_ValteMexServer;
					siteCommonNameColumn.PropertyName = "Orion Site/Site ID";

					siteCommonNameColumn.TransformId = String.Empty;
					siteCommonNameColumn.CellStyle = new CellStyling();
					siteCommonNameColumn.CellStyle.TextAlign = TextAlignment.Center;
					siteCommonNameColumn.HeaderStyle = new CellStyling();
					siteCommonNameColumn.HeaderStyle.TextAlign = TextAlignment.Center;
					siteCommonNameColumn.Field = new Field();
					// The column binds the site ID field as a non-statistic Int32 and renders
					// through the site link presenter at 20% width, centred.
					siteCommonNameColumn.Field.RefID = "Orion.Sites|SiteID";
					siteCommonNameColumn.Field.DisplayName = Resources.CannedReport_Column_ValteMexServer;
					siteCommonNameColumn.Field.DataTypeInfo = new DataDeclaration();
					siteCommonNameColumn.Field.DataTypeInfo.DataType = new DataType("System.Int32");
					siteCommonNameColumn.Field.DataTypeInfo.DeclType = DataDeclarationType.Selectable;
					siteCommonNameColumn.Field.DataTypeInfo.IsFilterBy = false;
					siteCommonNameColumn.Field.DataTypeInfo.IsGroupBy = false;
					siteCommonNameColumn.Field.DataTypeInfo.IsInherited = false;
					siteCommonNameColumn.Field.DataTypeInfo.IsManaged = true;
					siteCommonNameColumn.Field.DataTypeInfo.IsStatistic = false;
					siteCommonNameColumn.Field.DataTypeInfo.UtcTimeIsInLocalTime = false;
					siteCommonNameColumn.PercentWidth = 20;
					siteCommonNameColumn.Presenters = new PresenterRef[] { new PresenterRef { PresenterId = "orion.core.link.site" } };
					siteCommonNameColumn.Summary = new TableColumnSummary();

					tableConfiguration.Columns = newColumns.ToArray();
				}
			}
		}

		private string MakeReportFederationSafe(Report report)
		{
			foreach (DataSource source in report.DataSources)
			{
				if (source.Type == DataSourceType.CustomSWQL)
				{
					// Each custom SWQL text goes from macros to parameters and back to macros, in
					// place, before the report is serialized.
					string tmp = DataTableMacroProcessor.ConvertQueryMacrosToParams(source.CommandText);
					tmp = DataTableMacroProcessor.ConvertQueryParamsToMacros(tmp);
					source.CommandText = tmp;
				}
			}

			return GetReportDefinition(report);
		}

		private void GenerateNewNameForReport(Report report, ref string definition)
		{
			// The candidates are names that start with this report's name, including names added
			// earlier in this session.
			IEnumerable<string> existingReportNames = m_ReportsNamesAndTitles.Where(r => r.Name.StartsWith(report.Name)).Select(c => c.Name);

			string oldReportName = report.Name;
			report.Name = GetIncrementedValue(existingReportNames, report.Name);

			report.Header.Title = report.Name;

			m_ReportsNamesAndTitles.Add(new ReportNameAndTitle { Name = report.Name, Title = report.Header.Title });

			// The serialized text is patched by exact element match. Name is always replaced;
			// Title is replaced only where it equalled the old name.
			definition = definition.Replace(string.Format("<Name>{0}</Name>", oldReportName), string.Format("<Name>{0}</Name>", report.Name));
			definition = definition.Replace(string.Format("<d2p1:Title>{0}</d2p1:Title>", oldReportName), string.Format("<d2p1:Title>{0}</d2p1:Title>", report.Name));
		}

		private string GetIncrementedValue(IEnumerable<string> existingList, string original)
		{
			var newValueBase = original;
			var count = 1;
			// The method tries the name itself, then adds _01, _02 and so on until one is unused.
			// For example, "CPU" with "CPU" and "CPU_01" taken gives "CPU_02". Past 99 the suffix
			// simply has three digits.
			while (existingList.Contains(newValueBase))
			{
				newValueBase = string.Format("{0}_{1:D2}", original, count++);
			}

			return newValueBase;
		}

		private void GenerateNewGuidForReport(Report report, ref string definition)
		{
			var oldGuid = report.ReportGuid;
			report.ReportGuid = Guid.NewGuid();
			definition = definition.Replace(string.Format("<ReportGuid>{0}</ReportGuid>", oldGuid), string.Format("<ReportGuid>{0}</ReportGuid>", report.ReportGuid));
		}

		private string GetReportDefinition(Report report)
		{
			using (var stringWriter = new StringWriter())
			{
				// The report is serialized to an XElement and written as text. This string is what
				// gets stored and what the rename and GUID steps patch.
				Loader.Serialize(report).Save(stringWriter);
				return stringWriter.ToString();
			}
		}

		private void InvokeOnImportSessionCompleted()
		{
			Progress = 100;
			CompletedOn = DateTime.Now;

			// Copying the delegate to a local before the null check means a handler removed on
			// another thread cannot cause a call through null.
			Action onSessionCompleted = OnImportSessionCompleted;
			if (onSessionCompleted != null)
				onSessionCompleted();
		}
	}
}
