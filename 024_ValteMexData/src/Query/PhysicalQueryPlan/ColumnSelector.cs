using System;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    /// <summary>
    /// Projects a scalar value from a tuple.
    /// </summary>
    public class ColumnSelector : SelectorBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnSelector"/> class.
        /// </summary>
        /// <param name="property">The <see cref="PropertyRef"/> value of the column value that should be projected.</param>
        /// <param name="type">The .Net type of the column.</param>
        public ColumnSelector(PropertyRef property, TypeInformation type)
            : base(type)
        {
            // Evaluate looks up the column by name, so the name must come from a non-null
            // property.
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }
            this.name = property.Identity;
            this.property = property;
        }


        /// <summary>
        /// Gets the column name.
        /// </summary>
        /// <value>The column name.</value>
        public override string Name
        {
            get
            {
                return this.name;
            }
        }


        private string name;
        private PropertyRef property;


        /// <summary>
        /// Gets the <see cref="PropertyRef"/> value of the column value that should
        /// be projected.
        /// </summary>
        /// <value>The property.</value>
        public PropertyRef Property
        {
            get { return this.property; }
        }


        /// <summary>Returns the scalar value indicated by a column name.</summary>
        /// <param name="tuple">The tuple.</param>
        /// <returns>The scalar value indicated by column name.</returns>
        public override object Evaluate(Tuple tuple)
        {
            // The lookup is by name on every call, because ordinals can differ between tuples.
            int ordinal = tuple.GetOrdinal(this.name);
            if (tuple.IsDBNull(ordinal))
            {
                // Null values are returned as DBNull without conversion, since DBNull cannot be
                // converted to the target CLR type.
                return DBNull.Value;
            }
            // The stored value is converted to the declared column type, so callers get
            // FieldType.ClrType rather than the provider's raw type.
            return TypeHelper.ChangeType(tuple.GetValue(ordinal), FieldType.ClrType);
        }
    }
}
