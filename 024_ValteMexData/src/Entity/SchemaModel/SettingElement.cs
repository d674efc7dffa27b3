/*
 * Represents one key-value setting as an immutable Internal record parsed from a setting XML
 * element. A SettingElement wraps that record under a given parent and dispatches visitors to
 * their matching Visit overload. Internal.Read parses the XML, GetOuterSchemaElement produces the
 * wrapper, and the wrapper's Key and Value read straight through to the record.
 */
using System.Xml.Linq;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Utility;
namespace ValteMex.Data.Entity.SchemaModel
{
    /// <remarks>
    /// <para>
    /// Setting element is simple element of the schema. Setting element is pair of
    /// key-value. Settings are assigned to ProviderElement and they are accessible 
    /// from provider type.
    /// </para>
    /// </remarks>
    internal class SettingElement : SchemaElement, ISettingElement
    {
        public string Key
        {
            get
            {
                return this.InternalSettingElement.Key;
            }
        }
        public string Value
        {
            get
            {
                return this.InternalSettingElement.Value;
            }
        }
        /// <summary>
        /// Casts the base InternalElement. The cast holds because the only constructor takes an
        /// Internal.
        /// </summary>
        internal Internal InternalSettingElement
        {
            get
            {
                return (Internal)this.InternalElement;
            }
        }
        internal SettingElement(SchemaElement parent, Internal internalElement)
            : base(parent, internalElement)
        {
        }
        internal override void Accept(SchemaElementVisitor visitor)
        {
            visitor.Visit(this);
        }
        internal override TResult Accept<TResult>(SchemaElementVisitor<TResult> visitor)
        {
            return visitor.Visit(this);
        }
        internal class Internal : Internal<SettingElement>
        {
            private readonly string key;
            private readonly string value;

            /// <summary>
            /// The setting's key also serves as its element name.
            /// </summary>
            internal override string Name
            {
                get { return Key; }
            }
            internal string Key
            {
                get
                {
                    return key;
                }
            }
            internal string Value
            {
                get
                {
                    return value;
                }
            }
            internal Internal(string key, string value)
            {
                this.key = key;
                this.value = value;
            }
            internal override SettingElement GetOuterSchemaElement(SchemaElement parent)
            {
                return new SettingElement(parent, this);
            }
            /// <summary>
            /// Checks that the element is named setting. A missing key is reported through
            /// context.MissingAttribute, and the value is null when its attribute is absent. The
            /// record is built through SchemaElementInternalFactory rather than by calling the
            /// constructor directly.
            /// </summary>
            internal static Internal Read(ParserContext context, XElement element)
            {
                ArgumentCheck.NotNull(context, "context");
                ArgumentCheck.NotNull(element, "element");

                element.Verify("setting");

                var key = element.ExplicitAttribute("key", null);
                if (null == key)
                {
                    context.MissingAttribute(element, "key");
                }
                var value = element.Attribute("value", null);

                return SchemaElementInternalFactory
                    .SettingElement(key, value);
            }
        }
    }
}
