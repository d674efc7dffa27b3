/*
 * Represents a property reference of kind ComputedExpression that is identified only by an alias.
 * The alias serves as Alias, OutputName and FullName, and an IProperty can optionally be attached.
 */
using System;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL.AST
{
    internal class ComputedPropertyRef : PropertyRef
    {
        public ComputedPropertyRef(string alias)
            : base(PropertyRefKind.ComputedExpression)
        {
            Alias = alias;
            OutputName = alias;
        }

        public ComputedPropertyRef(string alias, IProperty property)
            : this(alias)
        {
            Property = property;
        }


        /// <summary>
        /// Has the same effect as assigning ConceptualPropertyType directly.
        /// </summary>
        [Obsolete("Use ConceptualPropertyType property to set the type")]
        public void SetResultType(TypeInformation type)
        {
            ConceptualPropertyType = type;
        }

        public override string FullName
        {
            get
            {
                return Alias;
            }
        }
    }
}
