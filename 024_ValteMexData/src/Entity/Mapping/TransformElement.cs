/*
 * Reads a transform element, which names the function that a property mapping applies, from XML
 * and exposes that name through FunctionName. Internal.Read builds the internal form, and
 * GetOuterSchemaElement wraps it with its parent. Both Accept overloads dispatch to the visitor's
 * overload for this type.
 */
using System.Xml.Linq;

using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Entity.Mapping
{
    /// <summary>
    /// Represents a transform function mapping
    /// </summary>
    internal class TransformElement: SchemaElement, ITransformElement
    {
        internal class Internal: Internal<TransformElement>
        {
            internal Internal(string name) : base(name)
            { }

            internal override TransformElement GetOuterSchemaElement(SchemaElement parent)
            {
                return new TransformElement(parent, this);
            }

            internal static Internal Read(ParserContext context, XElement element)
            {
                ArgumentCheck.NotNull(context, "context");
                ArgumentCheck.NotNull(element, "element");

                // The function attribute is required. When it is missing, the error goes to the
                // context and Read returns null, so callers must handle a null result.
                string function = element.ExplicitAttribute("function");

                if (function is null)
                {
                    context.MissingAttribute(element, "function");
                    return null;
                }

                return new Internal(function);
            }
        }

        internal TransformElement(SchemaElement parent, Internal internalElement)
            : base(parent, internalElement)
        {
        }

        /// <summary>
        /// Gets the name of the transform function..
        /// </summary>
        public string FunctionName => this.InternalTransformElement.Identity;

        internal override void Accept(SchemaElementVisitor visitor)
        {
            visitor.Visit(this);
        }

        internal override TResult Accept<TResult>(SchemaElementVisitor<TResult> visitor)
        {
            return visitor.Visit(this);
        }
        
        /// <summary>
        /// This cast holds because GetOuterSchemaElement passes its own Internal.
        /// </summary>
        internal Internal InternalTransformElement => (Internal) this.InternalElement;
    }
}
