/*
 * Models a mapping from a source name to a destination name, read from the source and destination
 * XML attributes. Internal.Read checks both attributes before building the element. The source is
 * handed to the base internal element as its identity, and the outer element's Source property
 * reads that identity back. GetOuterSchemaElement wraps the internal element for a given parent.
 */
using System.Xml.Linq;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Entity.Mapping
{
    internal class ArgumentMapping : SchemaElement, IArgumentMapping
    {
        public ArgumentMapping(SchemaElement parent, Internal internalElement)
            : base(parent, internalElement)
        {
        }

        #region Public Properties

        public string Source
        {
            // Source is not stored in this class; it is the Identity that the Internal constructor
            // passes to its base.
            get { return InternalArgumentMapping.Identity; }
        }

        public string Destination
        {
            get { return InternalArgumentMapping.Destination; }
        }

        internal ArgumentMapping.Internal InternalArgumentMapping
        {
            get { return (ArgumentMapping.Internal)InternalElement; }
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

        internal class Internal : SchemaElement.Internal<ArgumentMapping>
        {
            private readonly string _destination;

            /// <summary>
            /// The source becomes the base element's identity, so Source and Identity always match.
            /// </summary>
            internal Internal(string source, string destination)
                : base(source)
            {
                _destination = destination;
            }

            public string Destination
            {
                get { return _destination; }
            }

            internal override ArgumentMapping GetOuterSchemaElement(SchemaElement parent)
            {
                return new ArgumentMapping(parent, this);
            }

            internal static Internal Read(ParserContext context, XElement element)
            {
                ArgumentCheck.NotNull(context, "context");
                ArgumentCheck.NotNull(element, "element");

                // Both attributes are checked before returning, so an element missing both
                // produces two MissingAttribute reports instead of stopping at the first.
                var source = element.ExplicitAttribute("source");
                if (source == null)
                {
                    context.MissingAttribute(element, "source");
                }

                var destination = element.ExplicitAttribute("destination");
                if (destination == null)
                {
                    context.MissingAttribute(element, "destination");
                }

                // Returns null when either attribute is missing, and an ArgumentMapping is built
                // only when both are present.
                if (source == null || destination == null)
                {
                    return null;
                }

                return new Internal(source, destination);
            }
        }
    }
}
