using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Relationship between a source end and a target end, with an optional entity type of its own.
    /// </summary>
    public interface IRelationship: ISchemaType, ISchemaElement, IEntityWithFeatures
    {
        /// <summary>
        /// Type of base relationship
        /// </summary>
        string BaseTypeName { get; }

        /// <summary>
        /// Source end of the relationship
        /// </summary>
        IRelationshipEnd Source { get; }

        /// <summary>
        /// Target end of the relationship
        /// </summary>
        IRelationshipEnd Target { get; }

        /// <summary>
        /// Optional entity type associated with this relationship
        /// </summary>
        IEntityType Entity { get; }

        /// <summary>
        /// Permissions associated with this relationship
        /// </summary>
        IAccessControl AccessControl { get; }

        /// <summary>
        /// Optional set of types (including relationship) that must be filtered when the relationship is used
        /// </summary>
        ISet<IEntityType> GlobalFiltering { get; }

        /// <summary>
        /// Metadata defined by a plugin  
        /// </summary>
        IMap<string, IMetadata> Metadata { get; }


        bool IsObsolete { get; }
        string ObsolescenceReason { get; }
        /// <summary>
        /// Internal relationships are locked down for customer use.
        /// </summary>
        bool IsInternal { get; }
    }
}
