using System;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Component type attributes
    /// </summary>
    [Flags]
    public enum EntityAttributes: long
    {
        /// <summary>
        /// Default entity attributes Abstract = 0, Dynamic = 0, Federated = 0 
        /// </summary>
        Default = 0x00,

        /// <summary>
        /// Component is an abstract base type and cannot be queried or subscribed to
        /// </summary>
        Abstract = 0x01,

        /// <summary>
        /// Instances might not share similar characteristics
        /// </summary>
        Dynamic = 0x02,

        /// <summary>
        /// Instances of this component are storaged in multiple storage engines
        /// </summary>
        Federated = 0x04,

        /// <summary>
        /// Instances of this component are federated
        /// </summary>
        Federate = 0x08,

        /// <summary>
        /// The entity will not appear in schema metadata
        /// </summary>
        ExcludeFromMetadata = 0x10,

        /// <summary>
        /// CustomUri is not supported on any instance of this entity type
        /// </summary>
        CustomUri = 0x100,

        /// <summary>
        /// CustomInstanceType is not supported on any instance of this entity type
        /// </summary>
        CustomInstanceType = 0x200,

        /// <summary>
        /// Entity type should be locked down for customer usage
        /// </summary>
        Internal = 0x400,

        /// <summary>
        /// Entity was injected by a plugin.  Not read from xml directly, but only through plugin injection code.
        /// </summary>
        Injected = 0x1000000
    }
}
