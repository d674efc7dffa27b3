/*
 * Produces the report for one discovery run. GetHistoryRecords fetches a single discovery history
 * by Id or by Date, whichever one the caller set. FillTable then deserializes its description and
 * writes one positional row per node result with role, display name, IP address and merged status.
 * FormTable extends the base table by marking the Node Role column as not visible.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using ValteMex.NTM.BusinessLayer.Reports.Contracts;
using ValteMex.NTM.Common;
using ValteMex.NTM.Common.Enums.Merging;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Strings;

namespace ValteMex.NTM.BusinessLayer.Reports.ReportDataProviders
{
    internal class ScheduledDiscoveryReportDataProvider : ReportDataProviderBase
    {
        private readonly IDiscoveryHistoryDataAccessor dataAccessor;

        /// <summary>
        /// Set either this or Date before filling the table, not both.
        /// </summary>
        public int? Id { get; set; }

        public DateTime Date { get; set; }

        public ScheduledDiscoveryReportDataProvider(DataAccessorsFactoryBase factory)
        {
            dataAccessor = factory.GetDataAccessor<IDiscoveryHistoryDataAccessor>();
        }

        public override Dictionary<string, Tuple<string, Type>> ProvideReportProperties()
        {
            return new Dictionary<string, Tuple<string, Type>>()
            {
                { "Node Role", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_89, typeof(I18nKeyValue<string>)) },
                { "Node Name", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_63, typeof(string)) },
                { "IP Address", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_26, typeof(string)) },
                { "Status", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_65, typeof(string)) },
            };
        }

        /// <summary>
        /// Sets the "Visible" extended property to false whether or not the base table already
        /// defined it, since Add would throw on an existing key.
        /// </summary>
        internal override DataTable FormTable()
        {
            var table = base.FormTable();

            if (!table.Columns["Node Role"].ExtendedProperties.ContainsKey("Visible"))
            {
                table.Columns["Node Role"].ExtendedProperties.Add("Visible", false);
            }
            else
            {
                table.Columns["Node Role"].ExtendedProperties["Visible"] = false;
            }

            return table;
        }

        protected override void FillTable(DataTable dataTable)
        {
            var historyRecords = GetHistoryRecords();
            // Runs before NodeResults is enumerated, on the same object returned by
            // GetHistoryRecords.
            historyRecords.DeSerializeDescription();
            foreach (var result in historyRecords.NodeResults)
            {
                // The status number is turned into invariant text and parsed back as MergedStatus.
                // If parsing fails, status keeps the enum's default value and the row is still
                // added.
                Enum.TryParse(result.MergedStatus.ToString(CultureInfo.InvariantCulture), out MergedStatus status);

                // Rows.Add assigns values by column position, so their order must follow the
                // column order the table was formed with. A result without a primary role gets an
                // empty key/value pair.
                dataTable.Rows.Add(
                    !result.PrimaryRole.HasValue
                        ? new I18nKeyValue<string>(string.Empty, string.Empty)
                        : new I18nKeyValue<string>(
                            result.PrimaryRole.ToString(),
                            I18nHelper.GetEnumText(
                                result.PrimaryRole,
                                Resources.ResourceManager)),
                    result.DisplayName,
                    result.IPAddress,
                    status);
            }
        }

        /// <summary>
        /// Only two cases succeed: Date set with no Id, or Id set with Date left at MinValue. Both
        /// set throws, and neither set also reaches the throw.
        /// </summary>
        private DiscoveryHistory GetHistoryRecords()
        {
            if (!Id.HasValue && Date != DateTime.MinValue)
            {
                return dataAccessor.GetDiscoveryHistoryByCreationDate(Date);
            }

            if (Id.HasValue && Date == DateTime.MinValue)
            {
                return dataAccessor.GetDiscoveryHistoryById(Id.Value);
            }

            throw new InvalidOperationException("Both id and date cannot have non default values at the same time.");
        }
    }
}
