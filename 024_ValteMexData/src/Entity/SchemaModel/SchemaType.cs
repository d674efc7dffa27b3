/*
 * Base for schema elements named by a possibly qualified type name. The nested Internal keeps the
 * full name as Identity and passes only the type-name part, split off by Utils.SplitType, to its
 * base as the name.
 */
namespace ValteMex.Data.Entity.SchemaModel
{
    internal abstract class SchemaType : SchemaElement, ISchemaType
    {
        internal SchemaType(SchemaElement parent, InternalBase internalElement)
            : base(parent, internalElement)
        {
        }

        /// <summary>
        /// Keeps only the type name from Utils.SplitType and discards the alias part it also
        /// returns.
        /// </summary>
        protected static string ParseName(string value)
        {
            string alias;
            string typeName;
            Utils.SplitType(value, out alias, out typeName);

            return typeName;
        }
        internal abstract class InternalSchemaType<T> : Internal<T> where T : SchemaType
        {
            private readonly string _fqName;
            /// <summary>
            /// The shorter constructors chain down with an empty display name and description and
            /// the default source position.
            /// </summary>
            internal InternalSchemaType(string fullName)
                : this(fullName, string.Empty, string.Empty)
            {
            }

            internal InternalSchemaType(string fullName, string displayName, string description)
                : this(fullName, displayName, description, default(SourcePositionInfo))
            {
            }
            internal InternalSchemaType(string fullName, string displayName, string description,
                                        SourcePositionInfo sourcePositionInfo)
                : base(ParseName(fullName), displayName, description, sourcePositionInfo)
            {
                this._fqName = fullName;
            }
            internal override string Identity { get { return _fqName; } }
        }
    }
}
