using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using ValteMex.Data.SWQL;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// This interface defines a uniform API to retrieve attributes and other miscellaneous information about a specific property
    /// The default CSDL schema does not allow treating an entity type as having properties where one of the property has a type of a complex type, when this type exists
    /// the offending property is considered to be a navigation property, the only complex type that can be defined in csdl are relationships, and this property is highly
    /// customized for a relationship set navigation
    /// </summary>
    public interface IProperty: ISchemaElement, IEntityWithFeatures
    {
        /// <summary>
        /// Type of property
        /// </summary>
        string TypeName { get; }

        /// <summary>
        /// Key properties need no key mapping because the storage column name must match the
        /// property name.
        /// </summary>
        bool IsKey { get; }

        /// <summary>
        /// Whether the value may be null.
        /// </summary>
        bool IsNullable { get; }

        /// <summary>
        /// Default value in text form; null when no default is set.
        /// </summary>
        string DefaultValue { get; }

        /// <summary>
        /// Expression for a computed property; properties that have one must not be cacheable.
        /// </summary>
        ISwqlExpression Expression { get; }

        /// <summary>
        /// Allowed values, where the property restricts them.
        /// </summary>
        IEnumerable<string> Values { get; }

        /// <summary>
        /// Metadata defined by a plugin  
        /// </summary>
        IMap<string, IMetadata> Metadata { get; }

        /// <summary>
        /// Indicates whether a property value can be cached, any dynamically expressed properties must
        /// not be cacheable
        /// </summary>
        bool Cacheable { get; }

        /// <summary>
        /// Indicates whether the value of the property is readonly
        /// </summary>
        bool IsFinal { get; }

        /// <summary>
        /// A display modifier that suggest whether the property is valid for display as a chart
        /// </summary>
        bool IsMetric { get; }

        /// <summary>
        /// What units the particular values are formed in
        /// </summary>
        /// <remarks>
        /// Note, this only indicates the units that a value is expressed in, not the units
        /// that a value must appear in, for instance a value may be of few bytes, but can be defined to be kilobytes
        /// </remarks>
        string Units { get; }

        /// <summary>
        /// Minimum value supported by a property
        /// </summary>
        string MinValue { get; }

        /// <summary>
        /// Maximum value supported by a property
        /// </summary>
        string MaxValue { get; }
        
        /// <summary>
        /// Indicates whether property com serves as a group by expression
        /// </summary>
        bool GroupBy { get; }

        /// <summary>
        /// Indicates whether a property can be used in a predicate
        /// </summary>
        bool FilterBy { get; }

        /// <summary>
        /// Indicates whether a property can be used for sorting
        /// </summary>
        bool IsSortable { get; }

        /// <summary>
        /// A modifier to the default formatting convention that should be applied by managed clients when this value 
        /// of the property is returned
        /// </summary>
        bool IsUtc { get; }

        /// <summary>
        /// A modifier to the default formatting convention that should be applied by managed clients when this value 
        /// of the property is returned
        /// </summary>
        bool AutoTimeZone { get; }

        /// <summary>
        /// Indicates whether a property's value will be injected by a relationship, allowing direct predicates on 
        /// the property to bind to the remote value, e.g., in case of Pod.Node, a query for "Node.Caption = 'Foo'" is
        /// executed using the value following the relationship while a query for "Pod.NodeID = 12" is executed locally
        /// using the property value
        /// </summary>
        bool IsInjectedByRelationship { get; }

        /// <summary>
        /// Access rules for this property; they can be enabled even when the enclosing type is
        /// disabled.
        /// </summary>
        IAccessControl AccessControl { get; }

        /// <summary>
        /// Gets cslim event queries associated with this property
        /// </summary>
        string Events { get; }

        /// <summary>
        /// Obsolete properties give ObsolescenceReason as their reason.
        /// </summary>
        bool IsObsolete { get; }
        string ObsolescenceReason { get; }
        bool IsInternal { get; }
        /// <summary>
        /// Whether the property expression is evaluated across federated storage.
        /// </summary>
        bool ExpressionFederated { get; }
    }
}
