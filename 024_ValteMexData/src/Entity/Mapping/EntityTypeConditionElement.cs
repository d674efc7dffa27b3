/*
 * Models a condition on a column: a required column name and an optional value, both read from XML
 * attributes. Internal.Read parses the element once and GetOuterSchemaElement wraps the result for
 * a given parent. The outer element only forwards both properties to the internal element and
 * takes part in visitor dispatch.
 */
using System;
using System.Xml.Linq;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Entity.Mapping
{
    internal class EntityTypeConditionElement : SchemaElement, IEntityTypeConditionElement
    {
        public EntityTypeConditionElement(SchemaElement parent, Internal internalElement)
            : base(parent, internalElement)
        {
        }

        #region Public Properties

        public string ColumnName
        {
            get { return InternalEntityTypeConditionElement.ColumnName; }
        }

        /// <summary>
        /// Can be null when the XML element has no value attribute, because Read does not require
        /// it.
        /// </summary>
        public string Value
        {
            get { return InternalEntityTypeConditionElement.Value; }
        }

        #endregion

        #region Internal Methods

        internal override void Accept(SchemaElementVisitor visitor)
        {
            visitor.Visit(this);
        }

        internal override TResult Accept<TResult>(SchemaElementVisitor<TResult> visitor)
        {
            return visitor.Visit(this);
        }

        #endregion

        #region Internal Properties

        internal Internal InternalEntityTypeConditionElement
        {
            // Valid because Internal.GetOuterSchemaElement passes itself as the internal element.
            get { return (Internal)InternalElement; }
        }

        #endregion

        internal class Internal : SchemaElement.Internal<EntityTypeConditionElement>
        {
            private readonly string _columnName;
            private readonly string _value;

            internal Internal(string columnName, string value)
            {
                _columnName = columnName;
                _value = value;
            }

            public string ColumnName
            {
                get { return _columnName; }
            }

            public string Value
            {
                get { return _value; }
            }

            internal override EntityTypeConditionElement GetOuterSchemaElement(SchemaElement parent)
            {
                return new EntityTypeConditionElement(parent, this);
            }

            /// <summary>
            /// Returns null when columnName is missing, after reporting it through
            /// context.MissingAttribute, so callers must allow for a null result.
            /// </summary>
            internal static Internal Read(ParserContext context, XElement element)
            {
                ArgumentCheck.NotNull(context, "context");
                ArgumentCheck.NotNull(element, "element");

                // The column name is read with ExplicitAttribute and the value with
                // XmlExtensions.Attribute, and only the column name is checked before the element
                // is built.
                var columnName = element.ExplicitAttribute("columnName");
                var value = XmlExtensions.Attribute(element, "value");

                // The value attribute is not checked, so a condition without one is still built
                // and its Value is null.
                if (columnName == null)
                {
                    context.MissingAttribute(element, "columnName");
                    return null;
                }

                return new Internal(columnName, value);
            }
        }
    }
}
