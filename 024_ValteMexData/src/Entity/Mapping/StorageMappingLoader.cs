/*
 * Reads an XML mapping document and turns each entityMapping child of the root mapping element
 * into an EntityTypeMapping for an entity type that the ParserContext already knows. Load(path)
 * opens a text reader with external resolution switched off and passes it to Load(reader). That
 * overload wraps the reader so comments and whitespace are skipped, loads everything into an
 * XPathDocument, and looks for the mapping element either at the root or as its first child.
 * Problems are sent to the context with the source URI and a line position instead of being
 * thrown. Results collect in one list that is never cleared, so repeated Load calls on the same
 * instance append to the earlier result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using ValteMex.Data.Entity.SchemaModel;

namespace ValteMex.Data.Entity.Mapping
{
    /// <summary>
    /// Because the obsolete flag is set to error, any reference to this type fails to compile.
    /// </summary>
    [Obsolete("Do not use", true)]
    public sealed class StorageMappingLoader
    {
        private const string MappingNS = @"";

        /// <summary>
        /// Load returns this list itself, so callers hold the live collection, and later loads on
        /// this instance keep growing it.
        /// </summary>
        private List<EntityTypeMapping> _mappings;
        private List<SchemaError> _errors;

        // contextual information
        private string _path;

        #region Constructors
        public StorageMappingLoader()
        {
            _mappings = new List<EntityTypeMapping>();
            _errors = new List<SchemaError>();
        }
        #endregion

        #region Properties
        public ReadOnlyCollection<SchemaError> Errors
        {
            get { return _errors.AsReadOnly(); }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Loads a set of EntityMapping components from a file
        /// </summary>
        /// <param name="path">full path to a file</param>
        public IList<EntityTypeMapping> Load(string path, ParserContext context)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // The whole document is read into an XPathDocument inside the nested Load, so
            // disposing the reader here does not affect the returned mappings.
            using (XmlTextReader reader = new XmlTextReader(path))
            {
                // With no resolver, DTDs and external entity references in the file are not
                // fetched.
                reader.XmlResolver = null;
                Load(reader, context);
                return _mappings;
            }
        }

        /// <summary>
        /// Loads a set of EntityMapping components from an XmlReader
        /// </summary>
        public IList<EntityTypeMapping> Load(XmlReader reader, ParserContext context)
        {
            // This is stored before parsing so that every error reported later carries the
            // document's URI.
            _path = reader.BaseURI;
            XmlReaderSettings schemaReaderSettings = new XmlReaderSettings();
            schemaReaderSettings.IgnoreComments = true;
            schemaReaderSettings.IgnoreWhitespace = true;
            // The caller's reader stays open here; only the wrapping reader is disposed by the
            // using block.
            schemaReaderSettings.CloseInput = false;
            schemaReaderSettings.ConformanceLevel = ConformanceLevel.Auto;

            using (XmlReader schemaReader = XmlReader.Create(reader, schemaReaderSettings))
            {
                // This skips the XML declaration and other non-content nodes, so the document is
                // built from the first content element onward.
                schemaReader.MoveToContent();
                XPathDocument schemaDocument = new XPathDocument(schemaReader);
                XPathNavigator xpathNav = schemaDocument.CreateNavigator();

                // the document consists of a sequence of nested elements
                // suitable for some recursive parsing
                if (!xpathNav.LocalName.Equals("mapping", StringComparison.OrdinalIgnoreCase))
                {
                    // The navigator starts on the root node, so normally the first check fails and
                    // this steps to the document element. The name match ignores case, so
                    // <Mapping> and <mapping> both pass. If there is no child, the name is never
                    // read.
                    if (!xpathNav.MoveToFirstChild() || !xpathNav.LocalName.Equals("mapping", StringComparison.OrdinalIgnoreCase))
                    {
                        string msg = "Expecting <Mapping> element";
                        AddError(SchemaErrorSeverity.Error, ErrorCode.MissingElement, xpathNav, msg, context);
                        // No exception is thrown; the caller gets whatever mappings this instance
                        // already held.
                        return _mappings;
                    }
                }
                LoadMappings(xpathNav, context);
            }
            return _mappings;
        }

        private void LoadMappings(XPathNavigator mappingNav, ParserContext context)
        {
            // The clone lets iteration move without shifting the caller's navigator.
            XPathNavigator mappingClone = mappingNav.Clone();
            XPathNodeIterator entityContainerMappingIterator = mappingClone.SelectChildren("entityMapping", MappingNS);
            // At least one entityMapping child is required; otherwise one error is reported and
            // nothing is added.
            if (!entityContainerMappingIterator.MoveNext())
            {
                string msg = "Expecting <EntityMapping> element";
                AddError(SchemaErrorSeverity.Error, ErrorCode.MissingElement, mappingClone, msg, context);
                return;
            }

            // A do-while is used because the first MoveNext above already moved onto the first
            // match.
            do
            {
                LoadEntityContainerMapping(entityContainerMappingIterator.Current, context);
            } while (entityContainerMappingIterator.MoveNext());
        }

        private void LoadEntityContainerMapping(XPathNavigator entityContainerNav, ParserContext context)
        {
            XPathNavigator entityContainerNavClone = entityContainerNav.Clone();

            string containerName = GetAttribute(entityContainerNavClone, "entity");
            EntityType entityType;
            // An unknown entity name is reported and only that element is skipped; its siblings
            // are still processed.
            if (!context.Entities.TryGetValue(containerName, out entityType))
            {
                ReportUknownEntity(entityContainerNavClone, containerName, context);
                return;
            }
            EntityTypeMapping entityMapping = new EntityTypeMapping(entityType);
            // The mapping is added before its fragments load, so it stays in the result even if
            // fragment loading reports errors.
            _mappings.Add(entityMapping);

            LoadMappingFragments(entityContainerNavClone, entityMapping, context);
        }

        private static string GetAttribute(XPathNavigator entityContainerNav, string attrName)
        {
            XPathNavigator navClone = entityContainerNav.Clone();
            // The return value is ignored: if the attribute is absent, the clone stays on the
            // element and Value gives the element's text content instead.
            navClone.MoveToAttribute(attrName, String.Empty);
            return navClone.Value;
        }

        private void LoadMappingFragments(XPathNavigator entityTypeMappingNav, EntityTypeMapping entityTypeMapping,
            ParserContext context)
        {
        }

        private static void LoadProperties(XPathNavigator mappingFragmentNav, MappingFragment fragment)
        {
        }

        private void ReportUknownEntity(XPathNavigator nav, string entityName, ParserContext context)
        {
            string msg = String.Format(CultureInfo.CurrentCulture, "Specified entity '{0}' not found", entityName);
            AddError(SchemaErrorSeverity.Error, ErrorCode.UnknownType, nav, msg, context);
        }
        #endregion
        private void AddError(SchemaErrorSeverity severity, ErrorCode errorCode, XPathNavigator nav, string msg, ParserContext context)
        {
            int line, col;
            GetPosition(nav, out line, out col);
            context.AddError(errorCode, severity, _path, line, col, msg);
        }
        private void GetPosition(XPathNavigator nav, out int line, out int col)
        {
            // -1 marks a position that is unknown when the navigator does not expose line
            // information.
            line = -1;
            col = -1;
            IXmlLineInfo xmlLineInfo = nav as IXmlLineInfo;
            if (xmlLineInfo != null)
            {
                line = xmlLineInfo.LineNumber;
                col = xmlLineInfo.LinePosition;
            }
        }
    }
}
