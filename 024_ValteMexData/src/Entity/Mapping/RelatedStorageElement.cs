/*
 * Represents a reference to a storage entity by name, with no other data and no resolve step of
 * its own. Read builds the internal form from the storage attribute, and GetOuterSchemaElement
 * wraps it under a parent so visitors can reach it.
 */
namespace ValteMex.Data.Entity.Mapping
{
    using System.Xml.Linq;

    using ValteMex.Data.Entity.SchemaModel;
    using ValteMex.Data.Utility;

    internal class RelatedStorageElement : SchemaElement, IRelatedStorageElement
    {
        /// <summary>
        /// InternalRelatedStorageElement casts the element given here to Internal.
        /// </summary>
        public RelatedStorageElement(SchemaElement parent, SchemaElement.InternalBase internalElement)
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

        internal Internal InternalRelatedStorageElement
        {
            get { return (Internal)this.InternalElement; }
        }

        internal class Internal : Internal<RelatedStorageElement>
        {
            internal Internal(string storageName)
                : base(storageName)
            {
            }

            internal override RelatedStorageElement GetOuterSchemaElement(SchemaElement parent)
            {
                return new RelatedStorageElement(parent, this);
            }

            /// <summary>
            /// Unlike a mapping fragment, a missing storage attribute ends reading here: the
            /// context records it and no element is built.
            /// </summary>
            internal static Internal Read(ParserContext context, XElement element)
            {
                ArgumentCheck.NotNull(context, "context");
                ArgumentCheck.NotNull(element, "element");

                string storageName = element.ExplicitAttribute("storage");

                if (storageName == null)
                {
                    context.MissingAttribute(element, "storage");
                    return null;
                }

                return new Internal(storageName);
            }
        }
    }
}
