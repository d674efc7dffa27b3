/*
 * Opens a module file through the injected stream reader factory, wraps it in an XmlReader and
 * hands it to the content parser. Any exception from opening, reading or validating is logged with
 * the file path and turned into a null result, so callers check for null instead of catching.
 */
using System;
using System.IO;
using System.Xml;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using SystemInterface.IO;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
    public class OrionModuleXmlFileParser : IOrionModuleXmlParser
    {
        private readonly ILogger logger;
        private readonly IModuleXmlContentParser parser;
        private readonly Func<string, IStreamReader> readerFactory;

        public OrionModuleXmlFileParser(
            Func<string, IStreamReader> readerFactory,
            IModuleXmlContentParser parser,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(readerFactory, "readerFactory");
            Require.NotNull(parser, "parser");
            Require.NotNull(loggerFactory, "loggerFactory");

            this.readerFactory = readerFactory;
            this.parser = parser;
            this.logger = loggerFactory(this.GetType());
        }

        public OrionModule Parse(string filePath)
        {
            try
            {
                // Both readers are disposed when parsing returns or throws, the XmlReader first
                // and then the StreamReader.
                using (StreamReader reader = this.readerFactory(filePath).StreamReaderInstance)
                using (XmlReader xmlReader = XmlReader.Create(reader))
                {
                    return this.parser.Parse(xmlReader);
                }
            }
            catch (Exception exception)
            {
                this.logger.Error(string.Format("Error while reading file {0}.", filePath), exception);
                // Null here covers both unreadable files and modules that fail validation; the
                // logged exception tells them apart.
                return null;
            }
        }
    }
}
