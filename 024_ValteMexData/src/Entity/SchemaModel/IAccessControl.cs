using System.Collections.Generic;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Represents a set of permissions that can be applied
    /// </summary>
    public interface IAccessControl: ISchemaElement
    {
        /// <summary>
        /// Indicates whether the current <see cref="IAccessControl"/> is enabled.
        /// A null or empty IAccessControl is considered disabled.
        /// </summary>
        /// <remarks>
        /// Note that a property of <see cref="IEntityType"/> can be disabled without its enclosing entity type being disabled.  Also note
        /// that if an enclosing entity type is disabled ( i.e IsEnabled == false ), the access control of a sub-structure type ( properties )
        /// may be enabled ( i.e IsEnabled == true), however audit records will not be generated for the sub-structure type since 
        /// the top-level operation is prevented from executing
        /// </remarks>
        bool IsEnabled { get; }


        /// <summary>
        /// Number of allow rules
        /// </summary>
        int AllowRuleCount { get; }

        /// <summary>
        /// Gets the <see cref="IAccessControlRule"/> that apply to the current <see cref="IAccessControl"/>
        /// </summary>
        IEnumerable<IAccessControlRule> AllowRules { get; }
    }
}
