/*
 * Reads presenter definitions from XML files and registers each one in a presenter repository. The
 * public Initialize asks the files provider for every "*.xml" file under "presenters" and passes
 * the list to the internal Initialize. That method flattens the "presenter" elements of all files
 * into DataPresenter objects and registers them one at a time. Files are opened lazily as the
 * enumeration reaches them, so a file that fails to load throws after the presenters of earlier
 * files are already registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using ValteMex.Logging;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Reporting.Extensions;
using ValteMex.Orion.Core.Reporting.Utils;
using ValteMex.Reporting;
using ValteMex.Reporting.Models.Presentation;

namespace ValteMex.Orion.Core.Reporting.Presenters
{
    internal static class DataPresenterRepositoryLoader
    {
        
        private static readonly Log log = new Log();

        public static void Initialize(UniqueFilesProvider schemaFoldersProvider, IDataPresenterRepository instance)
        {
            if(schemaFoldersProvider == null) throw new ArgumentNullException("schemaFoldersProvider");

            Initialize(instance, schemaFoldersProvider.GetFiles("presenters", "*.xml"));
        }

        internal static void Initialize(IDataPresenterRepository instance, IEnumerable<string> files)
        {
            if(files == null) throw new ArgumentNullException("files");

            // SelectMany pulls each file's presenters only as the loop asks for them, so each
            // Register runs before the next element or file is read.
            foreach (var item in files.SelectMany(ProcessFile))
                instance.Register(item);
        }

        /// <summary>
        /// This is an iterator, so neither the log line nor the XML load runs until the caller
        /// starts enumerating.
        /// </summary>
        private static IEnumerable<DataPresenter> ProcessFile(string file)
        {
            log.DebugFormat("Processing file {0}", file);

            var doc = XDocument.Load(file);
            var root = doc.Root;
            // Only direct children of the root named "presenter" are read; nested or differently
            // named elements are ignored.
            foreach(var element in root.Elements("presenter"))
                yield return CreateItem(element);
        }

        private static DataPresenter CreateItem(XElement element)
        {
            if(element == null) throw new ArgumentNullException("element");

            // A missing "id" attribute or a missing name, category or codebase element leaves that
            // property null rather than throwing.
            return new DataPresenter
                {
                    PresenterId = element.GetAttributeValue("id"),
                    DisplayNameToken = element.GetElementValue("name"),
                    CategoryToken = element.GetElementValue("category"),
                    CodeBase = element.GetElementValue("codebase"),
                    Config = element.Element("config").AsContextValues()
                };
        }

    }

}
