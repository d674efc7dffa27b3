using System;
using System.Diagnostics;

using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query
{
    /// <summary>
    /// Wraps a propertyref (e.g. a.foo or .foo) to indicate it is in fact the result of a subquery (a JOIN foo WITH(...)).
    /// Alias is required here because they are logically a 'new' property (as selected from e.g. the Property Field table), but which is always in a state of resolved property type.
    /// </summary>
    [DebuggerDisplay("SubQueryPropertyRef: {conceptualPropertyAlias} ==> {TargetPropertyRef}")]
    internal class SubQueryPropertyRef : PropertyRef
    {
        /// <summary>
        /// Identity, property, type and ordinal all go to the wrapped reference; only the name and
        /// the parent belong to this one.
        /// </summary>
        private readonly PropertyRef propertyRef;
        private readonly SubqueryEntityRef parentSubquery;
        private readonly string conceptualPropertyAlias;

        public SubQueryPropertyRef(string alias, PropertyRef propertyRef, SubqueryEntityRef parentSubquery)
            : base(PropertyRefKind.SubQuery)
        {
            if (propertyRef == null)
            {
                throw new ArgumentNullException(nameof(propertyRef));
            }
            if (parentSubquery == null)
            {
                throw new ArgumentNullException(nameof(parentSubquery));
            }
            this.propertyRef = propertyRef; // we will forward a lot of stuff to this guy
            this.parentSubquery = parentSubquery;
            // The alias serves as output name, alias and full name alike.
            OutputName = conceptualPropertyAlias = Alias = alias;
        }

        public override string Identity => propertyRef.Identity;

        public override IProperty Property => propertyRef.Property;

        public override string FullName => conceptualPropertyAlias;

        public override TypeInformation ConceptualPropertyType
        {
            get { return propertyRef.ConceptualPropertyType; }
            set { propertyRef.ConceptualPropertyType = value; }
        }

        public override EntityRef Parent
        {
            get { return parentSubquery; }
            // The parent is always the enclosing subquery, set once by the constructor.
            internal set { throw new InvalidOperationException("Not supposed to set the parent on a SubqueryPropertyRef"); }
        }

        /// <summary>
        /// The underlying property-ref. (as wrapped in a subqueryref)
        /// </summary>
        public PropertyRef TargetPropertyRef => propertyRef;

        public override int Ordinal
        {
            get
            {
                return propertyRef.Ordinal;
            }
            set
            {
                propertyRef.Ordinal = value;
            }
        }
    }
}
