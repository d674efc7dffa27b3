using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL.AST
{
    /// <summary>
    /// <para>
    ///   Represents metadata for a navigation property occurrence within a select statement.
    /// </para>
    /// </summary>
    internal class NavigationPropertyRef
    {
        /// <summary>
        /// These sequences are stored as given, not copied. A lazily built sequence is evaluated
        /// again on each use, for example on every ToString call.
        /// </summary>
        private readonly IEnumerable<NavigationProperty> navigationProperties;
        private readonly EntityRef parent;
        private readonly IEnumerable<string> names;
        /// <summary>
        /// Never null: the Alias setter maps null to empty. AliasDefined tests the length, so an
        /// empty alias means no alias.
        /// </summary>
        private string @alias = String.Empty;
        private string nonUniqueAlias = String.Empty;

        internal NavigationPropertyRef(EntityRef parent, IEnumerable<string> names, IEnumerable<NavigationProperty> navigationProperties)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }
            if (navigationProperties == null)
            {
                throw new ArgumentNullException("navigationProperties");
            }
            if (names == null)
            {
                throw new ArgumentNullException("names");
            }
            // All three arguments are required. A null argument throws before any field is set.
            this.navigationProperties = navigationProperties;
            this.names = names;
            this.parent = parent;
        }

        internal EntityRef Parent { get { return this.parent; } }

        /// <summary>
        ///   <para>
        ///     The names of the navigation properties.
        ///   </para>
        /// </summary>
        /// <value>
        ///   <para>
        ///     A <see cref="System.Collections.Generic.IEnumerable{T}"/> of <see cref="string"/> where each element
        ///     is the name of a navigation property.
        ///   </para>
        /// </value>
        public IEnumerable<string> Names { get { return names; } }

        /// <summary>
        ///   <para>
        ///     The metadata of the navigation properties associated with this expression.
        ///   </para>
        /// </summary>
        /// <value>
        ///   <para>
        ///     A <see cref="System.Collections.Generic.IEnumerable{T}"/> of <see cref="NavigationProperty"/>,
        ///     where each element corresponds to a single navigation property of a composite navigation property.
        ///   </para>
        /// </value>
        public IEnumerable<NavigationProperty> NavigationProperties { get { return navigationProperties; } }

        /// <summary>
        ///   <para>
        ///     Gets a value indicating whether or not this navigation property has an alias associated with it.
        ///   </para>
        /// </summary>
        /// <value>
        ///   <para>
        ///     <c>true</c> if this navigation property has an associated alias; otherwise, <c>false</c>.
        ///   </para>
        /// </value>
        public bool AliasDefined { get { return @alias.Length > 0; } }

        /// <summary>
        /// The alias of this reference.
        /// </summary>
        public string Alias
        {
            get { return @alias; }
            set
            {
                if (value == null)
                {
                    @alias = String.Empty;
                    return;
                }
                @alias = value;
            }
        }

        /// <summary>
        /// Unlike Alias, a null value is stored as given. In ToString, null concatenates as empty
        /// text.
        /// </summary>
        public string OutputName { get { return nonUniqueAlias; } set { nonUniqueAlias = value; } }

        public override string ToString()
        {
            // With names ["A", "B"], OutputName "X" and Alias "Y", the result is
            // "NavigationPropertyRef: <parent full name>.A.B.X AS Y". An empty OutputName leaves a
            // trailing dot.
            return
                GetType().Name + ": " + Parent.FullName + "." + String.Join(".", Names) + "." + OutputName +
                (AliasDefined ? " AS " + Alias : String.Empty);
        }
    }

}
