using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Describes an entity type: inheritance, flags, properties, keys, verbs, arguments, access
    /// control and metadata.
    /// </summary>
    public interface IEntityType: ISchemaElement, IEntityWithFeatures
    {
        IEntityType BaseType { get; }
        /// <summary>
        /// Name of the base type, available even when BaseType has not been bound.
        /// </summary>
        string BaseTypeName { get; }
        /// <summary>
        /// Relationship that hosts this entity type, where one exists.
        /// </summary>
        IRelationship HostRelationship { get; }
        string Events { get; }
        string DisplayNamePlural { get; }
        bool IsObsolete { get; }
        string ObsolescenceReason { get; }
        bool IsInternal { get; }
        /// <summary>
        /// Abstract types cannot be queried or subscribed to.
        /// </summary>
        bool IsAbstract { get; }
        bool IsDynamic { get; }
        bool IsView { get; }
        bool Federate { get; }
        bool IsFederated { get; }
        bool IsInjected { get; }
        bool IsExcludeFromMetadata { get; }
        string ProviderName { get; }
        ISchemaElementLookup<IProperty> Properties { get; }
        bool HasNavigationProperties { get; }
        IEnumerable<INavigationProperty> NavigationProperties { get; }
        IEntityTypeKeys Keys { get; }
        ISchemaElementLookup<IEntityVerb> Verbs { get; }
        IEntityArguments Arguments { get; }
        IAccessControl AccessControl { get; }

        /// <summary>
        /// Keys, inherited ones included.
        /// </summary>
        IEnumerable<IPropertyReference> GetAllKeys();

        /// <summary>
        /// With includeInherited false, only members declared on this type are searched.
        /// </summary>
        IProperty GetProperty(string name, bool includeInherited);
        IProperty[] GetProperties(bool includeInherited);

        IEntityVerb GetVerb(string name, bool includeInherited);
        IEntityVerb[] GetVerbs(bool includeInherited);

        /// <summary>
        /// Tells whether this type derives from the given base type.
        /// </summary>
        bool IsSubclassOf(IEntityType baseType);

        /// <summary>
        /// Gets the public derived types of this entity type.
        /// </summary>
        IEntityType[] GetDerivedTypes();

        /// <summary>
        /// Gets the public derived types of this entity type.
        /// </summary>
        IEnumerable<IEntityType> GetDerivedTypes(bool recursive);

        /* Immediate derived types encompasses all concrete system types that immediately inherit from this type directly, i.e x extends y and y extends z,
         * immediate derived type of z would be only y and not directly from x you have to do recursive calls
         */

        /// <summary>
        /// Returns string aliases
        /// </summary>
        /// <remarks>
        ///   For instance 'system.swnetobject' can be represented by 'Orion.NetObject', in terms of
        ///   SWQL is 'orion.NetObject' equivalent to 'system.swnetobject'
        /// </remarks>
        [System.Obsolete("Please use GetEntityAliases() instead")]
        IEnumerable<string> GetAliases();

        /// <summary>
        /// Aliases that also carry obsolescence, internal and feature flags, in place of plain
        /// strings.
        /// </summary>
        IEnumerable<IEntityTypeAlias> GetEntityAliases();


        /// <summary>
        /// Metadata defined by a plugin  
        /// </summary>
        IMap<string, IMetadata> Metadata { get; }
    }
}
