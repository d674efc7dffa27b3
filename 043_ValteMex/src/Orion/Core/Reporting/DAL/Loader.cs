/*
 * Converts Report objects to and from XML with DataContractSerializer. The three configuration
 * subtypes are registered as known types so that polymorphic configurations round-trip. On load,
 * each data source that does not support advanced filtering is replaced by its signed copy. On
 * save, signatures are stripped from every data source before writing, and the caller's own array
 * is put back afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Linq;
using ValteMex.Orion.Core.Reporting.Models.WebResource;
using ValteMex.Reporting.Extensions;
using ValteMex.Reporting.Models;
using ValteMex.Reporting.Models.Charts;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Selection;
using ValteMex.Reporting.Models.Tables;

namespace ValteMex.Orion.Core.Reporting.DAL;

public class Loader
{
	public static IEnumerable<Type> GetKnownTypes()
	{
		yield return typeof(TableConfiguration);
		yield return typeof(ChartConfiguration);
		yield return typeof(WebResourceConfiguration);
	}

	public static Report Deserialize(XElement data)
	{
		using XmlReader xmlReader = data.CreateReader();
		DataContractSerializer serializer = new DataContractSerializer(typeof(Report), GetKnownTypes());
		Report report = (Report)serializer.ReadObject(xmlReader);
		if (report?.DataSources != null)
		{
			// Data sources that support advanced filtering are kept as deserialized; all the
			// others are swapped for signed versions.
			report.DataSources = report.DataSources.Select((DataSource ds) => ds.SupportsAdvancedFiltering() ? ds : ds.GetDataSourceSigned()).ToArray();
		}
		return report;
	}

	public static XElement Serialize(Report data)
	{
		XDocument xDocument = new XDocument();
		using XmlWriter writer = xDocument.CreateWriter();
		DataContractSerializer dataContractSerializer = new DataContractSerializer(typeof(Report), GetKnownTypes());
		// Serialize temporarily replaces data.DataSources on the caller's object, so the original
		// array is held here and restored after writing.
		DataSource[] array = null;
		if (data != null)
		{
			array = data.DataSources;
			if (data.DataSources != null)
			{
				data.DataSources = data.DataSources.Select((DataSource ds) => ds.GetDataSourceWithoutSignature()).ToArray();
			}
		}
		dataContractSerializer.WriteObject(writer, data);
		if (data != null)
		{
			data.DataSources = array;
		}
		// The XDocument is complete only after the writer is flushed and closed, so Root is read
		// after these calls.
		writer.Flush();
		writer.Close();
		return xDocument.Root;
	}
}
