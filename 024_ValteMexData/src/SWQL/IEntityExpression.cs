/*
 * SWQL reference to an entity and a member on it, given by qualified name, with an optional bound
 * property reference.
 */
using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL
{
    public interface IEntityExpression : ISwqlExpression
    {
        IQualifiedName QualifiedEntity { get; }
        /// <summary>
        /// The compiler warns on any use of this string form and points to QualifiedEntity instead.
        /// </summary>
        [System.Obsolete("Use QualifiedEntity")]
        string Entity { get; }

        bool EntityDefined { get; }

        string FullName { get; }

        string Member { get; }

        IPropertyReference PropertyReference { get; }
    }
}
