/*
 * Builds the schema-model view of a mapping partition, whose only content is a list of mapping
 * fragments. The nested Internal type is created once from XML by Read and holds the parsed
 * fragment data. The outer EntityMappingPartition is built for a given parent through
 * GetOuterSchemaElement and wraps that internal element. On first access it builds its fragment
 * lookup by wrapping each internal fragment with itself as parent, and Resolve passes the resolve
 * context on to every fragment in that lookup.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Entity.Mapping
{
    internal class EntityMappingPartition : SchemaElement, IEntityMappingPartition
    {
        /// <summary>
        /// Stays null until MappingFragments is first read, then holds the lookup for the life of
        /// this wrapper.
        /// </summary>
        private SchemaElementDictionary<MappingFragment> _mappings;

        public EntityMappingPartition(SchemaElement parent, Internal internalElement)
            : base(parent, internalElement)
        {
        }

        #region Public Properties

        /// <summary>
        /// Gives interface callers the same cached lookup as the public MappingFragments property,
        /// so both share one set of fragment wrappers.
        /// </summary>
        ISchemaElementLookup<IMappingFragment> IEntityMappingPartition.MappingFragments
        {
            get { return MappingFragments; }
        }

        public ISchemaElementLookup<MappingFragment> MappingFragments
        {
            get
            {
                // Each internal fragment is wrapped through GetOuterSchemaElement(this), so every
                // fragment in the lookup has this partition as its parent.
                if (_mappings == null)
                {
                    _mappings = new SchemaElementDictionary<MappingFragment>(
                        InternalEntityMappingPartition.Fragments.Select(f => f.GetOuterSchemaElement(this)));
                }

                return _mappings;
            }
        }

        #endregion

        #region Internal Methods

        internal override void Resolve(ResolveContext context)
        {
            // Reading MappingFragments here builds the lookup if it has not been built yet, so
            // Resolve can be called before anything else has read the fragments.
            MappingFragments.ForEach(m => m.Resolve(context));
        }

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

        internal Internal InternalEntityMappingPartition
        {
            // The cast holds for wrappers made by Internal.GetOuterSchemaElement, because that
            // method passes its own instance as the internal element.
            get { return (Internal)InternalElement; }
        }

        #endregion

        internal class Internal : SchemaElement.Internal<EntityMappingPartition>
        {
            private readonly SchemaElementListInternal<MappingFragment.Internal> _fragments;

            internal Internal(IEnumerable<MappingFragment.Internal> fragments)
            {
                _fragments = new SchemaElementListInternal<MappingFragment.Internal>(fragments);
            }

            internal SchemaElementListInternal<MappingFragment.Internal> Fragments
            {
                get { return _fragments; }
            }

            internal override EntityMappingPartition GetOuterSchemaElement(SchemaElement parent)
            {
                return new EntityMappingPartition(parent, this);
            }

            internal static Internal Read(ParserContext context, XElement element)
            {
                ArgumentCheck.NotNull(context, "context");
                ArgumentCheck.NotNull(element, "element");

                // MappingFragment.Internal.Read returns null for fragments it cannot read, and
                // those are dropped here, so the partition keeps only the fragments that parsed.
                return new Internal(element.GetElements("mappingFragment").Select(f => MappingFragment.Internal.Read(context, f)).Where(f => f != null));
            }
        }
    }
}
