/*
 * Models a storage type that schema mappings name by storage. Internal.Read parses a storage XML
 * element into an immutable Internal record holding type, provider, table name, defining query,
 * metadata, properties, keys and arguments. StorageElement wraps that record under a parent and
 * builds its Properties, Keys and Arguments wrappers on first access, caching each with itself as
 * parent. Resolve walks those wrappers. Update copies the record with a new property list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ValteMex.Data.Utility;
using ExpressionKind = ValteMex.Data.SWQL.ExpressionKind;
namespace ValteMex.Data.Entity.SchemaModel
{
    internal class StorageElement : SchemaType, IStorageElement
    {
        /// <summary>
        /// Cached wrappers, each filled on first access of the matching property. Each one wraps
        /// the matching Internal part with this element as its parent.
        /// </summary>
        private ISchemaElementLookup<Property> properties;
        private EntityTypeKeys keys;
        private EntityArguments arguments;
        internal StorageElement(SchemaElement parent, Internal internalElement)
            : base(parent, internalElement)
        {
        }
        ISchemaElementLookup<IProperty> IStorageElement.Properties
        {
            get { return this.Properties; }
        }
        public ISchemaElementLookup<Property> Properties
        {
            get
            {
                if (this.properties == null)
                {
                    // Each Property.Internal is wrapped with this element as its parent. The
                    // serializer's Visit(Property) checks that parent to tell storage properties
                    // from entity properties.
                    this.properties =
                        new SchemaElementDictionary<Property>(
                            InternalStorageElement
                                .Properties
                                .Select((Property.Internal p) => p.GetOuterSchemaElement(this)));
                }
                return this.properties;
            }
        }
        private IMap<string, IMetadata> _metadata;
        public IMap<string, IMetadata> Metadata
        {
            get
            {
                // Cached after the first read, so every later call returns the same collection.
                if (_metadata == null)
                {
                    _metadata = this.InternalStorageElement.Metadata ?? new MetadataCollection();
                }
                return _metadata;
            }
        }
        public string Type { get { return this.InternalStorageElement.StorageType; } }
        public string ProviderName
        {
            get { return this.InternalStorageElement.ProviderName; }
        }
        public string DefiningQuery
        {
            get { return this.InternalStorageElement.DefiningQuery; }
        }
        public string TableName
        {
            get { return this.InternalStorageElement.TableName ?? this.Identity; } //Table name is defaulted to the storage name
        }
        IEntityTypeKeys IStorageElement.Keys
        {
            get { return this.Keys; }
        }
        public EntityTypeKeys Keys
        {
            get
            {
                if (this.keys == null)
                {
                    this.keys = this.InternalStorageElement.Keys.GetOuterSchemaElement(this);
                }
                return this.keys;
            }
        }
        IEntityArguments IStorageElement.Arguments
        {
            get { return this.Arguments; }
        }
        public EntityArguments Arguments
        {
            get
            {
                if (this.arguments == null)
                {
                    this.arguments = this.InternalStorageElement.Arguments.GetOuterSchemaElement(this);
                }
                return this.arguments;
            }
        }
        internal override void Resolve(ResolveContext context)
        {
            // Resolves every property, then the keys only if there are any, then the arguments.
            // Reading these properties here builds the cached wrappers if they do not exist yet.
            this.Properties.ForEach(property => property.Resolve(context));
            if (this.Keys.Count > 0)
            {
                this.Keys.Resolve(context);
            }
            this.Arguments.Resolve(context);
        }
        internal override void Accept(SchemaElementVisitor visitor)
        {
            visitor.Visit(this);
        }
        internal override TResult Accept<TResult>(SchemaElementVisitor<TResult> visitor)
        {
            return visitor.Visit(this);
        }

        internal Internal InternalStorageElement
        {
            get
            {
                return (Internal)this.InternalElement;
            }
        }

        /// <summary>
        /// Attributes that Read takes as fixed fields of a storage element, compared
        /// case-insensitively. Every other attribute on the element is read as a metadata entry.
        /// </summary>
        private static readonly HashSet<string> NotMetadataAttributes = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "name", "tableName", "provider", "type"
        };
        internal class Internal : InternalSchemaType<StorageElement>
        {
            private readonly string storageType;
            private readonly string tableName;
            private readonly string definingQuery;
            private readonly string providerName;
            private readonly SchemaElementListInternal<Property.Internal> properties;
            private readonly MetadataCollection metadata;
            private readonly EntityTypeKeys.Internal keys;
            private readonly EntityArguments.Internal arguments;
            /// <summary>
            /// Immutable record. Name, provider, type, properties, keys and arguments are required
            /// and checked here. Metadata, tableName and definingQuery may be null, and a null
            /// metadata is replaced by an empty collection. base(typeName) keeps the full name as
            /// Identity and its type-name part as the name.
            /// </summary>
            internal Internal(string typeName,
                              string providerName,
                              string storageType,
                                              MetadataCollection metadata,
                    IEnumerable<Property.Internal> properties,
                              EntityTypeKeys.Internal keys,
                              EntityArguments.Internal arguments,
                              string tableName,
                              string definingQuery)
                : base(typeName)
            {
                ArgumentCheck.NotNullOrEmpty(typeName, "typeName");
                ArgumentCheck.NotNullOrEmpty(providerName, "providerName");
                ArgumentCheck.NotNull(storageType, "storageType");
                ArgumentCheck.NotNull(properties, "properties");
                ArgumentCheck.NotNull(keys, "keys");
                ArgumentCheck.NotNull(arguments, "arguments");

                this.properties = new SchemaElementListInternal<Property.Internal>(properties);
                this.keys = keys;
                this.arguments = arguments;
                // Provider name and storage type are passed through StringTable.Get before being
                // stored.
                this.providerName = StringTable.Get(providerName);
                this.storageType = StringTable.Get(storageType);
                this.metadata = metadata ?? new MetadataCollection();
                this.tableName = tableName;
                this.definingQuery = definingQuery;
            }

            public string StorageType
            {
                get
                {
                    return this.storageType;
                }
            }

            public string TableName
            {
                get
                {
                    return this.tableName;
                }
            }

            public string DefiningQuery
            {
                get
                {
                    return this.definingQuery;
                }
            }

            public string ProviderName
            {
                get
                {
                    return this.providerName;
                }
            }

            public SchemaElementListInternal<Property.Internal> Properties
            {
                get
                {
                    return this.properties;
                }
            }

            internal MetadataCollection Metadata
            {
                get
                {
                    return this.metadata;
                }
            }

            public EntityTypeKeys.Internal Keys
            {
                get
                {
                    return this.keys;
                }
            }

            public EntityArguments.Internal Arguments
            {
                get
                {
                    return this.arguments;
                }
            }
            internal override StorageElement GetOuterSchemaElement(SchemaElement parent)
            {
                return new StorageElement(parent, this);
            }
            /// <summary>
            /// Parses a storage element. All three required attributes are checked and each missing
            /// one is reported before null is returned, so a single pass reports every missing
            /// attribute.
            /// </summary>
            internal static Internal Read(ParserContext context, XElement element)
            {
                ArgumentCheck.NotNull(context, "context");
                ArgumentCheck.NotNull(element, "element");

                element.Verify("storage");

                var typeName = element.ExplicitAttribute("name", null);
                if (null == typeName)
                {
                    context.MissingAttribute(element, "name");
                }
                var storageType = element.ExplicitAttribute("type", null);
                if (null == storageType)
                {
                    context.MissingAttribute(element, "type");
                }
                var providerName = element.ExplicitAttribute("provider", null);
                if (null == providerName)
                {
                    context.MissingAttribute(element, "provider");
                }
                if (typeName == null || storageType == null || providerName == null)
                {
                    return null;
                }

                var metadata = new MetadataCollection();
                // Copies every attribute not in NotMetadataAttributes into the metadata
                // collection.
                MetadataCollection.ReadMetadataAttributes(element, metadata, NotMetadataAttributes);

                var tableName = element.Attribute("tableName", null);

                var keysElement = element.GetElement("keys");
                // The keys list starts with the explicit propertyRef entries, and properties
                // marked as keys are appended to it below.
                var keyRefs = ReadKeys(context, typeName, keysElement);

                // keyRefs is changed inside this Select. The ToList must therefore run before
                // keyRefs builds the keys; without it the deferred query would not yet have added
                // any key properties. Example: if keys lists Id and the properties Id and Code
                // both carry the key flag, the keys become Id and Code, with Id not added twice.
                var properties = element.GetElements("property")
                                        .Select(p =>
                {
                    var prop = Property.Internal.Read(context, p, false, null);
                    if ((prop.Attributes & PropertyAttributes.Key) != 0)
                    {
                        // This string.Equals is ordinal and case-sensitive, so Id and id count as
                        // different keys.
                        if (!keyRefs.Any(pr => string.Equals(prop.Name, pr.Property)))
                        {
                            keyRefs.Add(new PropertyReference.Internal(typeName, prop.Name));
                        }
                    }
                    // Storage properties may only carry constant expressions. A non-constant one
                    // is reported as an error, but the property is still kept in the list.
                    if (prop.Expression != null && prop.Expression.ExpressionKind != ExpressionKind.Constant)
                    {
                        var message = "The expression for property '" + prop.Name +
                                      "' on storage type '" + typeName +
                                      "' is invalid.  Only constant values are allowed.";

                        context.AddError(ErrorCode.InvalidDefinition,
                                         SchemaErrorSeverity.Error,
                                         p,
                                         message);
                    }
                    return prop;
                }).ToList();
                var keys = new EntityTypeKeys.Internal(keyRefs);

                var argumentsElement = element.GetElement("arguments");
                // A missing arguments element yields an empty argument set rather than null,
                // because the constructor rejects a null one.
                var entityArguments = argumentsElement == null
                                      ? new EntityArguments.Internal()
                                      : EntityArguments.Internal.Read(context, argumentsElement);

                var definingQueryNode = element.GetElement("definingQuery");
                // The defining query text is trimmed, and it stays null when the element is
                // absent.
                var definingQuery = (definingQueryNode)?.Value.Trim();

                return new StorageElement.Internal(typeName,
                                               providerName,
                                               storageType,
                                               metadata,
                                               properties,
                                               keys,
                                               entityArguments,
                                               tableName,
                                               definingQuery);
            }
            /// <summary>
            /// Returns an empty list when there is no keys element. A propertyRef without a name is
            /// reported and skipped. The list is returned as a mutable List so Read can append key
            /// properties to it.
            /// </summary>
            private static List<PropertyReference.Internal> ReadKeys(ParserContext context, string storageName,
                                                                     XElement element)
            {
                var properties = new List<PropertyReference.Internal>();

                if(element != null)
                {
                    foreach (var propertyRef in element.GetElements("propertyRef"))
                    {
                        var name = propertyRef.ExplicitAttribute("name", null);
                        if (name == null)
                        {
                            context.MissingAttribute(propertyRef, "name");
                        }
                        else
                        {
                            properties.Add(new PropertyReference.Internal(storageName, name));
                        }
                        
                    }
                }
                
                return properties;
            }

            /// <summary>
            /// Copies the record with a new property list. Identity holds the full name, so passing
            /// it as typeName rebuilds the same name. Metadata, keys and arguments are the same
            /// instances as in this record, passed by reference.
            /// </summary>
            internal Internal Update(IEnumerable<Property.Internal> newProperties)
            {
                return new Internal(Identity,
                                providerName,
                                storageType,
                                metadata,
                                newProperties,
                                keys,
                                arguments,
                                tableName,
                                definingQuery);
            }
        }
    }
}
