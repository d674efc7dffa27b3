namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Contains static names for well-known built-in entity types 
    /// </summary>
    public static class EntityNames
    {
        /// <summary>
        /// Equivalent to <code>System.Entity</code>, this is the base for all entity types in the system, must not have properties and/or 
        /// independently defined identity key properties
        /// </summary>
        public const string RootEntity = "System.Entity";

        /// <summary>
        /// <code>System.NullEntity</code>, this is a base entity type that all null entities must inherit from
        /// </summary>
        public const string NullEntity = "System.NullEntity";

        /// <summary>
        /// Represents indication attributes*. This type is an abstract base type and is an abstract base type of 
        /// all system entity types that model dynamic indications
        /// </summary>
        public const string SystemIndication = "System.Indication";

        /// <summary>
        /// Represents custom entity attributes*. 
        /// </summary>
        public const string SystemCustomPropeties = "System.CustomPropertiesEntity";

        /// <summary>
        /// Represents descriptions of instance indication attributes*. 
        /// </summary>
        public const string SystemInstanceIndication = "System.InstanceIndication";

        /// <summary>
        /// Represents descriptions of instance modified indication attributes*. 
        /// </summary>
        public const string SystemInstanceModified = "System.InstanceModified";

        /// <summary>
        /// Represents descriptions of instance created indication attributes*. 
        /// </summary>
        public const string SystemInstanceCreated = "System.InstanceCreated";

        /// <summary>
        /// Represents descriptions of instance deleted indication attributes*. 
        /// </summary>
        public const string SystemInstanceDeleted = "System.InstanceDeleted";

        /// <summary>
        /// Represents instances of query executed events*.
        /// </summary>
        public const string SystemQueryExecuted = "System.QueryExecuted";
    }
}
