using System.Collections.Generic;
using System.Xml.Serialization;

namespace ValteMex.Packaging.Contract.PostActions.TimeSeries
{
	/// <summary>
	/// A time-series table a package declares: its key and metric columns and, optionally, the
	/// maintenance handler settings for its data retention.
	/// </summary>
	public class TimeSeriesTable
	{
		[XmlAttribute("name")]
		public string Name { get; set; }

		[XmlElement("key")]
		public List<TimeSeriesKey> Keys { get; set; }

		[XmlElement("metric")]
		public List<TimeSeriesMetric> Metrics { get; set; }

		[XmlElement("tableHandler")]
		public TimeSeriesTableHandler TableHandler { get; set; }
	}

	/// <summary>
	/// Key column; ColumnType is a column type name of the time-series database.
	/// </summary>
	public class TimeSeriesKey
	{
		[XmlAttribute("name")]
		public string Name { get; set; }

		[XmlAttribute("columnType")]
		public string ColumnType { get; set; }
	}

	/// <summary>
	/// Metric column with the name of the method that aggregates it.
	/// </summary>
	public class TimeSeriesMetric
	{
		[XmlAttribute("name")]
		public string Name { get; set; }

		[XmlAttribute("columnType")]
		public string ColumnType { get; set; }

		[XmlAttribute("aggregationMethod")]
		public string AggregationMethod { get; set; }
	}

	/// <summary>
	/// Element type and the names of the retention settings written into the maintenance handler.
	/// </summary>
	public class TimeSeriesTableHandler
	{
		[XmlAttribute("tableElementType")]
		public string TableElementType { get; set; }

		[XmlAttribute("retainIntervalDetailSetting")]
		public string RetainIntervalDetailSetting { get; set; }

		[XmlAttribute("retainIntervalHourlySetting")]
		public string RetainIntervalHourlySetting { get; set; }

		[XmlAttribute("retainIntervalDailySetting")]
		public string RetainIntervalDailySetting { get; set; }
	}
}
