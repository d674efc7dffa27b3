using ValteMex.Data.Utility;
using System;
using System.Xml.Linq;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Argument of the entity verb.
    /// </summary>
    internal class EntityArgument : SchemaElement, IEntityArgument
    {
        public EntityArgument(SchemaElement parent, Internal internalElement)
            : base(parent, internalElement)
        {
        }

        /// <summary>
        /// Gets the type of the argument.
        /// </summary>
        /// <value>The type of the argument.</value>
        public string ArgumentType => InternalArgumentElement.ArgumentType;

        internal Internal InternalArgumentElement => (Internal) InternalElement;

        ///<summary>
        /// Calls <see cref="SchemaElementVisitor.Visit(EntityArgument)"/> on the passed visitor.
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

        internal class Internal : SchemaElement.Internal<EntityArgument>
        {
            private readonly string _argumentType;

            internal Internal(string name, string argumentType) : base(name)
            {
                ArgumentCheck.NotNullOrEmpty(argumentType, "argumentType");

                this._argumentType = argumentType;
            }

            public string ArgumentType => this._argumentType;

            internal override EntityArgument GetOuterSchemaElement(SchemaElement parent) => new EntityArgument(parent, this);

            internal static Internal Read(ParserContext context, XElement element)
            {
                ArgumentCheck.NotNull(context, "context");
                ArgumentCheck.NotNull(element, "element");

                element.Verify("argument");
                var name = element.ExplicitAttribute("name");
                // A missing name or type is reported, and null is returned instead of an argument.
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

                return new Internal(name, type);
            }
        }
    }
}
