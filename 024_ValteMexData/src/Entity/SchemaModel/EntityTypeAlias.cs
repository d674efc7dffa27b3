/*
 * Parses an alias element of the schema XML into an immutable Internal record and exposes it
 * through an outer element bound to a parent. Internal.Read reads the name, obsolete, internal and
 * features attributes, and returns null after reporting a missing name. GetOuterSchemaElement then
 * wraps the record in an EntityTypeAlias whose properties all read through
 * InternalEntityTypeAlias. Accept hands this instance to the visitor's matching overload.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using ValteMex.Data.Entity.Resources;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Entity.SchemaModel
{
    internal class EntityTypeAlias : SchemaElement, IEntityTypeAlias
    {
        #region Internal Class

        internal class Internal : SchemaElement.Internal<EntityTypeAlias>
        {
            #region Constructor

            internal Internal(string alias, string obsolescenceReason, bool isInternal, IEnumerable<string> features) : base(alias)
            {
                // The alias is also the single argument given to the base constructor, so both
                // hold the same string.
                Alias = alias;
                ObsolescenceReason = obsolescenceReason;
                IsInternal = isInternal;
                Features = features;
            }

            #endregion

            #region Properties

            /// <summary>
            /// Any non-null reason counts, so an obsolete attribute with an empty value still marks
            /// the alias obsolete.
            /// </summary>
            public bool IsObsolete { get { return ObsolescenceReason != null; } }

            public string ObsolescenceReason { get; }

            public bool IsInternal { get; }

            public string Alias { get; }

            public IEnumerable<string> Features { get; }

            #endregion

            #region Functions

            internal override EntityTypeAlias GetOuterSchemaElement(SchemaElement parent)
            {
                return new EntityTypeAlias(parent, this);
            }

            internal static Internal Read(ParserContext context, XElement element)
            {
                ArgumentCheck.NotNull(context, "context");
                ArgumentCheck.NotNull(element, "element");

                // ReSharper disable once PossibleNullReferenceException
                var name = element.ExplicitAttribute("name");

                // The explicit string cast gives null when the attribute is absent, which keeps
                // IsObsolete false.
                var obsolete = (string)element.Attribute("obsolete");
                var isInternal = element.GetBool("internal");
                // An absent features attribute is split from an empty string, not from null.
                var features = Utils.SplitFeatures(element.Attribute("features", string.Empty));

                // The other attributes are already read at this point, but nothing is built from
                // them when the name is missing.
                if (name == null)
                {
                    context.MissingAttribute(element, "name");
                    return null;
                }

                return new Internal(name, obsolete, isInternal, features);
            }

            #endregion
        }

        #endregion

        #region Constructor

        public EntityTypeAlias(SchemaElement parent, Internal internalElement) : base(parent, internalElement)
        {
        }

        #endregion

        #region Properties

        public string Alias
        {
            get { return InternalEntityTypeAlias.Alias; }
        }

        public bool IsObsolete
        {
            get { return InternalEntityTypeAlias.IsObsolete; }
        }

        public string ObsolescenceReason
        {
            get { return InternalEntityTypeAlias.ObsolescenceReason; }
        }

        public bool IsInternal => InternalEntityTypeAlias.IsInternal;

        public IEnumerable<string> Features => InternalEntityTypeAlias.Features;

        internal Internal InternalEntityTypeAlias
        {
            // The cast assumes the base holds the Internal record passed to the constructor. Every
            // outer property above goes through it.
            get { return (Internal)InternalElement; }
        }

        #endregion

        #region Functions

        internal override void Accept(SchemaElementVisitor visitor)
        {
            visitor.Visit(this);
        }

        internal override TResult Accept<TResult>(SchemaElementVisitor<TResult> visitor)
        {
            return visitor.Visit(this);
        }

        #endregion
    }
}
