using System;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Access control rule operations that can be performed by an entity
    /// </summary>
    [Flags]
    public enum AccessControlOperations
    {
        /// <summary>
        /// Grants read access to the owner of the class, the associated properties, and 
        /// the associated invokable members, provided that the properties and/or invokable 
        /// members as invidually considered to be readable. The read
        /// operation is performed when a property is queried or when an entity instance
        /// is queried ( using get_ .. ) or ( query ... ), or when a invokable member is
        /// retrieved.
        /// </summary>
        Read = 0x1,

        /// <summary>
        /// Grants access to invoke the invokable members
        /// </summary>
        Invoke = 0x2,

        /// <summary>
        /// Grants a permission to create an instance of the class
        /// </summary>
        Create = 0x4,

        /// <summary>
        /// Grants read an write access to the any non-final property
        /// </summary>
        Update = 0x8,

        /// <summary>
        /// Grants a permisisons to remove an instance of the class through an API 
        /// </summary>
        Delete = 0x10,

        /// <summary>
        /// All actions
        /// </summary>
        All = Read | Update | Invoke | Create | Delete
    }
}
