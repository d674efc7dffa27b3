/*
 * Reads measurement definitions from each "*.xml" file in the "dataunits" folders that
 * UniqueFilesProvider reports, and registers each one with the repository. Every "measurement"
 * element under a file's root becomes one DataMeasurement, and its optional "unit" children become
 * DataUnit entries. The files are parsed lazily through SelectMany, so registration stops at the
 * first file that fails to load or parse, and earlier measurements remain registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common;
using ValteMex.Reporting;
using ValteMex.Reporting.Models.Data;

namespace ValteMex.Orion.Core.Reporting.DataUnits;

internal static class DataMeasurementRepositoryLoader
{
	private static readonly Log log = new Log();
	public static void Initialize(UniqueFilesProvider schemaFoldersProvider, IDataMeasurementRepository instance)
	{
		if (schemaFoldersProvider == null)
		{
			throw new ArgumentNullException("schemaFoldersProvider");
		}
		Initialize(instance, schemaFoldersProvider.GetFiles("dataunits", "*.xml"));
	}

    internal static void Initialize(IDataMeasurementRepository instance, IEnumerable<string> files)
        {

                files = files ?? throw new ArgumentNullException(nameof(files));
                                foreach (var measurement in files.SelectMany(ProcessFile))
                {
                       instance.Register(measurement);
                }
        }


	private static IEnumerable<DataMeasurement> ProcessFile(string file)
	{
		log.DebugFormat("Processing file {0}", file);
		XElement root = XDocument.Load(file).Root;
		foreach (XElement item in root.Elements((XName)"measurement"))
		{
			yield return CreateItem(item);
		}
	}

	private static IEnumerable<DataUnit> ProcessUnits(IEnumerable<XElement> units)
	{
		Func<XElement, double> fnGetThreshold = delegate(XElement elm)
		{
			string attributeValue = elm.GetAttributeValue("threshold");
			// A missing, blank or "max" (in any case) threshold becomes double.MaxValue; any other
			// text goes through double.Parse with the current culture, so "1024" gives 1024 and
			// non-numeric text throws FormatException.
			return (!string.IsNullOrWhiteSpace(attributeValue) && !"max".Equals(attributeValue, StringComparison.OrdinalIgnoreCase)) ? double.Parse(attributeValue) : double.MaxValue;
		};
		return units.Select((XElement element) => new DataUnit
		{
			UnitIdSuffix = element.GetAttributeValue("id"),
			DisplayNameToken = element.GetAttributeValue("name"),
			FormatToken = element.GetAttributeValue("format"),
			Threshold = fnGetThreshold.Invoke(element)
		});
	}

	private static DataMeasurement CreateItem(XElement element)
	{
		if (element == null)
		{
			throw new ArgumentNullException("element");
		}
		IEnumerable<XElement> enumerable = element.Elements((XName)"unit");
		return new DataMeasurement
		{
			UnitIdPrefix = element.GetAttributeValue("id"),
			DisplayNameToken = element.GetElementValue("name"),
			CodeBase = element.GetElementValue("codebase"),
			Units = enumerable.Any() ? ProcessUnits(enumerable).ToArray() : null,
			Config = element.Element((XName)"config")
		};
	}
}
