/*
 * Reads transformer definitions from each "*.xml" file in the "transformers" folders that
 * UniqueFilesProvider reports, and registers each one with the repository. Every "transformer"
 * element under a file's root becomes one DataTransformer. The files are parsed lazily through
 * SelectMany, one at a time as registration reaches them. A file that fails to load therefore
 * stops the loop, and transformers from earlier files stay registered.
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

namespace ValteMex.Orion.Core.Reporting.DataTransformers;

internal static class DataTransformRepositoryLoader
{
	private static readonly Log log = new Log();

	public static void Initialize(UniqueFilesProvider schemaFoldersProvider, IDataTransformRepository instance)
	{
		if (schemaFoldersProvider == null)
		{
			throw new ArgumentNullException("schemaFoldersProvider");
		}
		Initialize(instance, schemaFoldersProvider.GetFiles("transformers", "*.xml"));
	}

    internal static void Initialize(IDataTransformRepository instance, IEnumerable<string> files)
        {
                if (instance == null)
                {
                        throw new ArgumentNullException(nameof(instance));
                }

                files = files ?? throw new ArgumentNullException(nameof(files));
                                foreach (var transformer in files.SelectMany(ProcessFile))
                {
                       instance.Register(transformer);
                }
        }

	private static IEnumerable<DataTransformer> ProcessFile(string file)
	{
		log.DebugFormat("Processing file {0}", file);
		// XDocument.Load throws on a missing or malformed file, ending the whole Initialize loop.
		XElement root = XDocument.Load(file).Root;
		foreach (XElement item in root.Elements((XName)"transformer"))
		{
			yield return CreateItem(item);
		}
	}

	private static DataTransformer CreateItem(XElement element)
	{
		if (element == null)
		{
			throw new ArgumentNullException("element");
		}
		DataTransformer dataTransformer = new DataTransformer
		{
			TransformId = element.GetAttributeValue("id"),
			DisplayNameToken = element.GetElementValue("name"),
			CategoryDisplayNameToken = element.GetElementValue("category"),
			CodeBase = element.GetElementValue("codebase"),
			Config = element.Element((XName)"config")
		};
		if (dataTransformer.Config != null)
		{
			// The XElement copy constructor makes a deep copy, so each transformer holds its own
			// config tree detached from the loaded document.
			dataTransformer.Config = new XElement(dataTransformer.Config);
		}
		return dataTransformer;
	}
}
