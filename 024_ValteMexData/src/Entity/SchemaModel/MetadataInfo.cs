/*
 * Describes one declared kind of metadata: the element kind it targets, its name, its data type,
 * and whether it is localizable and inheritable. The nested Internal holds these values and parses
 * them from a metadata XML element in Read, reporting problems to the ParserContext and returning
 * null when the element cannot be used. GetOuterSchemaElement wraps an Internal into a
 * MetadataInfo under a given parent. ValidatePropertyValue then checks a string value against the
 * declared type.
 */
using System;
using System.Xml.Linq;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Entity.SchemaModel
{
    internal class MetadataInfo : SchemaElement, IMetadataInfo
    {
        public MetadataInfo(SchemaElement parent, Internal internalElement)
            : base(parent, internalElement)
        {
        }

        internal Internal InternalMetaDataElement
        {
            get { return (Internal)InternalElement; }
        }

        internal override void Accept(SchemaElementVisitor visitor)
        {
            visitor.Visit(this);
        }

        internal override TResult Accept<TResult>(SchemaElementVisitor<TResult> visitor)
        {
            // The generic visitor receives this object typed as a plain SchemaElement, while the
            // non-generic visitor gets the MetadataInfo overload.
            return visitor.Visit((SchemaElement)this);
        }

        public void ValidatePropertyValue(string value)
        {
            // String-typed metadata accepts any value. Any other type is checked by converting the
            // value with TypeHelper.ChangeType, and whatever that conversion throws is not caught
            // here.
            var typeInformation = TypeHelper.GetDataType(PropertyType);

            if (typeInformation.DataType == DataType.String)
                return;

            TypeHelper.ChangeType(value, typeInformation);
        }

        public String PropertyName
        {
            get { return InternalMetaDataElement.PropertyName; }
        }

        public String PropertyType
        {
            get { return InternalMetaDataElement.PropertyType; }
        }

        public MetadataTargetType Target
        {
            get { return InternalMetaDataElement.Target; }
        }

        public bool IsLocalizable
        {
            get { return InternalMetaDataElement.IsLocalizable; }
        }

        public bool IsInheritable
        {
            get { return InternalMetaDataElement.IsInheritable; }
        }

        internal class Internal : SchemaElement.Internal<MetadataInfo>
        {
            private readonly MetadataTargetType _target;
            private readonly string _name;
            private readonly string _type;
            private readonly bool _isLocalizable;
            private readonly bool _isInheritable;

            /// <summary>
            /// This short form uses System.String as the type, makes the metadata not inheritable
            /// and gives no source position.
            /// </summary>
            internal Internal(MetadataTargetType target, String name, bool isLocalizable) : this(target, name, "System.String", isLocalizable, false, default(SourcePositionInfo))
            {
            }

            internal Internal(MetadataTargetType target, String name, string type, bool isLocalizable, bool isInheritable = false,
                SourcePositionInfo position = default)
                : base(
                    string.Format("{0}Metadata:{1}", target, name), String.Empty, String.Empty, position)
            {
                ArgumentCheck.NotNullOrEmpty(name, "name");

                // This call runs only for its check of the type name, and its result is thrown
                // away.
                TypeHelper.GetDataType(type);

                this._target = target;
                this._type = type;
                this._name = name;
                _isLocalizable = isLocalizable;
                _isInheritable = isInheritable;
            }

            public MetadataTargetType Target
            {
                get { return _target; }
            }

            public String PropertyName
            {
                get { return _name; }
            }

            public string PropertyType
            {
                get { return _type; }
            }

            public bool IsLocalizable
            {
                get { return _isLocalizable; }
            }

            public bool IsInheritable
            {
                get { return _isInheritable; }
            }

            internal static MetadataInfo.Internal Read(ParserContext context, XElement element)
            {
                ArgumentCheck.NotNull(context, "context");
                ArgumentCheck.NotNull(element, "element");

                element.Verify("metadata");

                // A missing target is reported, but parsing goes on. A null target then fails
                // every comparison below, so it also gets the unknown-target error and null is
                // returned.
                var target = element.ExplicitAttribute("target", null);

                if (target == null)
                {
                    context.MissingAttribute(element, "target");
                }

                MetadataTargetType metaDataType;

                // Targets match regardless of case, so "Property" and "PROPERTY" both map to
                // Property.
                if ("entity".Equals(target, StringComparison.OrdinalIgnoreCase))
                {
                    metaDataType = MetadataTargetType.Entity;
                }
                else if ("property".Equals(target, StringComparison.OrdinalIgnoreCase))
                {
                    metaDataType = MetadataTargetType.Property;
                }
                else if ("relationship".Equals(target, StringComparison.OrdinalIgnoreCase))
                {
                    metaDataType = MetadataTargetType.Relationship;
                }
                else if ("relationshipSource".Equals(target, StringComparison.OrdinalIgnoreCase))
                {
                    metaDataType = MetadataTargetType.RelationshipSource;
                }
                else
                {
                    // For an unknown target, null is returned before the name is read, so a
                    // missing name goes unreported here.
                    context.AddError(ErrorCode.UnknownProperty, SchemaErrorSeverity.Error, element,
                                     "Unknown metadataType target '" + target + "'");

                    return null;
                }

                var name = element.ExplicitAttribute("name", null);

                // A missing name is reported and then null is returned.
                if (name == null)
                    context.MissingAttribute(element, "name");
                if (name == null || target == null)
                    return null;
                var isLocalizable = element.GetBool("localizable", false);
                // Inheritable defaults to true for property metadata and to false for every other
                // target.
                var isInheritable = element.GetBool("inheritable", (metaDataType == MetadataTargetType.Property));
                if (metaDataType == MetadataTargetType.Property && !isInheritable)
                {
                    // Explicitly disabling inheritance on property metadata is an error, but the
                    // element is still returned with isInheritable false.
                    context.AddError(ErrorCode.InvalidDefinition, SchemaErrorSeverity.Error, element, "Inheritance cannot be disabled on property metadata.");
                }

                // When no type attribute is given, the type defaults to System.String.
                var type = element.ExplicitAttribute("type", "System.String");

                return new Internal(metaDataType, name, type, isLocalizable, isInheritable, new SourcePositionInfo(element));
            }

            internal override MetadataInfo GetOuterSchemaElement(SchemaElement parent)
            {
                return new MetadataInfo(parent, this);
            }
        }
    }
}
