/*
 * Defines the schema-model objects for properties, property references and providers, each an
 * outer element that wraps an immutable nested Internal record built from XML. Each Internal.Read
 * parses one "property" or "provider" XML element, reports problems to the ParserContext, and
 * returns null when a required part is missing. GetOuterSchemaElement then binds an Internal to a
 * parent element to form the public object. The outer objects pass most reads through to their
 * Internal and lazily cache derived objects such as metadata, access control, settings and
 * functions. Resolve runs later with a ResolveContext to link references, inherit metadata from
 * base entities and check metadata against schema definitions.
 */
namespace ValteMex.Data.Entity.SchemaModel
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml.Linq;
	using ValteMex.Data.SWQL;
    using ValteMex.Data.Utility;

	

	/// <summary>
	/// Public view of a property declared on a SchemaType. Every boolean trait is a bit test on the
	/// PropertyAttributes mask held by the Internal, so the traits can only change by building a
	/// new Internal.
	/// </summary>
	internal class Property : SchemaElement, IProperty, ISchemaElement, IEntityWithFeatures
	{
        /// <summary>
        /// Built on the first read of AccessControl and then reused, so every read returns the same
        /// wrapper object.
        /// </summary>
        private AccessControl _internalAccessControl = null;

        /// <summary>
        /// Caches the Internal's metadata collection. The Internal constructor never leaves that
        /// collection null, so the empty fallback in GetMetadata is used only if an override
        /// supplies a different Internal.
        /// </summary>
        private IMap<string, IMetadata> _metadata;

		internal Property(SchemaType parent, Property.Internal internalElement)
			: base(parent, internalElement)
		{
		}

	    /// <summary>
	    /// Because the cached object is the Internal's own collection, items that Resolve merges in
	    /// through InheritFrom are seen through this accessor too.
	    /// </summary>
	    protected virtual IMap<string, IMetadata> GetMetadata()
	    {
	        if (_metadata == null)
	            _metadata = InternalPropertyElement.Metadata ?? new MetadataCollection();

	        return _metadata;
	    }

	    public IMap<string, IMetadata> Metadata { get { return GetMetadata(); } }

		public bool Cacheable
		{
			get { return InternalPropertyElement.Cacheable; }
		}

		public string TypeName
		{
			get { return InternalPropertyElement.TypeName; }
		}

		public bool IsMetric
		{
			get { return InternalPropertyElement.HasFlag(PropertyAttributes.Metric); }
		}

		public string Units
		{
			get { return InternalPropertyElement.Units; }
		}

		/// <summary>
		/// Internal.IsKey is also a HasFlag test, here on the Key bit.
		/// </summary>
		public bool IsKey
		{
            get { return InternalPropertyElement.IsKey; }
		}
        
        public bool IsFinal
		{
            get { return InternalPropertyElement.IsFinal; }
		}

        /// <summary>
        /// Read only ever clears the Nullable bit (for nullable="false") and never sets it, so this
        /// is true only when the starting attributes already include it.
        /// </summary>
        public bool IsNullable
        {
            get { return InternalPropertyElement.IsNullable; }
        }

		public string Events
		{
			get { return InternalPropertyElement.Events; }
		}

		public bool GroupBy
		{
			get { return InternalPropertyElement.HasFlag(PropertyAttributes.GroupBy); }
		}

		public bool FilterBy
		{
            get { return InternalPropertyElement.HasFlag(PropertyAttributes.Filter); }
		}

		public string DefaultValue
		{
			get { return InternalPropertyElement.DefaultValue; }
		}

		public string MinValue
		{
			get { return InternalPropertyElement.MinValue; }
		}

		public string MaxValue
		{
			get { return InternalPropertyElement.MaxValue; }
		}

		public IEnumerable<string> Values
		{
			get { return InternalPropertyElement.Values; }
		}

		/// <summary>
		/// Like IsNullable, Read can only clear the Sort bit (for sortable="false").
		/// </summary>
		public bool IsSortable
		{
			get { return InternalPropertyElement.HasFlag(PropertyAttributes.Sort); }
		}

		/// <summary>
		/// Read sets Utc when the dateTimeKind metadata value is "utc" (any case) and AutoTimeZone
		/// when it is "localauto". Those are alternatives, so Read never sets both.
		/// </summary>
		public bool IsUtc
		{
			get { return InternalPropertyElement.HasFlag(PropertyAttributes.Utc); }
		}

		public bool AutoTimeZone
		{
			get { return InternalPropertyElement.HasFlag(PropertyAttributes.AutoTimeZone); }
		}

	    public bool IsInjectedByRelationship
	    {
            get { return InternalPropertyElement.HasFlag(PropertyAttributes.Injected); }
	    }

        /// <summary>
        /// The wrapper is created with this property as its parent, so it belongs to this outer
        /// Property and not to the shared Internal.
        /// </summary>
        public virtual AccessControl AccessControl
        {
            get
            {
                if (_internalAccessControl == null)
                {
                    _internalAccessControl = InternalPropertyElement.AccessControl.GetOuterSchemaElement(this);
                }

                return _internalAccessControl;
            }
        }

        /// <summary>
        /// True whenever an obsolete attribute was present, even an empty one, because the Internal
        /// tests the reason only for null.
        /// </summary>
        public bool IsObsolete
        {
            get { return InternalPropertyElement.IsObsolete; }
        }

	    public string ObsolescenceReason
	    {
	        get { return InternalPropertyElement.ObsolescenceReason; }
	    }

	    public bool IsInternal
	    {
	        get { return InternalPropertyElement.IsInternal; }
	    }

        /// <summary>
        /// Computed again on every read, with no caching. The parent's features are null when the
        /// parent does not implement IEntityWithFeatures. The third argument is a label such as
        /// "entity &lt;parent full name&gt; property &lt;name&gt;".
        /// </summary>
        public virtual IEnumerable<string> Features
        {
            get { return Utils.SelectFeatures((Parent as IEntityWithFeatures)?.Features, InternalPropertyElement.Features, "entity " + Parent?.FullName + " property " + Name); }
        }

        public bool ExpressionFederated
        {
            get { return InternalPropertyElement.ExpressionFederated; }
        }

        /// <summary>
        /// Returns the same cached object as the public AccessControl property.
        /// </summary>
        IAccessControl IProperty.AccessControl
        {
            get { return AccessControl; }
        }

		public ISwqlExpression Expression
		{
			get { return InternalPropertyElement.Expression; }
		}

		internal Property.Internal InternalPropertyElement
		{
			get
			{
				#pragma warning disable 612, 618
				return (Property.Internal) InternalElement;
				#pragma warning restore 612, 618
			}
		}

		/// <summary>
		/// Double dispatch: the call selects the visitor's Visit overload for Property.
		/// </summary>
		internal override void Accept(SchemaElementVisitor visitor)
		{
			visitor.Visit(this);
		}

		internal override TResult Accept<TResult>(SchemaElementVisitor<TResult> visitor)
		{
			return visitor.Visit(this);
		}

		/// <summary>
		/// Inherits base-entity metadata first and then validates the whole metadata set. Inherited
		/// items are therefore checked in the same pass as the locally declared ones.
		/// </summary>
		internal override void Resolve(ResolveContext context)
		{
			base.Resolve(context);

		    EntityType e;
            // Inheritance applies only when the parent is the very entity instance registered
            // under its identity. Parents that are other SchemaTypes, or look-alike instances,
            // skip this step.
            if (context.Schema.GetEntity(Parent.Identity, out e) && e == Parent)
            {
                var baseEntity = e.BaseType;
                // When the base type is not linked yet, it is looked up by name. A failed lookup
                // leaves baseEntity null and inheritance is skipped without an error.
                if (baseEntity == null && !string.IsNullOrEmpty(e.BaseTypeName))
                    context.Schema.GetEntity(e.BaseTypeName, out baseEntity);

                if (baseEntity != null)
                {
                    // Only a base property with the same name passes on its metadata, and it is
                    // merged into this property's own collection.
                    Property baseProperty = baseEntity.GetProperty(Name, true);
                    if (baseProperty != null)
                        InternalPropertyElement.Metadata.InheritFrom(baseProperty.InternalPropertyElement.Metadata);
                }
            }


            // A key known to the schema has its type replaced by the schema definition, and its
            // value is then validated. An unknown key only draws a warning, and only when the
            // parent is an EntityType; on other parents it is silently accepted.
            foreach (var metadataItem in Metadata)
            {
                MetadataInfo metadataInfo;
                if (context.Schema.GetMetadataInfo(MetadataTargetType.Property, metadataItem.Key, out metadataInfo))
                {
                    // If explicit type is redefined, report an issue
                    if (metadataItem.Type != null)
                    {
                        if (metadataItem.Type.Identity != metadataInfo.Identity)
                        {
                            // The message reads "<identity>::<key> <schema type> != <declared
                            // type>", with the schema's type given first.
                            string message = String.Format("{0}::{1} {2} != {3}", Identity, metadataItem.Key, metadataInfo.PropertyType, metadataItem.Type.PropertyType);
                            // This is reported but does not stop the loop, and the item's type is
                            // still overwritten with the schema's definition right after.
                            context.AddError(ErrorCode.AlreadyDefined, SchemaErrorSeverity.Error, message);
                        }
                    }

                    // Adjust property type for the metadata item
                    metadataItem.Type = metadataInfo;

                    // Validate value
                    metadataInfo.ValidatePropertyValue(metadataItem.Value);
                }
                else 
                {
                    // If property is declared at Entity level, report unknown metadata as a warning
                    if (Parent is EntityType)
                        context.AddError(ErrorCode.UnknownMetadata, SchemaErrorSeverity.Warning, "Cannot find metadata definition for '" + metadataItem.Key + "' on " + "property '" + Name + "' on entity '" + Parent.Identity + "'.");
                }
            }
        }

        /// <summary>
        /// Names of attributes that Read handles itself, which are kept out of the generic metadata
        /// read. The comparer ignores case but the switch in Read matches exact case, so an
        /// attribute such as "Key" is neither metadata nor a flag. A new attribute added to the
        /// switch must also be listed here, or it is read as metadata as well.
        /// </summary>
        private static readonly HashSet<string> NotMetadataAttributes =
			new HashSet<string>(StringComparer.OrdinalIgnoreCase)
			{
				"name",
				"type",
				"displayName",
                "events",
				"description",
				"key",
                "final",
                "nullable",
				"metric",
				"groupBy",
				"filterBy",
				"sortable",
				"units",
				"minValue",
				"maxValue",
				"defaultValue",
				"expression",
				"cacheable",
                "internal",
                "obsolete"
            ,
                "expressionFederated",
                "features"
                };

		/// <summary>
		/// Immutable data behind a Property. Its fields are set only by the constructor and are
		/// shared by every outer Property that wraps it.
		/// </summary>
		internal new class Internal : SchemaElement.Internal<Property>
		{
		    private readonly string _typeName;
			private readonly string _units;
            private readonly string _defaultValue;
            private readonly string _events;
		    private readonly string _minValue;
            private readonly string _maxValue;
            private readonly string[] _values;
			private readonly MetadataCollection _metaData;
			private readonly PropertyAttributes _attributes;
	        private readonly AccessControl.Internal _accessControl;
	        private readonly ISwqlExpression _expression;
            private readonly string _obsolescenceReason;
            private readonly IEnumerable<string> _features;

			/// <summary>
			/// typeName must be non-empty and accessControl non-null. Other text fields default to
			/// the empty string, while values, expression, obsolescenceReason and features default
			/// to null.
			/// </summary>
			internal Internal(string name, string typeName, PropertyAttributes attributes, AccessControl.Internal accessControl, 
                string displayName = "", string description = "", string units = "", string defaultValue = "", string minValue = "", string maxValue = "", 
                string[] values = null, MetadataCollection metaData = null, SourcePositionInfo sourcePositionInfo = new SourcePositionInfo(),
                ISwqlExpression expression = null, string events = "", string obsolescenceReason = null, bool expressionFederated = false, IEnumerable<string> features = null)
				: base(name, displayName, description, sourcePositionInfo)
			{
				ArgumentCheck.NotNullOrEmpty(typeName, "typeName");
                ArgumentCheck.NotNull(accessControl, "accessControl");

				// Tabling typeName string for later since we can't have the parser context
				_typeName = StringTable.Get(typeName);

				_values = values;

				// Replacing null here means Metadata never returns null, so Resolve can call
				// InheritFrom on it without a check.
				_metaData = metaData ?? new MetadataCollection();

				_attributes = attributes;
                _accessControl = accessControl;

				_units = units;
                _defaultValue = defaultValue;
                _minValue = minValue;
				_maxValue = maxValue;
                _expression = expression;
                _events = events;
                _obsolescenceReason = obsolescenceReason;
                _features = features;
                ExpressionFederated = expressionFederated;
			}

	        public AccessControl.Internal AccessControl
	        {
	            get { return _accessControl; }
	        }

	        public bool IsKey
	        {
	            get { return HasFlag(PropertyAttributes.Key); }
	        }

	        public bool IsFinal
	        {
	            get { return HasFlag(PropertyAttributes.Final); }
	        }

	        public bool Cacheable
	        {
	            get { return HasFlag(PropertyAttributes.Cacheable); }
	        }

            /// <summary>
            /// Init-only, so it is set once in the constructor.
            /// </summary>
            public bool ExpressionFederated { get; }

		    internal string DefaultValue
            {
				get { return _defaultValue; }
            }

			internal bool IsNullable
			{
				get { return HasFlag(PropertyAttributes.Nullable); }
			}

			internal string Events
			{
				get { return _events; }
			}

			internal new MetadataCollection Metadata
			{
				get { return _metaData; }
			}

			internal string MaxValue
			{
				get { return _maxValue; }
			}

			internal string MinValue
			{
				get { return _minValue; }
			}

			internal string TypeName
			{
				get { return _typeName; }
			}

			internal string Units
			{
				get { return _units; }
			}

			internal string[] Values
			{
				get { return _values; }
			}

			public PropertyAttributes Attributes
			{
				get { return _attributes; }
			}
    
            public ISwqlExpression Expression {
                get {
                    return _expression;
                }
            }

            internal string ObsolescenceReason
            {
                get { return _obsolescenceReason; }
            }

            public bool IsObsolete
            {
				get { return _obsolescenceReason != null; }
            }

	        public bool IsInternal
	        {
                get { return HasFlag(PropertyAttributes.Internal); }
	        }

            /// <summary>
            /// May be null when no features attribute was given and none were selected from the
            /// parent.
            /// </summary>
            public IEnumerable<string> Features => _features;

            /// <summary>
            /// Casts the parent to SchemaType, so a non-type parent throws. Each call creates a new
            /// Property with its own caches.
            /// </summary>
            internal override Property GetOuterSchemaElement(SchemaElement parent)
			{
				return new Property((SchemaType) parent, this);
			}

			/// <summary>
			/// Every bit in the argument must be set. With Attributes = Key|Metric, HasFlag(Key) is
			/// true but HasFlag(Key|Sort) is false.
			/// </summary>
			internal bool HasFlag(PropertyAttributes propertyAttribute)
			{
				return ((Attributes & propertyAttribute) == propertyAttribute);
			}

			/// <summary>
			/// Returns null when the name or type is missing or the events are invalid. A missing
			/// name or type is reported before null is returned.
			/// </summary>
			internal static Internal Read(ParserContext context, XElement element, bool isParentInternal = false, IEnumerable<string> parentFeatures = null)
			{
				ArgumentCheck.NotNull(context, "context");
				ArgumentCheck.NotNull(element, "element");
				element.Verify("property");

				// Set defaults for properties that aren't explicitly specified
				string name = null;
				string type = null;
				string units = string.Empty;
				string maxValue = string.Empty, minValue = string.Empty, defaultValue = string.Empty;
                string displayName = string.Empty;
			    string events = string.Empty;
				string description = string.Empty;
                string obsolescenceReason = null;
                string expression = null;
                bool expressionFederated = false;
				// The starting mask; the boolean attributes below add or remove bits from it.
				PropertyAttributes attributes = PropertyAttributes.Default;
                IEnumerable<string> features = null;

				// All the Metadata elements are being read by the following call
				MetadataCollection metadata = new MetadataCollection();
				// Collects every attribute not named in NotMetadataAttributes into metadata before
				// the known attributes are handled.
				MetadataCollection.ReadMetadataAttributes(element, metadata, NotMetadataAttributes);

				// Attribute names not listed in the switch fall through with no effect here, since
				// the metadata read above has already taken them.
				foreach (XAttribute attribute in element.Attributes())
				{
					switch (attribute.Name.LocalName)
					{
						case "name":
							name = attribute.Value;
							break;
						case "type":
							type = attribute.Value;
							break;
						case "displayName":
							displayName = attribute.Value;
							break;
						case "events":
						    events = attribute.Value;
					        break;
						case "description":
							description = attribute.Value;
							break;
						case "key":
							// GetBool reads the attribute again by name instead of using
							// attribute.Value. The false default matters only for how GetBool
							// treats the value it finds.
							if (element.GetBool("key", false))
								attributes |= PropertyAttributes.Key;
							break;
                        case "final":
                            if (element.GetBool("final", false))
                                attributes |= PropertyAttributes.Final;
                            break;
						case "nullable":
							// Inverted compared with the other flags: only an explicit false
							// changes the mask, by clearing the Nullable bit.
							if (!element.GetBool("nullable", true))
								attributes = attributes & ~PropertyAttributes.Nullable;
							break;
						case "metric":
							if (element.GetBool("metric", false))
							{
								attributes |= PropertyAttributes.Metric;
							}
							break;
						case "groupBy":
							if (element.GetBool("groupBy", false))
								attributes |= PropertyAttributes.GroupBy;
							break;
						case "filterBy":
							if (element.GetBool("filterBy", false))
								attributes |= PropertyAttributes.Filter;
							break;
						case "sortable":
							if (!element.GetBool("sortable", true))
								attributes = attributes & ~PropertyAttributes.Sort;
							break;
						case "cacheable":
							if (element.GetBool("cacheable", false))
								attributes |= PropertyAttributes.Cacheable;
							break;
						case "internal":
							if (element.GetBool("internal", false))
                            	attributes |= PropertyAttributes.Internal;
                            break;
						case "units":
							units = attribute.Value;
							break;
						case "minValue":
                            minValue = attribute.Value;
							break;
						case "maxValue":
                            maxValue = attribute.Value;
							break;
                        case "defaultValue":
                            defaultValue = attribute.Value;
                            break;
                        case "expression":
                            expression = attribute.Value;
                            break;
                        case "obsolete":
                            obsolescenceReason = attribute.Value; // Possibly empty...
                            break;
                        case "expressionFederated":
                            // Assigned directly, so the parsed value replaces the false default.
                            expressionFederated = element.GetBool("expressionFederated", false);
                            break;
                        case "features":
                            features = Utils.SplitFeatures(attribute.Value ?? string.Empty);
                            break;
                    }
				}

			    // Merges the parent's features with any local list. The label passed is the
			    // element's XML text.
			    features = Utils.SelectFeatures(parentFeatures, features, $"XML element {element}");

                // Inherit parent visibility
                if (isParentInternal)
			        attributes |= PropertyAttributes.Internal;

                // Both missing attributes are reported before the early return, so a property
                // lacking both yields two errors.
                if (name == null)
				{
					context.MissingAttribute(element, "name");
				}

				if (type == null)
				{
					context.MissingAttribute(element, "type");
				}

				if (name == null || type == null)
				{
					return null;
				}

				// Validate the events on the Property.
				if (!EventsValidator.Validate(context, element))
					return null;

                // A disallowed construct is reported through the callback without throwing, and
                // exprAST may still be set. A thrown exception is reported and leaves exprAST
                // null. In neither case does Read stop, so the property is still built.
                ISwqlExpression exprAST = null;
                if (expression != null)
                {
                    try
                    {
                        exprAST = ComputedPropertyHelper.Parse(expression, s =>
                        {
                            var reason = $"The expression for property {name} uses {s}, which is not allowed.";
                            context.AddError(ErrorCode.InvalidDefinition, SchemaErrorSeverity.Error, element, reason);
                        });
                    }
                    catch (Exception e)
                    {
                        var reason = $"Property {name} has an invalid expression. {e.Message}";
                        context.AddError(ErrorCode.InvalidDefinition, SchemaErrorSeverity.Error, element, reason);
                    }
                }

                // dateTimeKind is not in NotMetadataAttributes, so it arrives as metadata. Values
                // other than "utc" and "localauto" set neither time bit.
                if (metadata.Contains("dateTimeKind"))
				{
					Metadata dateTimeKind = metadata["dateTimeKind"];
					if ("utc".Equals(dateTimeKind.Value, StringComparison.OrdinalIgnoreCase))
					{
						attributes |= PropertyAttributes.Utc;
					}
					else if ("localauto".Equals(dateTimeKind.Value, StringComparison.OrdinalIgnoreCase))
					{
						attributes |= PropertyAttributes.AutoTimeZone;
					}
				}

		        // Access control comes from the nested accessControl child element, not from an
		        // attribute.
		        var accessControl = SchemaModel.AccessControl.Internal.Read(context, element.GetElement("accessControl"));

                // No values argument is passed, so properties read from XML have null Values.
                return new Internal(
					name: name,
					typeName: type,
					attributes: attributes,
		            accessControl: accessControl,
					displayName: displayName,
					description: description,
					units: units,
					defaultValue: defaultValue,
                    minValue: minValue,
					maxValue: maxValue,
					metaData: metadata,
                    sourcePositionInfo: new SourcePositionInfo(element),
					expression: exprAST,
                    events: events,
                    obsolescenceReason: obsolescenceReason,
                    expressionFederated: expressionFederated,
                    features: features
				);
			}
		}
	}



	
	/// <summary>
	/// Names a property by entity name and property name. The Property it points to stays unset
	/// until Resolve finds it.
	/// </summary>
	internal class PropertyReference : SchemaElement, IPropertyReference, ISchemaElement
	{
        /// <summary>
        /// Written only by Resolve.
        /// </summary>
        private Property _localProperty;

		internal PropertyReference(SchemaElement parent, PropertyReference.Internal internalElement)
			: base(parent, internalElement)
		{
		}

        IProperty IPropertyReference.Property
        {
            get { return Property; }
        }
		/// <summary>
		/// Null before Resolve runs, and after Resolve if the entity lookup or the property lookup
		/// failed.
		/// </summary>
		public Property Property
		{
            get { return _localProperty; }
		}

        public string EntityType
        {
			get { return InternalPropertyReference.Entity; }
		}

		internal PropertyReference.Internal InternalPropertyReference
		{
			get
			{
				#pragma warning disable 612, 618
				return (PropertyReference.Internal) InternalElement;
				#pragma warning restore 612, 618
			}
		}

		internal override void Accept(SchemaElementVisitor visitor)
		{
			visitor.Visit(this);
		}

		internal override TResult Accept<TResult>(SchemaElementVisitor<TResult> visitor)
		{
			return visitor.Visit(this);
		}

		/// <summary>
		/// Looks up the name first as an entity and then as a storage entity. An entity therefore
		/// wins when both share a name, and neither one matching gives an UnknownType error.
		/// </summary>
		internal override void Resolve(ResolveContext context)
		{
			StorageElement storageElement;
            if (context.Schema.GetEntity(EntityType, out EntityType entityType))
			{
				// Name is the referenced property's name, because the Internal passes its property
				// name to the base constructor.
				Property property = entityType.GetProperty(Name, true);
				if (property == null)
				{
                    context.AddError(ErrorCode.UnknownProperty, SchemaErrorSeverity.Error, Errors.UnknownProperty(Name, EntityType));
				}
				else
				{
                    _localProperty = property;
				}
			}
			else if (context.Schema.GetStorageEntity(EntityType, out storageElement))
			{
				if (!storageElement.Properties.ContainsKey(Name))
				{
                    context.AddError(ErrorCode.UnknownProperty, SchemaErrorSeverity.Error, Errors.UnknownProperty(Name, EntityType));
				}
                _localProperty = ((IMap<string, Property>)storageElement.Properties)[Name];
			}
			else
			{
                context.AddError(ErrorCode.UnknownType, SchemaErrorSeverity.Error, Errors.UnknownType(EntityType));
			}
		}

		/// <summary>
		/// Holds the entity and property names as plain strings, so no linking happens until the
		/// outer element is resolved.
		/// </summary>
		internal new class Internal : SchemaElement.Internal<PropertyReference>
		{
			private readonly string _entity;
			private readonly string _property;

			/// <summary>
			/// Both names must be non-empty. The property name also serves as the element's name.
			/// </summary>
			internal Internal(string entity, string property)
				: base(property)
			{
				ArgumentCheck.NotNullOrEmpty(entity, "entity");
				ArgumentCheck.NotNullOrEmpty(property, "property");

				_entity = entity;
				_property = property;
			}

			public string Entity
			{
				get { return _entity; }
			}

			public string Property
			{
				get { return _property; }
			}

			internal override PropertyReference GetOuterSchemaElement(SchemaElement parent)
			{
				return new PropertyReference(parent, this);
			}
		}
	}



	/// <summary>
	/// Public view of a provider. Its settings and functions are wrapped from the Internal on first
	/// access, with this provider as their parent.
	/// </summary>
	internal class ProviderElement : SchemaElement, IProviderElement, ISchemaElement
	{
		/// <summary>
		/// Built on the first Settings read and reused afterwards, so every read sees the same
		/// wrapped SettingElement objects.
		/// </summary>
		private SchemaElementDictionary<SettingElement> localSettings;
        ISchemaElementLookup<ISettingElement> IProviderElement.Settings
		{
            get { return Settings; }
		}
		public ISchemaElementLookup<SettingElement> Settings
		{
			get
			{
				if (localSettings == null)
				{
					localSettings = new SchemaElementDictionary<SettingElement>(
						from settingInternal in InternalProviderElement.Settings
						select settingInternal.GetOuterSchemaElement(this));
				}
				return localSettings;
			}
		}

		/// <summary>
		/// Built on the first Functions read, with the same lazy pattern as localSettings.
		/// </summary>
		private SchemaElementDictionary<FunctionElement> localFunctions;
		
        ISchemaElementLookup<IFunctionElement> IProviderElement.Functions
		{
            get { return Functions; }
		}
		public ISchemaElementLookup<FunctionElement> Functions
		{
			get
			{
				if (localFunctions == null)
				{
					localFunctions = new SchemaElementDictionary<FunctionElement>(
						from f in InternalProviderElement.Functions
						select f.GetOuterSchemaElement(this));
				}
				return localFunctions;
			}
		}


		internal ProviderElement(SchemaElement parent, ProviderElement.Internal internalElement)
			: base(parent, internalElement)
		{
		}

        public string TypeName
        {
			get
			{
				return InternalProviderElement.TypeName;
			}
        }

		internal ProviderElement.Internal InternalProviderElement
		{
			get
			{
				#pragma warning disable 612, 618
				return (ProviderElement.Internal) InternalElement;
				#pragma warning restore 612, 618
			}
		}

		internal override void Accept(SchemaElementVisitor visitor)
		{
			visitor.Visit(this);
		}

		internal override TResult Accept<TResult>(SchemaElementVisitor<TResult> visitor)
		{
			return visitor.Visit(this);
		}

		internal new class Internal : SchemaElement.Internal<ProviderElement>
		{
			private readonly string _typeName;
			private readonly SchemaElementListInternal<SettingElement.Internal> _settings;
			private readonly SchemaElementListInternal<FunctionElement.Internal> _functions;

			/// <summary>
			/// typeName is not checked and may be null, since Read passes the optional type
			/// attribute through.
			/// </summary>
			internal Internal(string providerName, string typeName, IEnumerable<SettingElement.Internal> settings, IEnumerable<FunctionElement.Internal> functions)
				: base(providerName)
			{
				_typeName = typeName;
				_settings = new SchemaElementListInternal<SettingElement.Internal>(settings);
				_functions = new SchemaElementListInternal<FunctionElement.Internal>(functions);
			}

			public SchemaElementListInternal<FunctionElement.Internal> Functions
			{
				get { return _functions; }
			}

			public SchemaElementListInternal<SettingElement.Internal> Settings
			{
				get { return _settings; }
			}

			public string TypeName
			{
				get { return _typeName; }
			}

			internal override ProviderElement GetOuterSchemaElement(SchemaElement parent)
			{
				return new ProviderElement(parent, this);
			}

			internal static Internal Read(ParserContext context, XElement element)
			{
				ArgumentCheck.NotNull(context, "context");
				ArgumentCheck.NotNull(element, "element");
				element.Verify("provider");

				// Get the name which is mandatory
				string name = element.ExplicitAttribute("name", null);
				// A missing or empty name is reported as InvalidName.
				if (string.IsNullOrEmpty(name))
				{
				    context.AddError(ErrorCode.InvalidName, SchemaErrorSeverity.Error, element, Errors.MissingAttribute("name", element.Name.LocalName));
				}

				// Get the provider class name
				string typeName = element.Attribute("type", null);

				// Get all the settings
				IEnumerable<SettingElement.Internal> settings = from e in element.GetElements("setting") select SettingElement.Internal.Read(context, e);

				// Get all the functions
				IEnumerable<FunctionElement.Internal> functions = from e in element.GetElements("function") select FunctionElement.Internal.Read(context, e);

				if (name == null)
				{
					return null;
				}

				// The factory receives the unevaluated setting and function sequences, which the
				// Internal constructor wraps in SchemaElementListInternal.
				return SchemaElementInternalFactory.ProviderElement(name, typeName, settings, functions);
			}
		}
	}
}
