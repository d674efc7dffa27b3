/*
 * Holds an entity type's key as a list of property references. The Internal class stores the
 * parsed reference records. The outer EntityTypeKeys wraps each record in a PropertyReference
 * parented to itself the first time Properties is read, and Resolve runs the resolution of each
 * wrapped reference. The indexer and the enumerators hand out the Property of each wrapped
 * reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Entity.SchemaModel
{
    [DebuggerDisplay("Count: {Count}")]
    internal class EntityTypeKeys : SchemaElement, IEntityTypeKeys
    {
        #region  Internal Class

        internal class Internal : SchemaElement.Internal<EntityTypeKeys>
        {
            #region Constructor

            internal Internal()
            {
                // A key with no properties gets an empty list rather than null, so Count and
                // enumeration work without null checks.
                _properties = new SchemaElementListInternal<PropertyReference.Internal>(new PropertyReference.Internal[0]);
            }

            internal Internal(IEnumerable<PropertyReference.Internal> properties)
            {
                _properties = new SchemaElementListInternal<PropertyReference.Internal>(properties);
            }

            #endregion

            #region Properties

            private readonly SchemaElementListInternal<PropertyReference.Internal> _properties;

            public SchemaElementListInternal<PropertyReference.Internal> Properties
            {
                get { return _properties; }
            }

            #endregion

            #region Functions

            internal override EntityTypeKeys GetOuterSchemaElement(SchemaElement parent)
            {
                return new EntityTypeKeys(parent, this);
            }

            #endregion
        }

        #endregion

        #region Constructor

        internal EntityTypeKeys(SchemaElement parent, Internal internalElement) : base(parent, internalElement)
        {
        }

        #endregion

        #region Properties

        public IProperty this[int index]
        {
            get
            {
                // Only the empty case is checked here. Any other index goes straight to the
                // dictionary's indexer.
                if (Count == 0)
                {
                    throw new ArgumentOutOfRangeException("index");
                }

                return Properties[index].Property;
            }
        }

        public int Count
        {
            // Counts the internal records, so reading Count never builds the outer references.
            get { return InternalEntityTypeKeysElement.Properties.Count; }
        }

        ISchemaElementLookup<IPropertyReference> IEntityTypeKeys.Properties
        {
            // Returns the same cached dictionary as the public Properties, typed through the
            // interface.
            get { return Properties; }
        }

        public SchemaElementDictionary<PropertyReference> Properties
        {
            get
            {
                // Built once and cached, so every later read, including the one in Resolve,
                // returns the same wrapped references.
                if (_localReferences == null)
                {
                    _localReferences = new SchemaElementDictionary<PropertyReference>(InternalEntityTypeKeysElement.Properties.Select(p => p.GetOuterSchemaElement(this)));
                }

                return _localReferences;
            }
        }

        private SchemaElementDictionary<PropertyReference> _localReferences;

        internal Internal InternalEntityTypeKeysElement
        {
            get { return (Internal)InternalElement; }
        }

        #endregion

        #region Functions

        internal override void Resolve(ResolveContext context)
        {
            // Resolve does all of the work for Property References
            Properties.ForEach(propertyRef => propertyRef.Resolve(context));
        }

        internal override void Accept(SchemaElementVisitor visitor)
        {
            visitor.Visit(this);
        }

        internal override TResult Accept<TResult>(SchemaElementVisitor<TResult> visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// Both this and the non-generic enumerator forward to the typed enumerator below.
        /// </summary>
        IEnumerator<IProperty> IEnumerable<IProperty>.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<Property> GetEnumerator()
        {
            // Stops before touching Properties when there are no keys, so an empty key never
            // creates the cached dictionary.
            if (Count <= 0)
            {
                yield break;
            }

            foreach (var p in Properties)
            {
                yield return p.Property;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
