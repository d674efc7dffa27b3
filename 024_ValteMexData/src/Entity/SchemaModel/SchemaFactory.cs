using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Data.Entity.Mapping;
using ValteMex.Data.SWQL;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// A factory class for creating schema elements.
    /// </summary>
    public sealed class SchemaFactory : ISchemaFactory
    {
        /// <summary>
        /// Constructor for reading a schema from a schema file.
        /// </summary>
        /// <param name="schemaPath">Path to the schema XML file. Must include the file name, including the ".xml".</param>
        /// <returns>A schema read from the file.</returns>
        /// <exception cref="SchemaLoadException">Thrown when the underlying schema
        /// file cannot be loaded correctly.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown when
        /// <paramref name="schemaPath"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Thrown when
        /// <paramref name="schemaPath"/> does not exist or does not specify an absolute
        /// path to a schema file.</exception>
        public ISchema ReadSchemaFile(string schemaPath)
        {
            // This delegates entirely to the reader, so path validation and the load exceptions
            // come from there.
            return SchemaReader.ReadSchema(schemaPath);
        }

        /// <summary>
        /// Constructor for reading a schema.
        /// </summary>
        /// <param name="schemaDocStream">A stream containing the schema documentation XML.</param>
        /// <returns>A schema read from the stream.</returns>
        /// <exception cref="SchemaLoadException">Thrown when the underlying
        /// schema stream cannot be loaded correctly.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown when
        /// <paramref name="schemaDocStream"/> is <see langword="null"/>.</exception>
        public SchemaDocumentation ReadSchemaDocumentation(System.IO.Stream schemaDocStream)
        {
            // This delegates to the documentation reader; the stream is not disposed here.
            return SchemaDocumentationReader.ReadSchemaDoc(schemaDocStream);
        }

        #region CreateProperty

        /// <summary>
        /// Factory constructor for an <see cref="IProperty"/> instance.
        /// </summary>
        /// <param name="name">Name of the property.</param>
        /// <param name="typeName">Type name of the property.</param>
        /// <returns>An <see cref="IProperty"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in
        /// "Orion.Schema.xsd." (i.e., the XML schema associated with the XML
        /// schema element "Property"). at the time of the build being
        /// performed.
        /// </para>
        /// </remarks>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="name"/> is <see langword="null"/> or empty.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="typeName"/> is <see langword="null"/> or empty.
        /// </exception>
        public IProperty CreateProperty(string name, string typeName)
        {
            return SchemaElementFactory.Property(
                name,
                typeName,
                PropertyAttributes.Default);
        }

        /// <summary>
        /// Factory constructor for an <see cref="IProperty"/> instance.
        /// </summary>
        /// <param name="attributes">The property attributes.</param>
        /// <returns>An <see cref="IProperty"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "Property")
        /// at the time of the build being performed except where attributes are specified.
        /// The <c>access control element</c> for this property will be an empty one, equal to what is
        /// returned by <see cref="CreateAccessControl()"/>.
        /// </para>
        /// </remarks>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="attributes"/> is missing property name or value.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="attributes"/> is missing property type or value.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="attributes"/> has both IsUtc and IsLocalAuto specified.
        /// </exception>
        public IProperty CreateProperty(IDictionary<PropertyAttribute, object> attributes)
        {
            // This wraps a fresh empty internal access control element, so each property gets its
            // own instance rather than a shared one.
            return CreateProperty(attributes, new AccessControl(null, SchemaElementInternalFactory.AccessControl()));
        }

        /// <summary>
        /// Factory constructor for an <see cref="IProperty"/> instance.
        /// </summary>
        /// <param name="attributes">The property attributes.</param>
        /// <param name="customMetadata">The property custom metadata.</param>
        /// <returns>An <see cref="IProperty"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "Property")
        /// at the time of the build being performed except where attributes are specified.
        /// The <c>access control element</c> for this property will be an empty one, equal to what is
        /// returned by <see cref="CreateAccessControl()"/>.
        /// </para>
        /// </remarks>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="attributes"/> is missing property name or value.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="attributes"/> is missing property type or value.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="attributes"/> has both IsUtc and IsLocalAuto specified.
        /// </exception>
        public IProperty CreateProperty(
            IDictionary<PropertyAttribute, object> attributes,
            IDictionary<string, string> customMetadata)
        {
            // Same empty access control as the overload without metadata, but here the caller's
            // metadata is passed through.
            return CreateProperty(attributes, customMetadata, new AccessControl(null, SchemaElementInternalFactory.AccessControl()));
        }

        /// <summary>
        /// Factory constructor for an <see cref="IProperty"/> instance.
        /// </summary>
        /// <param name="attributes">The property attributes.</param>
        /// <param name="accessControl">The propery access control.</param>
        /// <returns>An <see cref="IProperty"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "Property")
        /// at the time of the build being performed except where attributes are specified.
        /// No custom metadata will be used.
        /// </para>
        /// </remarks>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="attributes"/> is missing property name or value.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="attributes"/> is missing property type or value.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="attributes"/> has both IsUtc and IsLocalAuto specified.
        /// </exception>
        public IProperty CreateProperty(
            IDictionary<PropertyAttribute, object> attributes,
            IAccessControl accessControl)
        {
            // A fresh zero-capacity dictionary stands in for "no custom metadata", because the
            // full overload rejects a null metadata argument.
            return CreateProperty(attributes, new Dictionary<string, string>(0), accessControl);
        }

        /// <summary>
        /// Factory constructor for an <see cref="IProperty"/> instance.
        /// </summary>
        /// <param name="attributes">The property attributes.</param>
        /// <param name="customMetadata">The property custom metadata.</param>
        /// <param name="accessControl">The propery access control.</param>
        /// <returns>An <see cref="IProperty"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "Property")
        /// at the time of the build being performed except where attributes are specified.
        /// </para>
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="attributes"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="customMetadata"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="accessControl"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="attributes"/> is missing property name or value.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="attributes"/> is missing property type or value.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="attributes"/> has both IsUtc and IsLocalAuto specified.
        /// </exception>
        public IProperty CreateProperty(
            IDictionary<PropertyAttribute, object> attributes,
            IDictionary<string, string> customMetadata,
            IAccessControl accessControl)
        {
            ArgumentCheck.NotNull( attributes, "attributes" );
            ArgumentCheck.NotNull(customMetadata, "customMetadata");
            ArgumentCheck.NotNull(accessControl, "accessControl");
            if ( !attributes.ContainsKey( PropertyAttribute.Name ) ) {
                throw new ArgumentException( "Property Name was not provided" );
            }
            if ( !attributes.ContainsKey( PropertyAttribute.TypeName ) ) {
                throw new ArgumentException( "Property TypeName was not provided" );
            }
            // This check runs on key presence alone, before any value is read. Both keys present
            // is rejected even when one of them would read as false.
            if ( attributes.ContainsKey( PropertyAttribute.IsUtc ) &&
                 attributes.ContainsKey( PropertyAttribute.IsLocalAuto ) ) {
                throw new ArgumentException( "Can't specify both IsUtc and IsLocalAuto" );
            }
            // Both keys are known to be present at this point, so the dictionary indexer in
            // GetValue cannot throw KeyNotFoundException here.
            string name = GetValue< string >( attributes, PropertyAttribute.Name );
            string typeName = GetValue< string >( attributes, PropertyAttribute.TypeName );
            // A whitespace-only name or type is rejected here, after conversion. A null value
            // converts to null and is caught by this check too.
            if ( string.IsNullOrWhiteSpace( name ) ) {
                throw new ArgumentException( "Invalid name provided for property" );
            }
            if ( string.IsNullOrWhiteSpace( typeName ) ) {
                throw new ArgumentException( "Invalid propertyType provided for property" );
            }
            PropertyAttributes flags = PropertyAttributes.Default;
            string units = string.Empty;
            string defaultValue = string.Empty;
            string minValue = string.Empty;
            string maxValue = string.Empty;
            string displayName = string.Empty;
            string[] valuesArray = null;
            string description = string.Empty;
            ISwqlExpression expressionAsSwql = null;

            // IsMetric is the only flag that depends on its value; the flag is set only when the
            // value converts to true. The other flag attributes below are set as soon as their key
            // is present, whatever value they hold.
            if ( attributes.ContainsKey( PropertyAttribute.IsMetric ) && GetValue< bool >( attributes, PropertyAttribute.IsMetric )) {
                flags |= PropertyAttributes.Metric;
            }
            if ( attributes.ContainsKey( PropertyAttribute.Units ) ) {
                units = GetValue< string >( attributes, PropertyAttribute.Units );
            }
            if ( attributes.ContainsKey( PropertyAttribute.IsKey ) ) {
                flags |= PropertyAttributes.Key;
            }
            if ( attributes.ContainsKey( PropertyAttribute.IsNullable ) ) {
                flags |= PropertyAttributes.Nullable;
            }
            if ( attributes.ContainsKey( PropertyAttribute.GroupBy ) ) {
                flags |= PropertyAttributes.GroupBy;
            }
            if ( attributes.ContainsKey( PropertyAttribute.FilterBy ) ) {
                flags |= PropertyAttributes.Filter;
            }
            if ( attributes.ContainsKey( PropertyAttribute.DefaultValue ) ) {
                defaultValue = GetValue< string >( attributes, PropertyAttribute.DefaultValue );
            }
            if ( attributes.ContainsKey( PropertyAttribute.MinValue ) ) {
                minValue = GetValue<string>( attributes, PropertyAttribute.MinValue );
            }
            if ( attributes.ContainsKey( PropertyAttribute.MaxValue ) ) {
                maxValue = GetValue<string>( attributes, PropertyAttribute.MaxValue );
            }
            if ( attributes.ContainsKey( PropertyAttribute.Values ) ) {
                valuesArray = GetValue< string[] >( attributes, PropertyAttribute.Values );
            }
            if ( attributes.ContainsKey( PropertyAttribute.IsSortable ) ) {
                flags |= PropertyAttributes.Sort;
            }
            if ( attributes.ContainsKey( PropertyAttribute.DisplayName ) ) {
                displayName = GetValue< string >( attributes, PropertyAttribute.DisplayName );
            }
            if ( attributes.ContainsKey( PropertyAttribute.Description ) ) {
                description = GetValue< string >( attributes, PropertyAttribute.Description );
            }
            if ( attributes.ContainsKey( PropertyAttribute.IsUtc ) ) {
                flags |= PropertyAttributes.Utc;
            }
            if ( attributes.ContainsKey(PropertyAttribute.IsLocalAuto ) ) {
                flags |= PropertyAttributes.AutoTimeZone;
            }
            if (attributes.ContainsKey(PropertyAttribute.Expression)) {
                string expression = GetValue<string>(attributes, PropertyAttribute.Expression);
                // The name is validated before the expression is parsed, so the exception raised
                // from the callback always carries a non-empty property name. The callback
                // receives the disallowed part of the expression and never returns normally.
                expressionAsSwql = ComputedPropertyHelper.Parse(expression, s =>
                    throw new ArgumentException(string.Format("The expression for property {0} uses {1}, which is not allowed.",
                        name, s)));
            }
            // The access control must be the AccessControl type this factory produces, because the
            // as cast yields null for any other IAccessControl implementation. The null check
            // above covers only a null argument.
            return new Property(null, SchemaElementInternalFactory.PropertyElement(name, typeName, flags, units, defaultValue, minValue, maxValue, 
                valuesArray, displayName, description, (accessControl as AccessControl).InternalAccessControlElement, 
                new MetadataCollection(customMetadata), expressionAsSwql));
        }

        #endregion

        #region CreateAccessControl

        /// <summary>
        /// Factory constructor for an <see cref="IAccessControl"/> instance.
        /// </summary>
        /// <returns>An <see cref="IAccessControl"/> corresponding to an
        /// "empty access constrol element" element where no rules were
        /// specified.</returns>
        /// <remarks>
        /// <para>
        /// A new <see cref="IEntityVerb"/> instance is created with default values
        /// as defined in "Orion.Schema.xsd" (i.e., the XML schema associated
        /// with the XML schema element "EntityVerb") at the time of the build
        /// being performed.
        /// </para>
        /// </remarks>
        public IAccessControl CreateAccessControl()
        {
            return SchemaElementFactory.AccessControl();
        }

        /// <summary>
        /// Factory constructor for an <see cref="IAccessControl"/> instance.
        /// </summary>
        /// <param name="rules">The access rules.</param>
        /// <returns>An <see cref="IAccessControl"/> corresponding to the provided rules.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="rules"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="rules"/> is <see langword="null"/> or empty.
        /// </exception>
        public IAccessControl CreateAccessControl(IEnumerable<IAccessControlRule> rules)
        {
            ArgumentCheck.NotNull( rules, "rules" );
            // Cast is lazy, so a rule that is not an AccessControlRule throws InvalidCastException
            // only when the internal factory enumerates the sequence, not at this call.
            return SchemaElementFactory.AccessControl(rules.Cast<AccessControlRule>());
        }

        /// <summary>
        /// Factory constructor for an <see cref="IAccessControlRule"/> instance.
        /// </summary>
        /// <param name="operations">The operations specified in the security filter.</param>
        /// <param name="right">The operations specified in the security filter.</param>
        /// <returns>An <see cref="IAccessControlRule"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// When the corresponding rule was loaded from a schema, some constraints
        /// on the values of <paramref name="operations"/> and <paramref name="right" /> may
        /// be imposed.  Specifically:
        /// <list type="bullet">
        /// <item><em>[should be even]</em> <paramref name="operations" /> is not [4] "none" and not [8] "other";</item>
        /// <item><em>[untested]</em> <paramref name="operations" /> is not [4] "none", [8] "other", or [64] "action";</item>
        /// <item>(unknown more things)</item>
        /// </list>
        /// <para>
        /// These constraints are all enforced in the following way:
        /// <list type="number">
        /// <item>SchemaParser will only request a new item to be created via this method when the values pass the constraints.</item>
        /// <item>If a caller calls this method expecting to create the entity but the values fail constraint checks, then
        /// this method will abide by the following rules:
        /// <list type="bullet">
        /// <item>Logging an error that identifies the failure.</item>
        /// <item>Instantiating the item with <see cref="AccessControlOperations.None">no permissions</see>. In this way, the access control check will
        /// fail permissions against that item, which means that the item / action in question will not be checked for
        /// as it will fail permissions.</item>
        /// </list>
        /// </item>
        /// </list>
        /// <para>
        /// It is the responsibility of the caller to ensure that <paramref name="right"/> does not contain any characters
        /// that require escaping in an XML element.
        /// </para>
        /// </para>
        /// </remarks>
        public IAccessControlRule CreateAccessControlRule( AccessControlOperations operations, string right )
        {
            return new AccessControlRule( null, SchemaElementInternalFactory.AccessControlRule( operations, right ) );
        }

        #endregion

        #region CreateFunction

        /// <summary>
        /// Factory constructor for an <see cref="IFunctionElement"/> instance.
        /// </summary>
        /// <param name="name">The function name.</param>
        /// <param name="typeName">The SWQL signature for the function, such as "foo()", or "bar(a:string)".</param>
        /// <param name="returnType">The type that this function returns.</param>
        /// <param name="supportsPassthrough"><see langword="true"/> if this function should mark
        /// it's <see cref="IFunctionElement.SupportsPassthrough">SupportsPassthrough</see>
        /// callback as returning <see langword="true"/>.</param>
        /// <param name="inverseFunction">When defined, this function's parent provider supports a second, inverse function.
        /// This function calls the original and modifies the value (e.g. scale by X or convert from F to C),
        /// to permit more accurate SWQL passthrough translation.</param>
        /// <returns>A <see cref="IFunctionElement"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// A new <see cref="IFunctionElement"/> instance is created with default values
        /// as defined in "Orion.Schema.xsd" (i.e., the XML schema associated
        /// with the XML schema element "Function") at the time of the build
        /// being performed.
        /// </para>
        /// </remarks>
        public IFunctionElement CreateFunction( string name, string typeName, string returnType, 
            bool supportsPassthrough, string inverseFunction)
        {
            return new FunctionElement( null, SchemaElementInternalFactory.FunctionElement( name, typeName, returnType, supportsPassthrough, inverseFunction ) );
        }

        private static T GetValue< T >( IDictionary< PropertyAttribute, Object > attributes, PropertyAttribute key ) {
            // Convert.ChangeType returns the value unchanged when it is already a T, which is how
            // a string[] for Values gets through. Other values must implement IConvertible; for
            // example, the string "true" becomes true for IsMetric. A null value converts to null
            // for reference types but throws InvalidCastException for bool.
            return ( T )Convert.ChangeType( attributes[ key ], typeof( T ) );
        }

        #endregion

        #region CreateProviderElement

        /// <summary>
        /// Factory constructor for an <see cref="IProviderElement"/> instance.
        /// </summary>
        /// <param name="providerName">The provider name.</param>
        /// <param name="type">The provider type.</param>
        /// <param name="settings">The collection of settings.</param>
        /// <param name="functions">The collection of functions.</param>
        /// <returns>An <see cref="IProviderElement"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "Provider")
        /// at the time of the build being performed.
        /// </para>
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="providerName"/>, <paramref name="type"/>, ,<paramref name="settings"/> or <paramref name="functions"/> is <see langword="null"/>.
        /// </exception>
        public IProviderElement CreateProviderElement(string providerName, string type, IEnumerable<ISettingElement> settings, IEnumerable<IFunctionElement> functions)
        {
            ArgumentCheck.NotNull( providerName, "providerName" );
            ArgumentCheck.NotNull( type, "type" );
            ArgumentCheck.NotNull( settings, "settings" );
            ArgumentCheck.NotNull( functions, "functions" );
            // All four arguments are checked for null up front. The Cast and Select over settings
            // and functions are deferred, so a foreign implementation fails only during
            // enumeration inside the internal factory.
            return new ProviderElement( null, 
                                        SchemaElementInternalFactory.ProviderElement( 
                                            providerName, 
                                            type, 
                                            settings.Cast< SettingElement >().Select( s => s.InternalSettingElement ), 
                                            functions.Cast< FunctionElement >().Select( f => f.InternalFunctionElement ) ) );
        }

        /// <summary>
        /// Creates a setting element.
        /// </summary>
        /// <param name="key">The key for the setting.</param>
        /// <param name="value">The value for the setting.
        /// <para class="note">
        /// Note: It is the responsibility of the caller to ensure that the <paramref name="value"/>
        /// has been properly XML-escaped.
        /// </para></param>
        /// <returns>An <see cref="ISettingElement"/> created to the specifications provided.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// Occurs when <paramref name="value"/> is <see langword="null" />.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Occurs when <paramref name="key"/> is <see langword="null" />.
        /// </exception>
        public ISettingElement CreateSetttingElement( string key, string value )
        {
            // The key must be non-null and non-empty; the value may be empty but not null.
            ArgumentCheck.NotNullOrEmpty( key, "key" );
            ArgumentCheck.NotNull( value, "value" );
            return new SettingElement( null, SchemaElementInternalFactory.SettingElement( key, value ) );
        }

        #endregion

        #region CreateEntityType

        /// <summary>
        /// Factory constructor for an <see cref="IEntityType"/> instance.
        /// </summary>
        /// <param name="typeName">The name of the new item.</param>
        /// <param name="baseTypeName">The name of the base entity that this entity extends (<see langword="null"/> means no base entity).</param>
        /// <param name="providerName">The name of the provider for this entity.</param>
        /// <param name="attributes">A combination of <see cref="EntityAttributes"/> for the new entity. Use <see cref="EntityAttributes.None"/> when no values are needed.</param>
        /// <param name="properties">The different properties defined on this entity.</param>
        /// <returns>An <see cref="IEntityType"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "EntityType")
        /// at the time of the build being performed, and includes a
        /// default empty access control element, equal to what is returned by
        /// <see cref="CreateAccessControl()"/>.
        /// </para>
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="providerName"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="properties"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="typeName"/> is <see langword="null"/> or empty.
        /// </exception>
        public IEntityType CreateEntityType(string typeName, string baseTypeName, string providerName, EntityAttributes attributes, IEnumerable<IProperty> properties)
        {
            return CreateEntityType( typeName, baseTypeName, providerName, attributes, properties, (string) null );
        }

        /// <summary>
        /// Factory constructor for an <see cref="IEntityType"/> instance.
        /// </summary>
        /// <param name="typeName">The name of the new item.</param>
        /// <param name="baseTypeName">The name of the base entity that this entity extends (<see langword="null"/> means no base entity).</param>
        /// <param name="providerName">The name of the provider for this entity.</param>
        /// <param name="attributes">A combination of <see cref="EntityAttributes"/> for the new entity. Use <see cref="EntityAttributes.None"/> when no values are needed.</param>
        /// <param name="properties">The different properties defined on this entity.</param>
        /// <param name="obsolescenceReason">A message indicating the reason that this item is obsolete.</param>
        /// <returns>An <see cref="IEntityType"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "EntityType")
        /// at the time of the build being performed, and includes a
        /// default empty access control element, equal to what is returned by
        /// <see cref="CreateAccessControl()"/>.
        /// </para>
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="providerName"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="properties"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="typeName"/> is <see langword="null"/> or empty.
        /// </exception>
        public IEntityType CreateEntityType(string typeName, string baseTypeName, string providerName, EntityAttributes attributes, IEnumerable<IProperty> properties, string obsolescenceReason)
        {
            // A new empty access control and an empty display name are supplied, which matches the
            // documented default for this overload.
            return CreateEntityType( typeName, baseTypeName, providerName, attributes, properties, SchemaElementFactory.AccessControl(), String.Empty, obsolescenceReason );
        }

        /// <summary>
        /// Factory constructor for an <see cref="IEntityType"/> instance.
        /// </summary>
        /// <param name="typeName">The name of the new item.</param>
        /// <param name="baseTypeName">The name of the base entity that this entity extends (<see langword="null"/> means no base entity).</param>
        /// <param name="providerName">The name of the provider for this entity.</param>
        /// <param name="attributes">A combination of <see cref="EntityAttributes"/> for the new entity. Use <see cref="EntityAttributes.None"/> when no values are needed.</param>
        /// <param name="properties">The different properties defined on this entity.</param>
        /// <param name="accessControl">The access control for this entity.</param>
        /// <param name="displayName">The display name of this entity.</param>
        /// <returns>An <see cref="IEntityType"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "EntityType")
        /// at the time of the build being performed.
        /// </para>
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="providerName"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="properties"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="accessControl"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="typeName"/> is <see langword="null"/> or empty.
        /// </exception>
        public IEntityType CreateEntityType(string typeName, string baseTypeName, string providerName, EntityAttributes attributes, IEnumerable<IProperty> properties, IAccessControl accessControl, string displayName)
        {
            return CreateEntityType( typeName, baseTypeName, providerName, attributes, properties, accessControl, displayName, (string) null );
        }

        /// <summary>
        /// Factory constructor for an <see cref="IEntityType"/> instance.
        /// </summary>
        /// <param name="typeName">The name of the new item.</param>
        /// <param name="baseTypeName">The name of the base entity that this entity extends (<see langword="null"/> means no base entity).</param>
        /// <param name="providerName">The name of the provider for this entity.</param>
        /// <param name="attributes">A combination of <see cref="EntityAttributes"/> for the new entity. Use <see cref="EntityAttributes.None"/> when no values are needed.</param>
        /// <param name="properties">The different properties defined on this entity.</param>
        /// <param name="accessControl">The access control for this entity.</param>
        /// <param name="displayName">The display name of this entity.</param>
        /// <param name="obsolescenceReason">A message indicating the reason that this item is obsolete.</param>
        /// <returns>An <see cref="IEntityType"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "EntityType")
        /// at the time of the build being performed.
        /// </para>
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="providerName"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="properties"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="accessControl"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="typeName"/> is <see langword="null"/> or empty.
        /// </exception>
        public IEntityType CreateEntityType(string typeName, string baseTypeName, string providerName, EntityAttributes attributes, IEnumerable<IProperty> properties, IAccessControl accessControl, string displayName, string obsolescenceReason)
        {
            // Null arguments, description, plural name and metadata are passed on and later
            // replaced with empty defaults by the internal overload.
            return CreateEntityType( typeName, baseTypeName, providerName, attributes, properties, Enumerable.Empty<IEntityVerb>(), accessControl, null, displayName, (string) null, null, (IDictionary<string, string>)null, obsolescenceReason );
        }

        /// <summary>
        /// Factory constructor for an <see cref="IEntityType"/> instance.
        /// </summary>
        /// <param name="typeName">The name of the new item.</param>
        /// <param name="baseTypeName">The name of the base entity that this entity extends (<see langword="null"/> means no base entity).</param>
        /// <param name="providerName">The name of the provider for this entity.</param>
        /// <param name="attributes">A combination of <see cref="EntityAttributes"/> for the new entity. Use <see cref="EntityAttributes.None"/> when no values are needed.</param>
        /// <param name="properties">The different properties defined on this entity.</param>
        /// <param name="verbs">The different verbs allowed on this entity.</param>
        /// <param name="accessControl">The access control for this entity.</param>
        /// <param name="arguments">The arguments and options for this entity.</param>
        /// <param name="displayName">The display name of this entity.</param>
        /// <param name="description">The description of this entity.</param>
        /// <param name="displayNamePlural">The plural display name of this entity.</param>
        /// <returns>An <see cref="IEntityType"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "EntityType")
        /// at the time of the build being performed.
        /// </para>
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="providerName"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="properties"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="verbs"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="accessControl"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="arguments"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="typeName"/> is <see langword="null"/> or empty.
        /// </exception>
        public IEntityType CreateEntityType(string typeName, string baseTypeName, string providerName, EntityAttributes attributes, IEnumerable<IProperty> properties, IEnumerable<IEntityVerb> verbs, IAccessControl accessControl, IEntityArguments arguments, string displayName, string description, string displayNamePlural)
        {
            return CreateEntityType( typeName, baseTypeName, providerName, attributes, properties, verbs, accessControl, arguments, displayName, description, displayNamePlural, (string) null );
        }

        /// <summary>
        /// Factory constructor for an <see cref="IEntityType"/> instance.
        /// </summary>
        /// <param name="typeName">The name of the new item.</param>
        /// <param name="baseTypeName">The name of the base entity that this entity extends (<see langword="null"/> means no base entity).</param>
        /// <param name="providerName">The name of the provider for this entity.</param>
        /// <param name="attributes">A combination of <see cref="EntityAttributes"/> for the new entity. Use <see cref="EntityAttributes.None"/> when no values are needed.</param>
        /// <param name="properties">The different properties defined on this entity.</param>
        /// <param name="verbs">The different verbs allowed on this entity.</param>
        /// <param name="accessControl">The access control for this entity.</param>
        /// <param name="arguments">The arguments and options for this entity.</param>
        /// <param name="displayName">The display name of this entity.</param>
        /// <param name="description">The description of this entity.</param>
        /// <param name="displayNamePlural">The plural display name of this entity.</param>
        /// <param name="obsolescenceReason">A message indicating the reason that this item is obsolete.</param>
        /// <returns>An <see cref="IEntityType"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "EntityType")
        /// at the time of the build being performed.
        /// </para>
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="providerName"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="properties"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="verbs"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="accessControl"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="arguments"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="typeName"/> is <see langword="null"/> or empty.
        /// </exception>
        public IEntityType CreateEntityType(string typeName, string baseTypeName, string providerName, EntityAttributes attributes, IEnumerable<IProperty> properties, IEnumerable<IEntityVerb> verbs, IAccessControl accessControl, IEntityArguments arguments, string displayName, string description, string displayNamePlural, string obsolescenceReason)
        {
            return CreateEntityType( typeName, baseTypeName, providerName, attributes, properties, verbs, accessControl, arguments, displayName, description, displayNamePlural, (IDictionary<string, string>) null, obsolescenceReason );
        }

        /// <summary>
        /// Factory constructor for an <see cref="IEntityType"/> instance.
        /// </summary>
        /// <param name="typeName">The name of the new item.</param>
        /// <param name="baseTypeName">The name of the base entity that this entity extends (<see langword="null"/> means no base entity).</param>
        /// <param name="providerName">The name of the provider for this entity.</param>
        /// <param name="attributes">A combination of <see cref="EntityAttributes"/> for the new entity. Use <see cref="EntityAttributes.None"/> when no values are needed.</param>
        /// <param name="properties">The different properties defined on this entity.</param>
        /// <param name="verbs">The different verbs allowed on this entity.</param>
        /// <param name="accessControl">The access control for this entity.</param>
        /// <param name="arguments">The arguments and options for this entity.</param>
        /// <param name="displayName">The display name of this entity.</param>
        /// <param name="description">The description of this entity.</param>
        /// <param name="displayNamePlural">The plural display name of this entity.</param>
        /// <param name="customMetadata">Custom metadata</param>
        /// <returns>An <see cref="IEntityType"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "EntityType")
        /// at the time of the build being performed.
        /// </para>
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="providerName"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="properties"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="verbs"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="accessControl"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="arguments"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="typeName"/> is <see langword="null"/> or empty.
        /// </exception>
        public IEntityType CreateEntityType( string typeName, string baseTypeName, string providerName, 
                                             EntityAttributes attributes, IEnumerable<IProperty> properties, 
                                             IEnumerable<IEntityVerb> verbs, IAccessControl accessControl, 
                                             IEntityArguments arguments, string displayName, string description, 
                                             string displayNamePlural, IDictionary<string, string> customMetadata )
        {
            return CreateEntityType( typeName, baseTypeName, providerName, attributes, properties, verbs, accessControl, arguments, displayName, description, displayNamePlural, customMetadata, (string) null );
        }

        /// <summary>
        /// Factory constructor for an <see cref="IEntityType"/> instance.
        /// </summary>
        /// <param name="typeName">The name of the new item.</param>
        /// <param name="baseTypeName">The name of the base entity that this entity extends (<see langword="null"/> means no base entity).</param>
        /// <param name="providerName">The name of the provider for this entity.</param>
        /// <param name="attributes">A combination of <see cref="EntityAttributes"/> for the new entity. Use <see cref="EntityAttributes.None"/> when no values are needed.</param>
        /// <param name="properties">The different properties defined on this entity.</param>
        /// <param name="verbs">The different verbs allowed on this entity.</param>
        /// <param name="accessControl">The access control for this entity.</param>
        /// <param name="arguments">The arguments and options for this entity.</param>
        /// <param name="displayName">The display name of this entity.</param>
        /// <param name="description">The description of this entity.</param>
        /// <param name="displayNamePlural">The plural display name of this entity.</param>
        /// <param name="customMetadata">Custom metadata</param>
        /// <param name="obsolescenceReason">A message indicating the reason that this item is obsolete.</param>
        /// <returns>An <see cref="IEntityType"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "EntityType")
        /// at the time of the build being performed.
        /// </para>
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="providerName"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="properties"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="verbs"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="accessControl"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="arguments"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="typeName"/> is <see langword="null"/> or empty.
        /// </exception>
        public IEntityType CreateEntityType( string typeName, string baseTypeName, string providerName, 
                                             EntityAttributes attributes, IEnumerable<IProperty> properties, 
                                             IEnumerable<IEntityVerb> verbs, IAccessControl accessControl, 
                                             IEntityArguments arguments, string displayName, string description, 
                                             string displayNamePlural, IDictionary<string, string> customMetadata, string obsolescenceReason)
        {
            return CreateEntityType(typeName, baseTypeName, providerName, attributes, properties, verbs, accessControl, arguments,
                                    displayName, description, displayNamePlural, customMetadata, obsolescenceReason, false);
        }

        
        /// <summary>
        /// All public entity type overloads funnel into this method. The chain supplies an empty
        /// verb list, an empty access control and null metadata where the shorter overloads omit
        /// them.
        /// </summary>
        internal IEntityType CreateEntityType(string typeName, string baseTypeName, string providerName,
                                             EntityAttributes attributes, IEnumerable<IProperty> properties,
                                             IEnumerable<IEntityVerb> verbs, IAccessControl accessControl,
                                             IEntityArguments arguments, string displayName, string description,
                                             string displayNamePlural, IDictionary<string, string> customMetadata, string obsolescenceReason, bool isInternal)
        {
            // Null collections and objects are replaced with empty defaults here, so null
            // properties, verbs, arguments or access control do not throw on this path.
            // Description and plural display name become empty strings, while display name,
            // obsolescence reason and custom metadata pass through unchanged, possibly null.
            properties = properties ?? Enumerable.Empty<IProperty>();
            verbs = verbs ?? Enumerable.Empty<IEntityVerb>();
            arguments = arguments ?? SchemaElementFactory.EntityArguments();
            accessControl = accessControl ?? SchemaElementFactory.AccessControl();
            description = description ?? string.Empty;
            displayNamePlural = displayNamePlural ?? string.Empty;

            // The cast to EntityArguments and AccessControl throws InvalidCastException for other
            // implementations. The properties and verbs casts are deferred until enumeration.
            return SchemaElementFactory.EntityType(
                typeName, baseTypeName, providerName, attributes, properties.Cast<Property>(), verbs.Cast<EntityVerb>(),
                displayName, description, (EntityArguments) arguments, (AccessControl) accessControl, displayNamePlural,
                obsolescenceReason, false, null, null, customMetadata, null);
        }

        #endregion

        #region CreateStorageElement

        /// <summary>
        /// Factory constructor for an <see cref="IStorageElement"/> instance.
        /// </summary>
        /// <param name="typeName">The corresponding entity type name.</param>
        /// <param name="providerName">The corresponding provider name.</param>
        /// <param name="storageType">The type of the underlying storage element.</param>
        /// <param name="properties">The properties corresponding to the underlying
        /// storage type.</param>
        /// <returns>An <see cref="IStorageElement"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "StorageElement")
        /// at the time of the build being performed.
        /// </para>
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="providerName"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="properties"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="typeName"/> is <see langword="null"/> or empty.
        /// </exception>
        public IStorageElement CreateStorageElement(string typeName, string providerName, string storageType, IEnumerable<IProperty> properties)
        {
            // The public overloads without a defining query pass string.Empty, never null. A
            // missing table name is passed as null and becomes empty below.
            return CreateStorageElement( typeName, providerName, storageType, null, properties, null, null, string.Empty );
        }

        /// <summary>
        /// Factory constructor for an <see cref="IStorageElement"/> instance.
        /// </summary>
        /// <param name="typeName">The corresponding entity type name.</param>
        /// <param name="providerName">The corresponding provider name.</param>
        /// <param name="storageType">The type of the underlying storage element.</param>
        /// <param name="properties">The properties corresponding to the underlying
        /// storage type.</param>
        /// <param name="args">Args element assigned to the storage entity.</param>
        /// <param name="definingQuery">Defining SWQL query of the storage entity.</param>
        /// <returns>An <see cref="IStorageElement"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "StorageElement")
        /// at the time of the build being performed.
        /// </para>
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="providerName"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="properties"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="typeName"/> is <see langword="null"/> or empty.
        /// </exception>
        public IStorageElement CreateStorageElement(string typeName, string providerName, string storageType, IEnumerable<IProperty> properties, IEntityArguments args, string definingQuery)
        {
            return CreateStorageElement( typeName, providerName, storageType, null, properties, null, args, definingQuery);
        }

        /// <summary>
        /// Factory constructor for an <see cref="IStorageElement"/> instance.
        /// </summary>
        /// <param name="typeName">The corresponding entity type name.</param>
        /// <param name="providerName">The corresponding provider name.</param>
        /// <param name="storageType">The type of the underlying storage element.</param>
        /// <param name="tableName">The name of the underlying storage table.</param>
        /// <param name="properties">The properties corresponding to the underlying
        /// storage type.</param>
        /// <returns>An <see cref="IStorageElement"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "StorageElement")
        /// at the time of the build being performed.
        /// </para>
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="providerName"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="properties"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="typeName"/> is <see langword="null"/> or empty.
        /// </exception>
        public IStorageElement CreateStorageElement(string typeName, string providerName, string storageType, string tableName, IEnumerable<IProperty> properties)
        {
            return CreateStorageElement( typeName, providerName, storageType, tableName, properties, null, null, string.Empty );
        }

        /// <summary>
        /// Factory constructor for an <see cref="IStorageElement"/> instance.
        /// </summary>
        /// <param name="typeName">The corresponding entity type name.</param>
        /// <param name="providerName">The corresponding provider name.</param>
        /// <param name="storageType">The type of the underlying storage element.</param>
        /// <param name="tableName">The name of the underlying storage table.</param>
        /// <param name="properties">The properties corresponding to the underlying
        /// storage type.</param>
        /// <param name="customMetadata">Custom metadata</param>
        /// <returns>An <see cref="IStorageElement"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "StorageElement")
        /// at the time of the build being performed.
        /// </para>
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="providerName"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="properties"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="typeName"/> is <see langword="null"/> or empty.
        /// </exception>
        public IStorageElement CreateStorageElement( string typeName, string providerName, string storageType, 
                                                     string tableName, IEnumerable<IProperty> properties,
                                                     IDictionary<string, string> customMetadata )
        {
            return CreateStorageElement( typeName, providerName, storageType, tableName, properties, customMetadata, null, string.Empty );
        }

        /// <summary>
        /// Factory constructor for an <see cref="IStorageElement"/> instance.
        /// </summary>
        /// <param name="typeName">The corresponding entity type name.</param>
        /// <param name="providerName">The corresponding provider name.</param>
        /// <param name="storageType">The type of the underlying storage element.</param>
        /// <param name="tableName">The name of the underlying storage table.</param>
        /// <param name="properties">The properties corresponding to the underlying storage type.</param>
        /// <param name="customMetadata">Custom metadata</param>
        /// <param name="args">Args element assigned to the storage entity.</param>
        /// <param name="definingQuery">Defining SWQL query of the storage entity.</param>
        /// <returns>An <see cref="IStorageElement"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "StorageElement")
        /// at the time of the build being performed.
        /// </para>
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="providerName"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="properties"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="typeName"/> is <see langword="null"/> or empty.
        /// </exception>
        private IStorageElement CreateStorageElement( string typeName, string providerName, string storageType, 
                                                      string tableName, IEnumerable<IProperty> properties,
                                                      IDictionary<string, string> customMetadata,
                                                      IEntityArguments args, string definingQuery)
        {
            // The properties sequence is enumerated twice, once for the elements and once for the
            // keys, so it should be a repeatable collection. Key references are built only from
            // properties whose IsKey is set, each qualified with typeName. Null metadata, args and
            // table name are replaced with empty values; the defining query passes through as
            // given.
            return new StorageElement(
                null,
                SchemaElementInternalFactory.StorageElement(
                    typeName,
                    providerName,
                    storageType,
                    properties.Cast<Property>().Select(p => p.InternalPropertyElement),
                    new MetadataCollection(customMetadata ?? new Dictionary<string, string>()),
                    SchemaElementInternalFactory.EntityTypeKeys(
                        properties.Where(p => p.IsKey).Select(p => SchemaElementInternalFactory.PropertyReference(typeName, p.Identity))),
                    args == null ? SchemaElementInternalFactory.EntityArguments() : ((EntityArguments) args).InternalArgumentsElement,
                    tableName ?? String.Empty,
                    definingQuery ) );
        }

        #endregion

        #region CreateRelationship

        /// <summary>
        /// Factory constructor for an <see cref="IRelationship"/> instance.
        /// </summary>
        /// <param name="typeName">The name of the new item.</param>
        /// <param name="baseType">The name of the base relationship that this relationship extends (<see langword="null"/> means no base relationship).</param>
        /// <param name="source">The source end of the relationship.</param>
        /// <param name="target">The target end of the relationship.</param>
        /// <returns>An <see cref="IRelationship"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has an empty access control element.
        /// </para>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "Relationship")
        /// at the time of the build being performed.
        /// </para>
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="source"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="target"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="typeName"/> is <see langword="null"/> or empty.
        /// </exception>
        [Obsolete( "Use overload with metaData; assign null or empty dictionary if not applicable" )]
        public IRelationship CreateRelationship( string typeName, string baseType, IRelationshipEnd source, IRelationshipEnd target )
        {
            // This obsolete overload always attaches a new empty access control element and no
            // metadata.
            return new Relationship( null, SchemaElementInternalFactory.Relationship( typeName, baseType,
                ( source as RelationshipEnd ).InternalRelationshipEnd, ( target as RelationshipEnd ).InternalRelationshipEnd,
                SchemaElementInternalFactory.AccessControl(), null, default(SourcePositionInfo), null, false, false, null, false, null, null ) );
        }

        /// <summary>
        /// Factory constructor for an <see cref="IRelationship"/> instance.
        /// </summary>
        /// <param name="typeName">The name of the new item.</param>
        /// <param name="baseType">The name of the base relationship that this relationship extends (<see langword="null"/> means no base relationship).</param>
        /// <param name="source">The source end of the relationship.</param>
        /// <param name="target">The target end of the relationship.</param>
        /// <param name="accessControl">The access control for this relationship.</param>
        /// <returns>An <see cref="IRelationship"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "Relationship")
        /// at the time of the build being performed.
        /// </para>
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="source"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="target"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="typeName"/> is <see langword="null"/> or empty.
        /// </exception>
        [Obsolete( "Use overload with metaData; assign null or empty dictionary if not applicable" )]
        public IRelationship CreateRelationship( string typeName, string baseType, IRelationshipEnd source, IRelationshipEnd target, IAccessControl accessControl )
        {
            // Here the access control is used through an as cast with no fallback, so a null or
            // foreign implementation yields a null reference. The non-obsolete overload below
            // substitutes an empty element instead.
            return new Relationship( null, SchemaElementInternalFactory.Relationship( typeName, baseType, 
                ( source as RelationshipEnd ).InternalRelationshipEnd, ( target as RelationshipEnd ).InternalRelationshipEnd, 
                ( accessControl as AccessControl ).InternalAccessControlElement, null, default(SourcePositionInfo), null, false, false, null, false, null, null ) );
        }

        /// <summary>
        /// Factory constructor for an <see cref="IRelationship"/> instance.
        /// </summary>
        /// <param name="typeName">The name of the new item.</param>
        /// <param name="baseType">The name of the base relationship that this relationship extends (<see langword="null"/> means no base relationship).</param>
        /// <param name="source">The source end of the relationship.</param>
        /// <param name="target">The target end of the relationship.</param>
        /// <param name="accessControl">The access control for this relationship.</param>
        /// <param name="customMetadata">Custom metadata</param>
        /// <returns>An <see cref="IRelationship"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "Relationship")
        /// at the time of the build being performed.
        /// </para>
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="source"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="target"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="typeName"/> is <see langword="null"/> or empty.
        /// </exception>
        public IRelationship CreateRelationship( string typeName, string baseType, IRelationshipEnd source, IRelationshipEnd target, IAccessControl accessControl, IDictionary<string, string> customMetadata )
        {
            // A null access control or null metadata is replaced with an empty one, so this
            // overload accepts both as absent.
            AccessControl.Internal acl = accessControl != null ? ((AccessControl) accessControl).InternalAccessControlElement : SchemaElementInternalFactory.AccessControl();
            MetadataCollection metaData = customMetadata != null ? new MetadataCollection(customMetadata) : new MetadataCollection();
            return new Relationship( null, SchemaElementInternalFactory.Relationship( typeName, baseType, 
                ( source as RelationshipEnd ).InternalRelationshipEnd, ( target as RelationshipEnd ).InternalRelationshipEnd, 
                acl, metaData, default(SourcePositionInfo), null, false, false, null, false, null, null ) );
        }
        #endregion

        #region CreateRelationshipEnd

        /// <summary>
        /// Factory constructor for an <see cref="IRelationshipEnd"/> instance.
        /// </summary>
        /// <param name="endType">The type of end.</param>
        /// <param name="entityTypeName">The name of the related entity type.</param>
        /// <param name="propertyName">The name of the related entity type property to which this item is bound.  Use <see langword="null"/> for 1:N or M:N relationships.</param>
        /// <param name="primaryKeyMappings">A collection of primary key mappings used to define how the relationship maps the primary key of one entity to foreign key of the neighboring entity.</param>
        /// <returns>An <see cref="IRelationshipEnd"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "End") at the
        /// time of the build being performed.  If the value of
        /// <paramref name="propertyName" /> is <see langword="null"/>, then
        /// the value of the <see cref="IRelationshipEnd.Cardinality" />
        /// property will have the value of <see cref="Cardinality.Many"/>;
        /// otherwise, it will have the value of <see cref="Cardinality.One"/>.
        /// </para>
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="primaryKeyMappings"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="entityTypeName"/> is <see langword="null"/> or empty.
        /// </exception>
        public IRelationshipEnd CreateRelationshipEnd( EndType endType, string entityTypeName, string propertyName,
                                                       IEnumerable< IPrimaryKeyMappingElement > primaryKeyMappings )
        {
            // The display name is empty and the cardinality is passed as null here, so the
            // internal factory decides the cardinality. The overload below passes the cardinality
            // explicitly.
            return new RelationshipEnd( null, SchemaElementInternalFactory.RelationshipEnd( endType, entityTypeName, propertyName, string.Empty, 
                primaryKeyMappings.Cast< PrimaryKeyMappingElement >().Select( p => p.InternalPrimaryKeyMappingElement ), null, false, false, null ) );
        }

        /// <summary>
        /// Factory constructor for an <see cref="IRelationshipEnd"/> instance.
        /// </summary>
        /// <param name="endType">The type of end.</param>
        /// <param name="entityTypeName">The name of the related entity type.</param>
        /// <param name="propertyName">The name of the related entity type property to which this item is bound.  Use <see langword="null"/> for 1:N or M:N relationships.</param>
        /// <param name="primaryKeyMappings">A collection of primary key mappings used to define how the relationship maps the primary key of one entity to foreign key of the neighboring entity.</param>
        /// <returns>An <see cref="IRelationshipEnd"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "End") at the
        /// time of the build being performed.
        /// </para>
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="primaryKeyMappings"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="entityTypeName"/> is <see langword="null"/> or empty.
        /// </exception>
        public IRelationshipEnd CreateRelationshipEnd(EndType endType, string entityTypeName, string propertyName, 
            string propertyDisplayName, Cardinality cardinality, IEnumerable<IPrimaryKeyMappingElement> primaryKeyMappings)
        {
            // The caller supplies the cardinality and display name directly, instead of having
            // them derived.
            return new RelationshipEnd(null, SchemaElementInternalFactory.RelationshipEnd(endType, entityTypeName, propertyName,
                propertyDisplayName, primaryKeyMappings.Cast<PrimaryKeyMappingElement>().Select(p => p.InternalPrimaryKeyMappingElement), cardinality, false, false, null));
        }


        /// <summary>
        /// Factory constructor for an <see cref="IPrimaryKeyMappingElement"/> instance.
        /// </summary>
        /// <param name="primaryKeyName">Name of the primary key.</param>
        /// <param name="foriengKeyName">Name of the foriegn key.</param>
        /// <returns>An <see cref="IPrimaryKeyMappingElement"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "PrimaryKeyMapping") at the
        /// time of the build being performed.
        /// </para>
        /// </remarks>
        public IPrimaryKeyMappingElement CreatePrimaryKeyMappingElement( string primaryKeyName, string foriengKeyName )
        {
            return new PrimaryKeyMappingElement( null, SchemaElementInternalFactory.PrimaryKeyMapping( primaryKeyName, foriengKeyName ) );
        }

        #endregion

        #region CreateMappingElement

        /// <summary>
        /// Factory constructor for an <see cref="IEntityTypeMapping"/> instance.
        /// </summary>
        /// <param name="entityTypeName">EntityType to which this mapping applies.</param>
        /// <param name="partition">The partition to apply.</param>
        /// <returns>An <see cref="IEntityTypeMapping"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "EntityTypeMapping") at the
        /// time of the build being performed.
        /// </para>
        /// </remarks>
        public IEntityTypeMapping CreateEntityTypeMapping(string entityTypeName, IEntityMappingPartition partition)
        {
            // The partition must be an EntityMappingPartition; the as cast yields null for any
            // other implementation.
            return new EntityTypeMapping( null, SchemaElementInternalFactory.EntityTypeMapping( entityTypeName, ( partition as EntityMappingPartition ).InternalEntityMappingPartition ) );
        }

        /// <summary>
        /// Factory constructor for an <see cref="IEntityTypeMapping"/> instance.
        /// </summary>
        /// <param name="entityTypeName">EntityType to which this mapping applies.</param>
        /// <param name="partitions">The partitions to apply.</param>
        /// <returns>An <see cref="IEntityTypeMapping"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "EntityTypeMapping") at the
        /// time of the build being performed.
        /// </para>
        /// </remarks>
        public IEntityTypeMapping CreateEntityTypeMapping( string entityTypeName, IEnumerable< IEntityMappingPartition > partitions )
        {
            return new EntityTypeMapping( null, SchemaElementInternalFactory.EntityTypeMapping( entityTypeName, 
                partitions.Cast< EntityMappingPartition >().Select( p => p.InternalEntityMappingPartition ) ) );
        }

        /// <summary>
        /// Factory constructor for an <see cref="IEntityMappingPartition"/> instance.
        /// </summary>
        /// <param name="fragment">The mapping fragment of the partition.</param>
        /// <returns>An <see cref="IEntityMappingPartition"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "EntityMappingPartition") at the
        /// time of the build being performed.
        /// </para>
        /// </remarks>
        public IEntityMappingPartition CreateEntityMappingPartition( IMappingFragment fragment )
        {
            // The fragment must be a MappingFragment produced by this factory, for the same
            // as-cast reason.
            return new EntityMappingPartition( null, SchemaElementInternalFactory.EntityMappingPartition( ( fragment as MappingFragment ).InternalMappingFragment ) );
        }
        /// <summary>
        /// Factory constructor for an <see cref="IEntityMappingPartition"/> instance.
        /// </summary>
        /// <param name="fragments">The mapping fragments to apply.</param>
        /// <returns>An <see cref="IEntityMappingPartition"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "EntityMappingPartition") at the
        /// time of the build being performed.
        /// </para>
        /// </remarks>
        public IEntityMappingPartition CreateEntityMappingPartition( IEnumerable< IMappingFragment > fragments )
        {
            return new EntityMappingPartition( null, SchemaElementInternalFactory.EntityMappingPartition( 
                fragments.Cast< MappingFragment >().Select( f => f.InternalMappingFragment ) ) );
        }

        /// <summary>
        /// Factory constructor for an <see cref="IMappingFragment"/> instance.
        /// </summary>
        /// <param name="storageEntityType">StorageEntityType to which this mapping applies.</param>
        /// <param name="mappings">Mapped properties.</param>
        /// <returns>An <see cref="IMappingFragment"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "MappingFragment") at the
        /// time of the build being performed.
        /// </para>
        /// </remarks>
        public IMappingFragment CreateMappingFragment( string storageEntityType, IEnumerable< IPropertyMapping > mappings )
        {
            return new MappingFragment( null, SchemaElementInternalFactory.MappingFragment( storageEntityType,
                mappings.Cast< PropertyMapping >().Select( m => m.InternalPropertyMapping ) ) );
        }

        /// <summary>
        /// Factory constructor for an <see cref="IPropertyMapping"/> instance.
        /// </summary>
        /// <param name="property">Name of the property.</param>
        /// <param name="column">Name of the column.</param>
        /// <returns>An <see cref="IPropertyMapping"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "PropertyMapping") at the
        /// time of the build being performed.
        /// </para>
        /// </remarks>
        public IPropertyMapping CreatePropertyMapping( string property, string column )
        {
            // This is the only element built directly through its nested Internal type rather than
            // through the internal factory.
            return new PropertyMapping( null, new PropertyMapping.Internal( property, column ) );
        }

        /// <summary>
        /// Factory constructor for an <see cref="IRelationshipMapping"/> instance.
        /// </summary>
        /// <param name="entityTypeName">Name of relationship to which this mapping applies.</param>
        /// <param name="partition">Partition of the mapping.</param>
        /// <returns>An <see cref="IRelationshipMapping"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "RelationshipMapping") at the
        /// time of the build being performed.
        /// </para>
        /// </remarks>
        public IRelationshipMapping CreateRelationshipMapping( string entityTypeName, IRelationshipPartition partition )
        {
            // The partition must be a RelationshipPartition; any other implementation yields null
            // from the as cast.
            return new RelationshipMapping( null, SchemaElementInternalFactory.RelationshipMapping( entityTypeName,
                new[] { (partition as RelationshipPartition).InternalRelationshipPartitionElement }));
        }

        /// <summary>
        /// Factory constructor for an <see cref="IRelationshipMapping"/> instance.
        /// </summary>
        /// <param name="entityTypeName">Name of relationship to which this mapping applies.</param>
        /// <param name="partitions">Partitions of the mapping.</param>
        /// <returns>An <see cref="IRelationshipMapping"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "RelationshipMapping") at the
        /// time of the build being performed.
        /// </para>
        /// </remarks>
        public IRelationshipMapping CreateRelationshipMapping( string entityTypeName, IEnumerable< IRelationshipPartition > partitions )
        {
            return new RelationshipMapping( null, SchemaElementInternalFactory.RelationshipMapping( entityTypeName,
                partitions.Cast< RelationshipPartition >().Select( p => p.InternalRelationshipPartitionElement ) ) );
        }

        /// <summary>
        /// Factory constructor for an <see cref="IRelationshipPartition"/> instance.
        /// </summary>
        /// <param name="fragment">The fragments of the partition.</param>
        /// <returns>An <see cref="IRelationshipPartition"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "RelationshipPartition") at the
        /// time of the build being performed.
        /// </para>
        /// </remarks>
        public IRelationshipPartition CreateRelationshipPartition( IRelationshipMappingFragment fragment )
        {
            // The fragment must be a RelationshipMappingFragment, for the same as-cast reason.
            return new RelationshipPartition( null, SchemaElementInternalFactory.RelationshipPartition( new[] { (fragment as RelationshipMappingFragment).InternalRelationshipMappingElement }));
        }
        /// <summary>
        /// Factory constructor for an <see cref="IRelationshipPartition"/> instance.
        /// </summary>
        /// <param name="fragments">The fragments to apply..</param>
        /// <returns>An <see cref="IRelationshipPartition"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "RelationshipPartition") at the
        /// time of the build being performed.
        /// </para>
        /// </remarks>
        public IRelationshipPartition CreateRelationshipPartition( IEnumerable< IRelationshipMappingFragment > fragments )
        {
            return new RelationshipPartition( null, SchemaElementInternalFactory.RelationshipPartition(
                fragments.Cast< RelationshipMappingFragment >().Select( f => f.InternalRelationshipMappingElement ) ) );
        }

        /// <summary>
        /// Factory constructor for an <see cref="IRelationshipMappingFragment"/> instance.
        /// </summary>
        /// <param name="storageEntityType">StorageEntityType to which this mapping applies.</param>
        /// <param name="mappings">Mapped properties.</param>
        /// <param name="relatedStorages">Mapped related storages.</param>
        /// <returns>An <see cref="IRelationshipMappingFragment"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "RelationshipMappingFragment") at the
        /// time of the build being performed.
        /// </para>
        /// </remarks>
        public IRelationshipMappingFragment CreateRelationshipMappingFragment( string storageEntityType, IEnumerable< IPropertyMapping > mappings, 
                                                                               IEnumerable< IRelatedStorageElement > relatedStorages )
        {
            // Both sequences are cast lazily, so an element of the wrong type fails only during
            // enumeration.
            return new RelationshipMappingFragment( null, SchemaElementInternalFactory.RelationshipMappingFragment( storageEntityType, 
                mappings.Cast< PropertyMapping >().Select( p => p.InternalPropertyMapping ), relatedStorages.Cast< RelatedStorageElement >().Select( s => s.InternalRelatedStorageElement ) ) );
        }

        /// <summary>
        /// Factory constructor for an <see cref="IRelatedStorageElement"/> instance.
        /// </summary>
        /// <returns>An <see cref="IRelatedStorageElement"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "RelatedStorage") at the
        /// time of the build being performed.
        /// </para>
        /// </remarks>
        public IRelatedStorageElement CreateRelatedStorageElement( string storageName )
        {
            return new RelatedStorageElement( null, SchemaElementInternalFactory.RelatedStorageElement( storageName ) );
        }
        #endregion

        #region MergeSchema

        /// <summary>
        /// Takes an enumerable of <see cref="ISchema"/> instances and
        /// returns a merged schema.
        /// </summary>
        /// <param name="schemas">Schemas clubbed together</param>
        /// <returns>Returns a merged Schema instance</returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown when <paramref name="schemas"/> is <see langword="null" />.
        /// </exception>
        /// <exception cref="SchemaLoadException">Thrown when one or more schemas are
        /// not valid.</exception>
        /// <exception cref="DuplicateIdentityException">
        /// Occurs when a schema element contained within one of <paramref name="schemas"/>
        /// has uniqueness constraints which are violated by an element in another schema.
        /// </exception>
        public ISchema MergeSchemas(IEnumerable<ISchema> schemas)
        {
            // With no documentation, the merged schema receives an empty documentation sequence.
            return MergeSchemas(schemas, Enumerable.Empty<SchemaDocumentation>());
        }

        /// <summary>
        /// Takes an enumerable of <see cref="ISchema"/> instances and
        /// returns a merged schema.
        /// </summary>
        /// <param name="schemas">Schemas clubbed together.</param>
        /// <param name="schemaDocs">Schema documentation with which to labelize the schemas.</param>
        /// <returns>Returns a merged Schema instance</returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown when <paramref name="schemas"/> is <see langword="null" />.
        /// </exception>
        /// <exception cref="SchemaLoadException">Thrown when one or more schemas are
        /// not valid.</exception>
        /// <exception cref="DuplicateIdentityException">
        /// Occurs when a schema element contained within one of <paramref name="schemas"/>
        /// has uniqueness constraints which are violated by an element in another schema.
        /// </exception>
        public ISchema MergeSchemas(IEnumerable<ISchema> schemas, IEnumerable<SchemaDocumentation> schemaDocs)
        {
            ArgumentCheck.NotNull(schemas, "schemas");

            // The merge is a left fold, so the schemas are merged in the order given: [A, B, C]
            // becomes A.MergeSchema(B).MergeSchema(C). Documentation is applied once, to the fully
            // merged result. Aggregate has no seed here, so an empty sequence throws
            // InvalidOperationException and a single schema passes through unmerged.
            return schemas.Aggregate( (s1, s2) => s1.MergeSchema(s2) ).MergeDocumentation( schemaDocs );
        }

        #endregion

        ISchemaResolveResult ISchemaFactory.Resolve( ISchema schema )
        {
            // The explicit interface method accepts only Schema instances; the cast throws
            // InvalidCastException for other ISchema implementations.
            return Resolve( (Schema)schema );
        }

        internal SchemaResolveResult Resolve(Schema schema)
        {
            // The null check happens here, so the internal path also rejects null.
            ArgumentCheck.NotNull(schema, "schema");
            return schema.Resolve();
        }

        /// <summary>
        /// Factory constructor for an <see cref="ISchema"/> instance.
        /// </summary>
        /// <returns>A new, empty schema.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "Schema")
        /// at the time of the build being performed.
        /// </para>
        /// </remarks>
        public ISchema CreateSchema()
        {
            // All seven parts are null, which yields an empty schema.
            return SchemaElementFactory.Schema( null, null, null, null, null, null, null );
        }

        /// <summary>
        /// Factory constructor for an <see cref="ISchema"/> instance.
        /// </summary>
        /// <returns>A new schema with the provided data.</returns>
        /// <remarks>
        /// <para>
        /// The new instance has all default values as defined in the "Orion.Schema.xsd"
        /// (i.e., the XML schema associated with the XML schema element "Schema")
        /// at the time of the build being performed.
        /// </para>
        /// </remarks>
        public ISchema CreateSchema(IEnumerable<IProviderElement> providers, IEnumerable<IEntityType> entities, 
            IEnumerable<IStorageElement> storageEntities, IEnumerable<IRelationship> relationships, 
            IEnumerable<IEntityTypeMapping> mappings, IEnumerable<IRelationshipMapping> relationshipMappings)
        {
            // The internal factory takes relationships before storage entities, which is the
            // reverse of this method's parameter order. Keep the argument order as it is when
            // editing this call. Each Cast is lazy, so an element of a foreign implementation
            // fails only when the sequence is enumerated.
            return SchemaElementFactory.Schema(providers.Cast<ProviderElement>(), entities.Cast<EntityType>(),
                relationships.Cast<Relationship>(), storageEntities.Cast<StorageElement>(), mappings.Cast<EntityTypeMapping>(), 
                relationshipMappings.Cast<RelationshipMapping>(), null);
        }

        /// <summary>
        /// Factory constructor for an <see cref="IDynamicVerbArgument"/> instance.
        /// </summary>
        /// <param name="name">The name of the argument.</param>
        /// <param name="type">The type of the argument.</param>
        /// <param name="isoptional">True if null is permitted for the argument.</param>
        /// <returns>An <see cref="IDynamicVerbArgument"/> with the provided
        /// values.</returns>
        public IDynamicVerbArgument CreateEntityVerbArgument(string name, string type, bool isoptional)
        {
            return SchemaElementFactory.VerbArgument(name, type, isoptional);
        }

        /// <summary>
        /// Factory constructor for an <see cref="IEntityVerb"/> instance.
        /// </summary>
        /// <param name="name">The name of the verb.</param>
        /// <param name="methodName">The name of the method in the management class that corresponds to the verb as specified.</param>
        /// <param name="codebehind">The full name of the class which has methodName. Only relevant if corresponding <see cref="IEntityType"/> is dynamic entity type.</param>
        /// <param name="arguments">original signature arguments for the management class method.  See remarks.</param>
        /// <param name="returnType">system type value to use as the return value for the method. See remarks.</param>
        /// <returns>An <see cref="IEntityVerb"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// The first <paramref name="arguments" /> value is the instance as
        /// infrastructure, so subsequent values are the actual defined
        /// arguments for the method.  The value of <paramref name="returnType"/>
        /// <em>must</em> be a .NET type that is valid as a <c>dynamic</c>
        /// return value, otherwise no type conversion from a .NET type to
        /// a <see cref="PropertyDescriptor"/> type can be performed.
        /// </para>
        /// </remarks>
        public IEntityVerb CreateEntityVerb(string name, string methodName, string codebehind,
            IEnumerable<IDynamicVerbArgument> arguments, string returnType)
        {
            // No access control is given here; null is passed straight through to the verb.
            return this.CreateEntityVerb( name, methodName, codebehind, arguments, returnType, null );
        }

        /// <summary>
        /// Factory constructor for an <see cref="IEntityVerb"/> instance.
        /// </summary>
        /// <param name="name">The name of the verb.</param>
        /// <param name="methodName">The name of the method in the management class that corresponds to the verb as specified.</param>
        /// <param name="codebehind">The full name of the class which has methodName. Only relevant if corresponding <see cref="IEntityType"/> is dynamic entity type.</param>
        /// <param name="arguments">original signature arguments for the management class method.  See remarks.</param>
        /// <param name="returnType">system type value to use as the return value for the method. See remarks.</param>
        /// <param name="accessControl">The access control for this verb.</param>
        /// <returns>An <see cref="IEntityVerb"/> with the provided
        /// values.</returns>
        /// <remarks>
        /// <para>
        /// A new <see cref="IEntityVerb"/> instance is created with default values
        /// as defined in "Orion.Schema.xsd" (i.e., the XML schema associated
        /// with the XML schema element "EntityVerb") at the time of the build
        /// being performed.
        /// </para>
        /// <para>
        /// The first <paramref name="arguments" /> value is the instance as
        /// infrastructure, so subsequent values are the actual defined
        /// arguments for the method.  The value of <paramref name="returnType"/>
        /// <em>must</em> be a .NET type that is valid as a <c>dynamic</c>
        /// return value, otherwise no type conversion from a .NET type to
        /// a <see cref="PropertyDescriptor"/> type can be performed.
        /// </para>
        /// </remarks>
        public IEntityVerb CreateEntityVerb( string name, string methodName, string codebehind, IEnumerable< IDynamicVerbArgument > arguments,
                                             string returnType, IAccessControl accessControl )
        {
            // A null argument list becomes empty. The access control is cast directly, so null
            // stays null and a foreign implementation throws InvalidCastException.
            return SchemaElementFactory.Verb( name, methodName, codebehind, ( arguments ?? Enumerable.Empty< IDynamicVerbArgument >() ).Cast< DynamicVerbArgument >(), returnType, (AccessControl) accessControl, false);
        }
    }
}
