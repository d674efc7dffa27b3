using ValteMex.Data.Utility;
using System;
using System.Xml.Linq;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Describes the argument of a the dynamic verb.
    /// </summary>
    internal class DynamicVerbArgument : SchemaElement, IDynamicVerbArgument
    {
        public DynamicVerbArgument(SchemaElement parent, Internal internalElement)
            : base(parent, internalElement)
        {
        }

        /// <summary>
        /// Gets the type of the argument.
        /// </summary>
        /// <value>The type of the argument.</value>
        public string ArgumentType => InternalArgumentElement.ArgumentType;

        /// <summary>
        /// Gets the name of the argument.
        /// </summary>
        /// <value>The name of the argument.</value>
        public string ArgumentName => InternalArgumentElement.Name;

        /// <summary>
        /// Gets a value indicating whether this argument is optional in resulting RPC interface.
        /// </summary>
        /// <value><c>true</c> if this argument is optional; otherwise, <c>false</c> for every other argument, even if the dynamic verb itself
        /// is optional.</value>
        public bool IsOptional => InternalArgumentElement.IsOptional;

        internal Internal InternalArgumentElement => (Internal) InternalElement;

        ///<summary>
        /// Calls <see cref="SchemaElementVisitor.Visit(DynamicVerbArgument)"/> on the passed visitor.
        ///</summary>
        ///<param name="visitor">The visitor to call.</param>
        ///<exception cref="ArgumentNullException">The input visitor is a null reference.</exception>
        internal override void Accept(SchemaElementVisitor visitor)
        {
            visitor.Visit(this);
        }

        ///<summary>
        /// Calls <see cref="SchemaElementVisitor{TResult}.Visit(SchemaElement)"/> on the passed visitor.
        ///</summary>
        ///<param name="visitor">The visitor to call.</param>
        ///<exception cref="ArgumentNullException">The input visitor is a null reference.</exception>
        internal override TResult Accept<TResult>(SchemaElementVisitor<TResult> visitor)
        {
            return visitor.Visit(this);
        }

        internal class Internal : SchemaElement.Internal<DynamicVerbArgument>
        {
            internal Internal(string name, string argumentType, bool isOptional) : base(name)
            {
                // A null or empty type is refused; Read returns null earlier when the attribute is
                // missing.
                ArgumentCheck.NotNullOrEmpty(argumentType, "argumentType");

                ArgumentType = argumentType;
                IsOptional = isOptional;
            }

            public string ArgumentType { get; }

            public bool IsOptional { get; }

            internal override DynamicVerbArgument GetOuterSchemaElement(SchemaElement parent) => new DynamicVerbArgument(parent, this);

            internal static Internal Read(ParserContext context, XElement element)
            {
                ArgumentCheck.NotNull(context, "context");
                ArgumentCheck.NotNull(element, "element");

                element.Verify("argument");
                var name = element.ExplicitAttribute("name");
                // Each missing required attribute is reported, and null is returned instead of an
                // argument.
                if (name == null)
                {
                    context.MissingAttribute(element, "name");
                    return null;
                }

                var type = element.ExplicitAttribute("type");
                if (type == null)
                {
                    context.MissingAttribute(element, "type");
                    return null;
                }

                var optional = XmlExtensions.Attribute(element, "optional", null);
                // Only "True", in any letter case, makes the argument optional. Other values such
                // as "1" or "yes" give false, and so does a missing attribute.
                var isOptional = !string.IsNullOrEmpty(optional) && optional.Equals("True", StringComparison.OrdinalIgnoreCase);

                return new Internal(name, type, isOptional);
            }
        }
    }
}
