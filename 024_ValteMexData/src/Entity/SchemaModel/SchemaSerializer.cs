/*
 * Writes an in-memory schema tree back out as XML by walking it as a visitor. Each Visit overload
 * writes one element and its attributes, then has its children Accept the same serializer, so
 * nesting in the output follows nesting in the tree. Visit(Schema) fixes the top-level order:
 * providers, information model, storage model, then mappings. Optional values go through the
 * EmitAttribute helpers, which leave an attribute out when it is empty or equals its default.
 * Inside every element, attributes are written before any child is visited, because XmlWriter
 * accepts attributes only while the start tag is still open.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using ValteMex.Data.Entity.Mapping;
namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Holds no state beyond the writer, so one instance serves a whole tree. The constructor is
    /// protected, so outside code goes through the static Serialize methods or a subclass.
    /// </summary>
    internal class SchemaSerializer : SchemaElementVisitor
    {
        /// <summary>
        /// Shared by every Visit overload. Each overload must end every element it starts, so the
        /// writer's element stack is balanced again when control returns to the parent's overload.
        /// </summary>
        private readonly XmlWriter writer;
        protected SchemaSerializer(XmlWriter writer)
        {
            this.writer = writer;
        }
        /// <summary>
        /// Writes into a writer the caller owns. It is neither flushed nor closed here, so the
        /// caller must do that before using the output.
        /// </summary>
        public static void Serialize(SchemaElement schema, XmlWriter writer)
        {
            var serializer = new SchemaSerializer(writer);
            schema.Accept(serializer);
        }
        /// <summary>
        /// Creates an indented writer over the stream and disposes it at the end, which flushes the
        /// XML. XmlWriterSettings.CloseOutput is left at its default of false, so the stream itself
        /// stays open for the caller.
        /// </summary>
        public static void Serialize(SchemaElement schema, Stream stream)
        {
            var settings = new XmlWriterSettings { Indent = true };
            using (var writer = XmlWriter.Create(stream, settings))
            {
                var serializer = new SchemaSerializer(writer);
                schema.Accept(serializer);
            }
        }
        /// <summary>
        /// The root element is in the schema namespace. Its four section elements are always
        /// written, as empty elements when a section has nothing, in the order providers,
        /// informationModel, storageModel, modelsMapping.
        /// </summary>
        internal override void Visit(Schema schema)
        {
            writer.WriteStartElement("schema",
                                     "http://schemas.valtemex.com/2008/12/InformationServiceSchema");
            SerializeProviders(schema.Providers);
            SerializeInformationModel(schema);
            SerializeStorage(schema);
            SerializeMappings(schema);
            writer.WriteEndElement();
        }
        private void SerializeProviders(System.Collections.Generic.IEnumerable<ProviderElement> providers)
        {
            writer.WriteStartElement("providers");
            VisitElements(providers);
            writer.WriteEndElement();
        }
        private void SerializeMappings(Schema schema)
        {
            writer.WriteStartElement("modelsMapping");
            // Entity mappings come before relationship mappings, and both go inside the single
            // modelsMapping element.
            schema.Mappings.ForEach(m => m.Accept(this));
            schema.RelationshipMappings.ForEach(m => m.Accept(this));
            writer.WriteEndElement();
        }
        internal override void Visit(EntityTypeMapping entityTypeMapping)
        {
            writer.WriteStartElement("entityMapping");
            writer.WriteAttributeString("entity",
                                        entityTypeMapping.EntityTypeName);
            VisitElements(entityTypeMapping.Partitions);
            writer.WriteEndElement();
        }
        internal override void Visit(EntityMappingPartition element)
        {
            writer.WriteStartElement("entityMappingPartition");
            VisitElements(element.MappingFragments);
            writer.WriteEndElement();
        }
        internal override void Visit(RelationshipMapping element)
        {
            writer.WriteStartElement("relationshipMapping");
            writer.WriteAttributeString("relationship",
                                        element.RelationshipName);
            VisitElements(element.Partitions);
            writer.WriteEndElement();
        }
        internal override void Visit(MappingFragment element)
        {
            writer.WriteStartElement("mappingFragment");
            writer.WriteAttributeString("storage",
                                        element.StorageEntityName);
            // The defaults are an Inner join and false for Optional and Transient, and only values
            // that differ are written. A fragment with the default join and both flags false
            // therefore carries only the storage attribute.
            if (element.JoinType != JoinType.Inner)
            {
                writer.WriteAttributeString("joinType", element.JoinType.ToString());
            }
            if (element.Optional)
            {
                writer.WriteAttributeString("optional", element.Optional.ToString());
            }
            if (element.Transient)
            {
                writer.WriteAttributeString("transient", element.Transient.ToString());
            }
            // Children are written in this order: property mappings, argument mappings, then
            // entity type conditions.
            VisitElements(element.Mappings);
            VisitElements(element.ArgumentMappings);
            VisitElements(element.EntityTypeConditions);
            writer.WriteEndElement();
        }
        internal override void Visit(PropertyMapping element)
        {
            writer.WriteStartElement("propertyMapping");
            writer.WriteAttributeString("source",
                                        element.Property);
            writer.WriteAttributeString("destination",
                                        element.Column);
            // When a transform is present, it is the only child of the propertyMapping element.
            if (element.Transform != null)
            {
                element.Transform.Accept(this);
            }
            writer.WriteEndElement();
        }
        internal override void Visit(TransformElement element)
        {
            writer.WriteStartElement("transform");
            writer.WriteAttributeString("function",
                                        element.FunctionName);
            writer.WriteEndElement();
        }
        internal override void Visit(EntityTypeConditionElement element)
        {
            writer.WriteStartElement("entityTypeCondition");
            writer.WriteAttributeString("columnName", element.ColumnName);
            writer.WriteAttributeString("value", element.Value);
            writer.WriteEndElement();
        }
        internal override void Visit(EntityVerb element)
        {
            writer.WriteStartElement("verb");
            writer.WriteAttributeString("name", element.Identity);
            // Method, return type and obsolescence reason are left out when null, but codebehind
            // is written unconditionally.
            if (element.MethodName != null)
            {
                writer.WriteAttributeString("method", element.MethodName);
            }
            writer.WriteAttributeString("codebehind", element.CodeBehind);
            if (element.ReturnType != null)
            {
                writer.WriteAttributeString("returnType", element.ReturnType);
            }
            if (element.ObsolescenceReason != null)
            {
                writer.WriteAttributeString("obsolete", element.ObsolescenceReason);
            }
            // The internal attribute appears only when it is true. The features attribute appears
            // only when the joined feature string is non-empty.
            EmitAttribute("internal", element.IsInternal, false);
            EmitAttribute("features", Utils.JoinFeatures(element.Features));
            // Arguments and access control are child elements, so they must come after every
            // attribute of the verb.
            element.Arguments.Accept(this);
            element.AccessControl.Accept(this);
            writer.WriteEndElement();
        }
        internal override void Visit(DynamicVerbArguments element)
        {
            writer.WriteStartElement("arguments");
            foreach (var argument in element.Arguments)
            {
                argument.Accept(this);
            }
            writer.WriteEndElement();
        }
        internal override void Visit(DynamicVerbArgument element)
        {
            writer.WriteStartElement("argument");
            writer.WriteAttributeString("name", element.ArgumentName);
            writer.WriteAttributeString("type", element.ArgumentType);
            if (element.IsOptional)
            {
                writer.WriteAttributeString("optional", element.IsOptional.ToString());
            }
            writer.WriteEndElement();
        }
        internal override void Visit(EntityTypeAlias element)
        {
            writer.WriteStartElement("alias");
            writer.WriteAttributeString("name", element.Alias);
            if (element.ObsolescenceReason != null)
            {
                writer.WriteAttributeString("obsolete", element.ObsolescenceReason);
            }
            EmitAttribute("internal", element.IsInternal, false);
            EmitAttribute("features", Utils.JoinFeatures(element.Features));
            writer.WriteEndElement();
        }
        internal override void Visit(RelationshipPartition element)
        {
            writer.WriteStartElement("relationshipPartition");
            VisitElements(element.MappingFragments);
            writer.WriteEndElement();
        }
        /// <summary>
        /// This uses the same element name as the entity mapping fragment. It differs by its
        /// relatedStorage children and by having no joinType, optional or transient attributes.
        /// </summary>
        internal override void Visit(RelationshipMappingFragment element)
        {
            writer.WriteStartElement("mappingFragment");
            writer.WriteAttributeString("storage",
                                        element.StorageEntityName);
            VisitElements(element.Mappings);
            VisitElements(element.RelatedStorages);
            writer.WriteEndElement();
        }
        internal override void Visit(RelatedStorageElement element)
        {
            writer.WriteStartElement("relatedStorage");
            writer.WriteAttributeString("storage", element.Identity);
            writer.WriteEndElement();
        }
        internal override void Visit(ArgumentMapping element)
        {
            writer.WriteStartElement("argumentMapping");
            writer.WriteAttributeString("source",
                                        element.Source);
            writer.WriteAttributeString("destination",
                                        element.Destination);
            writer.WriteEndElement();
        }
        private void SerializeStorage(Schema schema)
        {
            writer.WriteStartElement("storageModel");
            VisitElements(schema.StorageEntities);
            writer.WriteEndElement();
        }
        private void SerializeInformationModel(Schema schema)
        {
            writer.WriteStartElement("informationModel");
            VisitElements(schema.MetadataInfo);
            VisitElements(schema.Entities);
            VisitElements(schema.Relationships);
            writer.WriteEndElement();
        }
        internal override void Visit(EntityType entityType)
        {
            // Injected entity types produce no output at all and so never appear in the written
            // schema.
            if (entityType.IsInjected)
            {
                return;
            }
            writer.WriteStartElement("entity");
            // Calls the SchemaElement overload directly to put name, displayName and description
            // on the still-open entity tag.
            Visit(entityType as SchemaElement);
            if (!string.IsNullOrEmpty(entityType.BaseTypeName))
            {
                writer.WriteAttributeString("base",
                                            entityType.BaseTypeName);
            }
            EmitAttribute("excludeFromMetadata", entityType.IsExcludeFromMetadata, false);
            EmitAttribute("displayNamePlural", entityType.DisplayNamePlural);
            // The dynamic and provider attributes are written only for dynamic types, and abstract
            // only for non-dynamic ones.
            if (entityType.IsDynamic)
            {
                EmitAttribute("dynamic", entityType.IsDynamic, false);
                EmitAttribute("provider", entityType.ProviderName);
            }
            else
            {
                EmitAttribute("abstract", entityType.IsAbstract, false);
            }
            EmitAttribute("federated", entityType.IsFederated, false);
            EmitAttribute("federate", entityType.Federate, false);
            // Both autogenerate flags default to true, so they appear only with the value False.
            EmitAttribute("autogenerateUri", entityType.AutogenerateUri, true);
            EmitAttribute("autogenerateInstanceType",
                          entityType.AutogenerateInstanceType, true);
            EmitAttribute("events", entityType.Events);
            if (entityType.ObsolescenceReason != null)
            {
                EmitAttribute("obsolete", entityType.ObsolescenceReason);
            }
            EmitAttribute("internal", entityType.IsInternal, false);
            EmitAttribute("features", Utils.JoinFeatures(entityType.Features));
            // Metadata entries become further attributes on the same tag. They must therefore be
            // written before AccessControl, the first call that can write child content.
            HandleMetadata(entityType.Metadata);
            // Children follow in this order: access control, aliases, properties, verbs,
            // arguments, then the optional definingQuery element.
            entityType.AccessControl.Accept(this);
            VisitElements(entityType.GetEntityAliases());
            VisitElements(entityType.Properties);
            VisitElements(entityType.Verbs);
            entityType.Arguments.Accept(this);
            if (entityType.DefiningQuery != null)
            {
                writer.WriteStartElement("definingQuery");
                // The defining query becomes element text, which the writer escapes.
                writer.WriteString(entityType.DefiningQuery.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes each non-inherited metadata entry as an attribute named by its key. Inherited
        /// entries are skipped, and entries with empty values are dropped by EmitAttribute.
        /// </summary>
        private void HandleMetadata(System.Collections.Generic.IEnumerable<IMetadata> metadata)
        {
            foreach (var meta in metadata.Where(m => !m.IsInherited))
            {
                EmitAttribute(meta.Key, meta.Value);
            }
        }
        internal override void Visit(Property property)
        {
            // Properties injected by a relationship are skipped entirely.
            if (property.IsInjectedByRelationship)
            {
                return;
            }
            writer.WriteStartElement("property");
            Visit(property as SchemaElement);
            EmitAttribute("type",
                          property.TypeName);
            if (property.Expression != null)
            {
                EmitAttribute("expression", property.Expression.ToString());
            }
            // The attributes in this block are written only when the parent is not a
            // StorageElement. A storage property therefore carries just name, displayName,
            // description, type and expression, plus metadata and access control. Its key flag is
            // still kept, because StorageElement.Internal.Read adds key properties to the keys
            // that Visit(StorageElement) writes.
            if (!(property.Parent is StorageElement))
            {
                EmitAttribute("defaultValue",
                              property.DefaultValue);
                EmitAttribute("minValue",
                              property.MinValue);
                EmitAttribute("maxValue",
                              property.MaxValue);
                EmitAttribute("key",
                              property.IsKey, false);
                EmitAttribute("final",
                              property.IsFinal, false);
                // Nullable and sortable default to true, so only False is written. For example,
                // IsNullable false gives nullable with the value False, and IsNullable true gives
                // no attribute.
                EmitAttribute("nullable",
                              property.IsNullable, true);
                EmitAttribute("cacheable",
                              property.Cacheable, false);
                EmitAttribute("metric",
                              property.IsMetric, false);
                EmitAttribute("units",
                              property.Units);
                EmitAttribute("sortable",
                              property.IsSortable, true);
                EmitAttribute("groupBy",
                              property.GroupBy, false);
                EmitAttribute("filterBy",
                              property.FilterBy, false);
                EmitAttribute("events", property.Events);
                if (property.ObsolescenceReason != null)
                {
                    EmitAttribute("obsolete", property.ObsolescenceReason);
                }
                EmitAttribute("internal", property.IsInternal, false);
                EmitAttribute("features", Utils.JoinFeatures(property.Features));
            }
            HandleMetadata(property.Metadata);
            property.AccessControl.Accept(this);
            writer.WriteEndElement();
        }
        internal override void Visit(NavigationProperty element)
        {
            // not written
        }
        internal override void Visit(AccessControl accessControl)
        {
            // A disabled access control writes nothing, not even an empty element.
            if (!accessControl.IsEnabled)
            {
                return;
            }
            writer.WriteStartElement("accessControl");
            VisitElements(accessControl.AllowRules);
            writer.WriteEndElement();
        }
        internal override void Visit(AccessControlRule rule)
        {
            writer.WriteStartElement("allow");
            // AccessControlRule.TranslateOperations turns the operations value into its text form
            // before it is written.
            EmitAttribute("operations", AccessControlRule.TranslateOperations(rule.Operations));
            EmitAttribute("right", rule.Right);
            writer.WriteEndElement();
        }
        internal override void Visit(Relationship relationship)
        {
            writer.WriteStartElement("relationship");
            Visit(relationship as SchemaElement);
            EmitAttribute("base",
                          relationship.BaseTypeName);
            EmitAttribute("optional",
                          relationship.IsOptional, false);
            EmitAttribute("federate", relationship.Federate, false);
            if (relationship.ObsolescenceReason != null)
            {
                EmitAttribute("obsolete", relationship.ObsolescenceReason);
            }
            EmitAttribute("internal", relationship.IsInternal, false);
            EmitAttribute("features", Utils.JoinFeatures(relationship.Features));
            HandleMetadata(relationship.Metadata);
            relationship.Source.Accept(this);
            relationship.Target.Accept(this);
            writer.WriteEndElement();
        }
        internal override void Visit(RelationshipEnd end)
        {
            // End types other than Source and Target fall back to the element name end.
            var name = "end";
            switch (end.EndType)
            {
                case EndType.Source:
                    name = "source";
                    break;
                case EndType.Target:
                    name = "target";
                    break;
            }
            writer.WriteStartElement(name);
            EmitAttribute("entity", end.EntityTypeName);
            EmitAttribute("propertyName", end.PropertyName);
            EmitAttribute("displayName", end.PropertyDisplayName);
            // Cardinality is written in the text form produced by SerializeCardinality.
            EmitAttribute("cardinality", end.Cardinality.SerializeCardinality()); 
            EmitAttribute("groupBy", end.GroupBy, false);
            EmitAttribute("filterBy", end.FilterBy, false);
            HandleMetadata(end.Metadata);
            VisitElements(end.PrimaryKeyMappings);
            writer.WriteEndElement();
        }
        internal override void Visit(PrimaryKeyMappingElement mapping)
        {
            writer.WriteStartElement("primaryKeyMapping");
            EmitAttribute("primaryKeyName", mapping.PrimaryKeyName);
            EmitAttribute("foreignKeyName", mapping.ForeignKeyName);
            writer.WriteEndElement();
        }
        internal override void Visit(EntityTypeKeys keys)
        {
            // No keys element is written for an empty key set.
            if (keys.Count == 0)
            {
                return;
            }
            writer.WriteStartElement("keys");
            VisitElements(keys.Properties);
            writer.WriteEndElement();
        }
        internal override void Visit(PropertyReference propertyReference)
        {
            writer.WriteStartElement("propertyRef");
            Visit(propertyReference as SchemaElement);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the flag only when it differs from defaultValue, in invariant culture, so the
        /// text is True or False. For example, ("key", true, false) writes key with the value True,
        /// while ("key", false, false) writes nothing.
        /// </summary>
        private void EmitAttribute(string attributeName, bool value, bool defaultValue)
        {
            if (value != defaultValue)
            {
                writer.WriteAttributeString(attributeName, value.ToString(CultureInfo.InvariantCulture));
            }
        }
        /// <summary>
        /// Null and empty strings are both left out. The direct WriteAttributeString calls in this
        /// class are unconditional and write their attribute in every case.
        /// </summary>
        private void EmitAttribute(string attributeName, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                writer.WriteAttributeString(attributeName, value);
            }
        }
        internal override void Visit(StorageElement storageElement)
        {
            writer.WriteStartElement("storage");
            Visit(storageElement as SchemaElement);
            EmitAttribute("type",
                          storageElement.Type);
            EmitAttribute("provider",
                          storageElement.ProviderName);
            // Checks the raw table name rather than the TableName property, which falls back to
            // the storage name. As a result, tableName is written only when it was set explicitly.
            if (storageElement.InternalStorageElement.TableName != null)
            {
                EmitAttribute("tableName",
                              storageElement.TableName);
            }
            HandleMetadata(storageElement.Metadata);
            // Keys come before properties, followed by the definingQuery text element and then the
            // arguments.
            storageElement.Keys.Accept(this);
            VisitElements(storageElement.Properties);
            if (!string.IsNullOrEmpty(storageElement.DefiningQuery))
            {
                writer.WriteElementString("definingQuery", storageElement.DefiningQuery);
            }
            storageElement.Arguments.Accept(this);
            writer.WriteEndElement();
        }
        internal override void Visit(EntityArguments arguments)
        {
            // An empty argument list writes nothing. This also applies to the Arguments.Accept
            // calls made for entity types and storages.
            if (arguments.Count == 0)
            {
                return;
            }
            writer.WriteStartElement("arguments");
            VisitElements(arguments.Arguments);
            writer.WriteEndElement();
        }
        internal override void Visit(EntityArgument entityArgument)
        {
            writer.WriteStartElement("argument");
            Visit(entityArgument as SchemaElement);
            writer.WriteAttributeString("type",
                                        entityArgument.ArgumentType);
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes no element of its own. The typed overloads call it on an already-open start tag
        /// to add name, displayName and description, each left out when empty.
        /// </summary>
        internal override void Visit(SchemaElement schemaElement)
        {
            EmitAttribute("name",
                          schemaElement.Identity);
            EmitAttribute("displayName",
                                        schemaElement.DisplayName);
            EmitAttribute("description",
                                        schemaElement.Description);
        }
        internal override void Visit(ProviderElement provider)
        {
            writer.WriteStartElement("provider");
            writer.WriteAttributeString("name", provider.Identity);
            writer.WriteAttributeString("type", provider.TypeName);
            VisitElements(provider.Settings);
            VisitElements(provider.Functions);
            writer.WriteEndElement();
        }
        internal override void Visit(FunctionElement function)
        {
            writer.WriteStartElement("function");
            writer.WriteAttributeString("name", function.Identity);
            // Name and returnType are always written. Type and inverse are left out when empty,
            // and supportsPassthrough is written only when it is true.
            if (!string.IsNullOrEmpty(function.TypeName))
            {
                writer.WriteAttributeString("type", function.TypeName);
            }
            writer.WriteAttributeString("returnType", function.ReturnTypeName);
            if(function.SupportsPassthrough)
            {
                writer.WriteAttributeString("supportsPassthrough",
                                            function.SupportsPassthrough.ToString(CultureInfo.InvariantCulture));
            }
            if(!string.IsNullOrEmpty(function.Inverse))
            {
                writer.WriteAttributeString("inverse", function.Inverse);
            }
            writer.WriteEndElement();
        }
        internal override void Visit(SettingElement setting)
        {
            writer.WriteStartElement("setting");
            writer.WriteAttributeString("key", setting.Key);
            writer.WriteAttributeString("value", setting.Value);
            writer.WriteEndElement();
        }
        internal override void Visit(MetadataInfo element)
        {
            writer.WriteStartElement("metadata");
            // The target is written as the ToString text of its value.
            EmitAttribute("target", element.Target.ToString());
            EmitAttribute("name", element.PropertyName);
            EmitAttribute("localizable", element.IsLocalizable, false);
            EmitAttribute("inheritable", element.IsInheritable, false);
            writer.WriteEndElement();
        }
        internal override void Visit(KeyMapping element)
        {
            writer.WriteStartElement("keyMapping");
            EmitAttribute("source", element.Source);
            EmitAttribute("destination", element.Destination);
            writer.WriteEndElement();
        }
    }
}
