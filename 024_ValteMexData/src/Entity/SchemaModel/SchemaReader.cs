/*
 * Parses schema XML from a file path, a string or an XmlReader into a Schema. Each static entry
 * point makes a fresh SchemaReader. Read loads the document with line info, and ReadSchema walks
 * the root's providers, informationModel, storageModel and modelsMapping sections in that order,
 * filling the ParserContext dictionaries and recording problems as messages. After parsing,
 * CheckErrors throws EntitySchemaLoadException if any message has Error severity. Malformed XML is
 * turned into such a message instead of escaping as an XmlException.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using ValteMex.Data.Entity;
using ValteMex.Data.Entity.Mapping;
using ValteMex.Data.Utility;
using ValteMex.Logging;
using ValteMex.Data.Entity.Resources;

namespace ValteMex.Data.Entity.SchemaModel
{
    internal class SchemaReader
    {
        /// <summary>
        /// Reads from _context, which exists only after Read has run.
        /// </summary>
        public ReadOnlyCollection<SchemaError> Messages
        {
            get { return _context.Messages; }
        }

        public bool HasError
        {
            get { return _context.HasError; }
        }

        private ParserContext _context;

        /// <summary>
        /// Set only on the file path route, so readers and strings are parsed with a null path.
        /// </summary>
        private string _path;

        public static Schema ReadSchema(XmlReader xmlReader)
        {
            ArgumentCheck.NotNull(xmlReader, "xmlReader");
            var parser = new SchemaReader();
            return parser.Read(xmlReader);
        }

        /// <summary>
        /// Checks that the file exists up front, so a missing file gives FileNotFoundException
        /// rather than a parse error.
        /// </summary>
        public static Schema ReadSchema(string path)
        {
            ArgumentCheck.NotNullOrEmpty(path, "path");
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("Schema file not found.", path);
            }

            var parser = new SchemaReader();
            return parser.Read(path);
        }

        /// <summary>
        /// The string is wrapped in a StringReader, and the XmlReader is disposed once parsing
        /// ends.
        /// </summary>
        public static Schema ParseSchema(string xml)
        {
            ArgumentCheck.NotNullOrEmpty(xml, "xml");

            using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
            {
                var parser = new SchemaReader();
                return parser.Read(reader);
            }
        }

        private Schema Read(string path)
        {
            using (XmlReader reader = XmlReader.Create(path))
            {
                // _path must be set before Read(XmlReader) builds the ParserContext, so that the
                // context gets the file path.
                _path = path;
                return Read(reader);
            }
        }

        private Schema Read(XmlReader reader)
        {
            Schema schema = null;
            // A context that already exists is passed to the new one; a first read starts from a
            // context holding only the path.
            _context = _context != null
                ? new ParserContext(_path, _context)
                : new ParserContext(_path);

            try
            {
                // SetLineInfo keeps element positions, and SetBaseUri keeps the document's base
                // URI.
                var document = XDocument.Load(reader, LoadOptions.SetBaseUri | LoadOptions.SetLineInfo);
                schema = ReadSchema(document.Root);
            }
            catch (XmlException e)
            {
                // The XmlException's line and position go into the error, and schema stays null.
                _context.AddError(ErrorCode.MalformedXml,
                    SchemaErrorSeverity.Error,
                    e.LineNumber,
                    e.LinePosition,
                    e.Message);
            }

            // Runs both after a successful parse and after a caught XmlException.
            CheckErrors();
            return schema;
        }

        private void CheckErrors()
        {
            if (Messages.Count == 0)
                return;

            // Warnings alone never fail the load; a single Error-severity message does, and all
            // messages are passed along with the exception.
            if (Messages.Any(e => e.Severity == SchemaErrorSeverity.Error))
                throw new EntitySchemaLoadException(SchemaErrorStrings.ErrorParsingEntities, Messages);
        }

        /// <summary>
        /// The root element must be named "schema". Each section is optional, since each Read
        /// method returns when given null. The Schema is built from the values of the context
        /// dictionaries, with null documentation.
        /// </summary>
        private Schema ReadSchema(XElement element)
        {
            element.Verify("schema");
            ReadProviders(element.GetElement("providers"));
            ReadInformationModel(element.GetElement("informationModel"));
            ReadStorageModel(element.GetElement("storageModel"));
            ReadMappings(element.GetElement("modelsMapping"));
            return new Schema(SchemaElementInternalFactory.Schema(_context.Providers.Values,
                                                                   _context.Entities.Values,
                                                                   _context.Relationships.Values,
                                                                   _context.StorageEntities.Values,
                                                                   _context.Mappings.Values,
                                                                   _context.RelationshipMappings.Values,
                                                                   _context.MetadataInfo.Values),
                              null);
        }

        private void ReadProviders(XElement element)
        {
            if (element == null)
                return;
            element.Verify("providers");

            foreach (ProviderElement.Internal provider in element.GetElements("provider").Select(e => ProviderElement.Internal.Read(_context, e)))
            {
                if (provider == null) continue;
                // Unlike the other sections, a duplicate provider Identity is not reported as
                // AlreadyDefined; Dictionary.Add throws ArgumentException instead.
                _context.Providers.Add(provider.Identity, provider);
            }
        }

        /// <summary>
        /// Reads three passes over the children (metadata, then entity, then relationship
        /// elements). In each pass, a null read result is skipped, and a duplicate Identity is
        /// recorded as an AlreadyDefined error while the first definition is kept.
        /// </summary>
        private void ReadInformationModel(XElement element)
        {
            if (element == null)
                return;
            element.Verify("informationModel");

            // Select is lazy, so each element is read during the loop, and its errors are added in
            // document order.
            foreach (MetadataInfo.Internal metadata in element.GetElements("metadata").Select(e => MetadataInfo.Internal.Read(_context, e)))
            {
                if (metadata == null) continue;
                // The error text names the metadata's Target and PropertyName rather than its
                // Identity.
                if (_context.MetadataInfo.ContainsKey(metadata.Identity))
                {
                    _context.AddError(
                        ErrorCode.AlreadyDefined,
                        SchemaErrorSeverity.Error,
                        string.Format(SchemaErrorStrings.DuplicateMetadata, metadata.Target, metadata.PropertyName)
                        );
                }
                else
                {
                    _context.MetadataInfo.Add(metadata.Identity, metadata);
                }
            }

            foreach (var entity in element.GetElements("entity").Select(e => EntityType.Internal.Read(_context, e)))
            {
                if (entity == null) continue;
                if (_context.Entities.ContainsKey(entity.Identity))
                {
                    _context.AddError(
                        ErrorCode.AlreadyDefined,
                        SchemaErrorSeverity.Error,
                        string.Format(SchemaErrorStrings.DuplicateEntity, entity.Identity)
                        );
                }
                else
                {
                    _context.Entities.Add(entity.Identity, entity);
                }
            }

            foreach (var relationship in element.GetElements("relationship").Select(e => Relationship.Internal.Read(_context, e)))
            {
                if (relationship == null) continue;
                if (_context.Relationships.ContainsKey(relationship.Identity))
                {
                    _context.AddError(
                        ErrorCode.AlreadyDefined,
                        SchemaErrorSeverity.Error,
                        string.Format(SchemaErrorStrings.DuplicateRelationship, relationship.Identity)
                        );
                }
                else
                {
                    _context.Relationships.Add(relationship.Identity, relationship);
                }
            }
        }

        /// <summary>
        /// Storage elements follow the same rule: null results are skipped, and a duplicate
        /// Identity is recorded as an AlreadyDefined error while the first is kept.
        /// </summary>
        private void ReadStorageModel(XElement element)
        {
            if (element == null)
                return;
            element.Verify("storageModel");

            foreach (StorageElement.Internal storage in element.GetElements("storage").Select(e => StorageElement.Internal.Read(_context, e)))
            {
                if (storage == null) continue;
                if (_context.StorageEntities.ContainsKey(storage.Identity))
                {
                    _context.AddError(
                        ErrorCode.AlreadyDefined,
                        SchemaErrorSeverity.Error,
                        string.Format(SchemaErrorStrings.DuplicateStorage, storage.Identity)
                        );
                }
                else
                {
                    _context.StorageEntities.Add(storage.Identity, storage);
                }
            }
        }

        /// <summary>
        /// Walks all children in document order and ignores names other than entityMapping and
        /// relationshipMapping.
        /// </summary>
        private void ReadMappings(XElement element)
        {
            if (element == null)
                return;
            element.Verify("modelsMapping");

            foreach (var child in element.Elements())
            {
                if ("entityMapping".Equals(child.Name.LocalName))
                {
                    var mapping = EntityTypeMapping.InternalEntityTypeMapping.Read(_context, child);
                    if (mapping != null)
                    {
                        EntityTypeMapping.InternalEntityTypeMapping existingMapping;
                        if (_context.Mappings.TryGetValue(mapping.Identity, out existingMapping))
                        {
                            // Repeated entityMapping elements with one identity are merged rather
                            // than rejected: partitions [p1] then [p2] for "Order" give one
                            // mapping with [p1, p2].
                            mapping = new EntityTypeMapping.InternalEntityTypeMapping(mapping.Identity, existingMapping.Partitions.Concat(mapping.Partitions).ToArray());
                        }
                        _context.Mappings[mapping.Identity] = mapping;
                    }
                }
                else if ("relationshipMapping".Equals(child.Name.LocalName))
                {
                    var mapping = RelationshipMapping.Internal.Read(_context, child);
                    // A duplicate relationshipMapping Identity makes Dictionary.Add throw
                    // ArgumentException.
                    if (mapping != null)
                        _context.RelationshipMappings.Add(mapping.Identity, mapping);
                }
            }
        }
    }
}
