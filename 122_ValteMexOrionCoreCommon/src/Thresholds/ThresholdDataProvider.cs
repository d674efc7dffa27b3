using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.Models.Thresholds;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace ValteMex.Orion.Core.Common.Thresholds
{
    /// <summary>
    /// this class is base class for all threshold data providers. Classes ends with ThresholdDataProvider are loaded by module information server and uses the MEF model
    /// this class represents structure to access threholds and baseline data
    /// </summary>
    public abstract class ThresholdDataProvider
    {
        /// <summary>
        /// return list of threholds names within this provider
        /// </summary>
        public abstract IEnumerable<string> GetKnownThresholdNames();

        /// <summary>
        /// return type of processor class for this threhold data provider
        /// processor class must have empty (default) constructor.
        /// processor class must implment ThresholdDataProcessor class
        /// </summary>
        public abstract Type GetThresholdDataProcessor();

        /// <summary>
        /// return metadata for statistical tables
        /// </summary>
        public abstract StatisticalTableMetadata GetStatisticalTableMetadata(string thresholdName);

        /// <summary>
        /// Gives the allowed minimum and maximum for one threshold on one instance.
        /// </summary>
        public abstract ThresholdMinMaxValue GetThresholdMinMaxValues(string thresholdName, int instanceId);

        private const string DEFAULTMEAN = "Mean";
        private const string DEFAULTSTDDEV = "StdDev";
        private const string DEFAULTMAX = "MaxValue";
        private const string DEFAULTMIN = "MinValue";
        private const string DEFAULTCOUNT = "CountValue";
        private const string DEFAULTTIMESTAMP   = "Timestamp";
        private const string DEFAULTMINDATETIME = "MinDateTime";
        private const string DEFAULTMAXDATETIME = "MaxDateTime";

        /// <summary>
        /// prepare projection for sql statement by checking if the column in metadata statistical table is specified or not
        /// this method does not have to be used, since projection is part of metadata, however it is provided for shortening
        /// the custom ThresholdDatProvider code
        /// </summary>
        public virtual string CreateProjectionFromMetadata(StatisticalTableMetadata metadata)
        {
            // Each non-empty metadata column becomes one line, with a leading comma and a fixed
            // alias. For example, Mean = "AvgLoad" gives ",AvgLoad AS Mean". The result is meant
            // to follow existing select columns, and an empty string is returned when no names are
            // set.
            if (metadata == null)
                throw new ArgumentNullException("metadata");

            StringBuilder retVal = new StringBuilder();
            // The aliases must match the DEFAULT* names read back by
            // CreateBaselineValuesFromReader.
            if (!string.IsNullOrEmpty(metadata.MeanColumnName))
            {
                retVal.AppendFormat(",{0} AS Mean", metadata.MeanColumnName);
                retVal.AppendLine();
            }
            if (!string.IsNullOrEmpty(metadata.StdDevColumnName))
            {
                retVal.AppendFormat(",{0} AS StdDev", metadata.StdDevColumnName);
                retVal.AppendLine();
            }
            if (!string.IsNullOrEmpty(metadata.MaxColumnName))
            {
                retVal.AppendFormat(",{0} AS MaxValue", metadata.MaxColumnName);
                retVal.AppendLine();
            }
            if (!string.IsNullOrEmpty(metadata.MinColumnName))
            {
                retVal.AppendFormat(",{0} AS MinValue", metadata.MinColumnName);
                retVal.AppendLine();
            }
            if (!string.IsNullOrEmpty(metadata.CountColumnName))
            {
                retVal.AppendFormat(",{0} AS CountValue", metadata.CountColumnName);
                retVal.AppendLine();
            }
            if (!string.IsNullOrEmpty(metadata.MinDateTime))
            {
                retVal.AppendFormat(",{0} AS MinDateTime", metadata.MinDateTime);
                retVal.AppendLine();
            }
            if (!string.IsNullOrEmpty(metadata.MaxDateTime))
            {
                retVal.AppendFormat(",{0} AS MaxDateTime", metadata.MaxDateTime);
                retVal.AppendLine();
            }
            if (!string.IsNullOrEmpty(metadata.Timestamp))
            {
                retVal.AppendFormat(",{0} AS Timestamp", metadata.Timestamp);
                retVal.AppendLine();
            }
            return retVal.ToString();
        }


        /// <summary>
        /// creates baseline values object from data reader
        /// this method does not have to be used, it is provided for shortening the custom ThresholdDataProviders code.
        /// this method expects that from will return static names in order:
        /// Mean - double equals to null
        /// StdDev - double, can be null
        /// MinValue - double, can be null
        /// MaxValue - double, can be null
        /// CoundValue - int equals to null
        /// MinDateTime - DateTime, can be null
        /// MaxDateTime - DateTime, can be null
        /// </summary>
        public virtual BaselineValues CreateBaselineValuesFromReader(IDataReader reader)
        {
            // A closed reader gives null instead of an object. Columns are matched by name,
            // ignoring case, so their order does not matter and unknown columns are skipped.
            if (reader == null)
                throw new ArgumentNullException("reader");

            if (reader.IsClosed)
                return null;

            BaselineValues retVal = new BaselineValues();
            // Values come from the reader's current row, so the caller must already have called
            // Read.
            for (int i = 0; i < reader.FieldCount; i++)
            {
                string columnName = reader.GetName(i);
                if (string.Equals(columnName, DEFAULTMEAN, StringComparison.OrdinalIgnoreCase))
                {
                    retVal.Mean = SqlHelper.GetFieldOrNull<double>(reader, i);
                    continue;
                }
                if (string.Equals(columnName, DEFAULTSTDDEV, StringComparison.OrdinalIgnoreCase))
                {
                    retVal.StdDev = SqlHelper.GetFieldOrNull<double>(reader, i);
                    continue;
                }
                if (string.Equals(columnName, DEFAULTMIN, StringComparison.OrdinalIgnoreCase))
                {
                    retVal.Min = SqlHelper.GetFieldOrNull<double>(reader, i);
                    continue;
                }
                if (string.Equals(columnName, DEFAULTMAX, StringComparison.OrdinalIgnoreCase))
                {
                    retVal.Max = SqlHelper.GetFieldOrNull<double>(reader, i);
                    continue;
                }
                if (string.Equals(columnName, DEFAULTCOUNT, StringComparison.OrdinalIgnoreCase))
                {
                    // Unlike the other fields, a database NULL here makes Convert.ToInt32 throw,
                    // so the count column must not be NULL.
                    retVal.Count = Convert.ToInt32(reader[i]);
                    continue;
                }
                if (string.Equals(columnName, DEFAULTMINDATETIME, StringComparison.OrdinalIgnoreCase))
                {
                    retVal.MinDateTime = SqlHelper.GetFieldOrNull<DateTime>(reader, i);
                    // Stored times are marked as UTC without any shift of their value.
                    retVal.MinDateTime = retVal.MinDateTime.HasValue ? DateTime.SpecifyKind(retVal.MinDateTime.Value, DateTimeKind.Utc) : null;
                    continue;
                }
                if (string.Equals(columnName, DEFAULTMAXDATETIME, StringComparison.OrdinalIgnoreCase))
                {
                    retVal.MaxDateTime = SqlHelper.GetFieldOrNull<DateTime>(reader, i);
                    retVal.MaxDateTime = retVal.MaxDateTime.HasValue ? DateTime.SpecifyKind(retVal.MaxDateTime.Value, DateTimeKind.Utc) : null;
                    continue;
                }
                if (string.Equals(columnName, DEFAULTTIMESTAMP, StringComparison.OrdinalIgnoreCase))
                {
                    retVal.Timestamp = SqlHelper.GetFieldOrNull<DateTime>(reader, i);
                    retVal.Timestamp = retVal.Timestamp.HasValue ? DateTime.SpecifyKind(retVal.Timestamp.Value, DateTimeKind.Utc) : null;
                    continue;
                }
                if (string.Equals(columnName, "TimeFrameName", StringComparison.OrdinalIgnoreCase))
                {
                    // GetString throws on NULL, so TimeFrameName must not be NULL.
                    retVal.TimeFrameName = reader.GetString(i);
                    continue;
                }
            }
            return retVal;
        }


        /// <summary>
        /// By default there is no statistical data, given as an empty array rather than null.
        /// </summary>
        public virtual StatisticalData[] GetStatisticalData(string thresholdName, int instanceId, DateTime minDateTimeInUtc, DateTime maxDateTimeInUtc)
        {
            return new StatisticalData[0];
        }

        /// <summary>
        /// when thresholds has more chart to show this methods returns the chart name for given threhold name
        /// base implementation returns null
        /// </summary>
        /// <returns></returns>
        public virtual string GetStatisticalDataChartName(string thresholdName)
        {
            return null;
        }

        /// <summary>
        /// By default there is no instance name, given as an empty string rather than null.
        /// </summary>
        public virtual string GetThresholdInstanceName(string thresholdName, int instanceId)
        {
            return string.Empty;
        }
    }
}
