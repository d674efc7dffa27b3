/*
 * Builds a report table that lists each scheduled discovery from the configuration file.
 * ProvideReportProperties defines the column keys, captions and types. FormTable turns those into
 * an empty table, and FillTable adds one row per discovery under the same keys. For a map whose
 * file exists, the frequency is read from that map's SQLite database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using ValteMex.NTM.BusinessLayer.Reports.Contracts;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.MapFilesMapper;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Contracts;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.MapModel;
using Resources = ValteMex.NTM.Client.Properties.Resources;

namespace ValteMex.NTM.Client.Reports
{
	internal class ScheduledDiscoveriesReportDataProvider : ReportDataProviderBase
	{
		public static readonly string Name = "ScheduledDiscoveries";

		/// <summary>
		/// Each key is a DataTable column name and the row indexer key used in FillTable, so the
		/// two must match exactly; each tuple holds the localized caption and the column type.
		/// </summary>
		public override Dictionary<string, Tuple<string, Type>> ProvideReportProperties()
		{
			return new Dictionary<string, Tuple<string, Type>>
			{
				{ "Discovery Name", new Tuple<string, Type>(Resources.LSGUICODE_VB0_48, typeof(string)) },
				{ "Map Path", new Tuple<string, Type>(Resources.LSGUICODE_VB0_49, typeof(string)) },
				{ "Frequency", new Tuple<string, Type>(Resources.LSGUICODE_VB0_50, typeof(string)) },
				{ "Creation Date", new Tuple<string, Type>(Resources.LSGUICODE_VB0_51, typeof(DateTime)) }
			};
		}

		protected override void FillTable(DataTable dataTable)
		{
			foreach (ScheduledDiscoveryMapper scheduledDiscovery in ConfigOperations.LoadConfigFileData())
			{
				DataRow dataRow = dataTable.NewRow();
				dataRow["Discovery Name"] = scheduledDiscovery.MapName;
				dataRow["Creation Date"] = scheduledDiscovery.DateCreation;
				// A missing map file can't be opened to read its schedule, so the path goes into a
				// resource message and the frequency gets fixed resource text.
				if (!File.Exists(scheduledDiscovery.MapPath))
				{
					dataRow["Map Path"] = string.Format(Resources.LSGUICODE_VB0_103, scheduledDiscovery.MapPath);
					dataRow["Frequency"] = Resources.LSGUICODE_AK0_28;
				}
				else
				{
					dataRow["Map Path"] = scheduledDiscovery.MapPath;
					dataRow["Frequency"] = GetFrequency(scheduledDiscovery.MapPath);
				}
				dataTable.Rows.Add(dataRow);
			}
		}

		internal override DataTable FormTable()
		{
			Dictionary<string, Tuple<string, Type>> dictionary = ProvideReportProperties();
			DataTable dataTable = new DataTable("Discoveries");
			foreach (KeyValuePair<string, Tuple<string, Type>> item in dictionary)
			{
				// AllowDBNull lets a row leave a column unset, and the Visible extended property
				// marks every column as shown.
				DataColumn dataColumn = new DataColumn
				{
					AllowDBNull = true,
					ColumnName = item.Key,
					DataType = item.Value.Item2,
					Caption = item.Value.Item1
				};
				dataColumn.ExtendedProperties.Add("Visible", true);
				dataTable.Columns.Add(dataColumn);
			}
			return dataTable;
		}

		private string GetFrequency(string mapPath)
		{
			// The password comes from a callback that asks the credentials cache for this map
			// path.
			using (SQLiteConnectionProvider dbConnection = new SQLiteConnectionProvider(mapPath, null, () => CredentialsCache.Instance.GetMapPassword(mapPath)))
			{
				DefaultStorage store = new DefaultStorage(dbConnection);
				DirectDataAccessorsFactory directDataAccessorsFactory = new DirectDataAccessorsFactory();
				directDataAccessorsFactory.Initialize(store);
				// Only the first job profile is used, and a map with none gets an empty frequency.
				JobProfile jobProfile = directDataAccessorsFactory.GetDataAccessor<IJobProfileDataAccessor>().GetProfiles().FirstOrDefault();
				if (jobProfile == null)
				{
					return string.Empty;
				}
				// The cron expression and the stored frequency are combined into a Frequency
				// value, whose ToString text fills the column.
				MapModel.DiscoveryNetwork.Frequency frequency = DiscoveryProfileHelper.ConvertCronExpToFrequency(jobProfile.CronExpresssion, jobProfile.Frequency);
				return frequency.ToString();
			}
		}
	}
}
