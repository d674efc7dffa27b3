/*
 * Builds the public schema element wrappers from plain values. Each method asks
 * SchemaElementInternalFactory for the internal element and wraps it in the matching outer type
 * with a null parent, so the results are free-standing elements not attached to any owner. Methods
 * that take outer elements unwrap them to their internal elements first, and optional arguments
 * left null are replaced with defaults before the internal factory is called. Schema sits at the
 * top of this path: it gathers the unwrapped providers, entity types, relationships, storage
 * elements, mappings and metadata descriptors into one internal schema.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Data.Common;
using System.Security.Principal;
using System.Xml.Schema;
using ValteMex.Data.Entity.Mapping;
using ValteMex.Data.SWQL;
using ValteMex.Data.Utility;
using ValteMex.Logging;

namespace ValteMex.Data.Entity.SchemaModel
{
	internal class SchemaElementFactory
	{
		internal static FunctionElement FunctionElement(string name, string typeName, string returnTypeName, bool supportsPassthrough, string inverse)
		{
			return new FunctionElement(null, SchemaElementInternalFactory.FunctionElement(name, typeName, returnTypeName, supportsPassthrough, inverse));
		}

		/// <summary>
		/// settings and functions must not be null, since Select throws ArgumentNullException on a
		/// null source. The projections are deferred, so each wrapper is unwrapped only when the
		/// internal factory enumerates the sequence.
		/// </summary>
		internal static ProviderElement ProviderElement(string name, string type, IEnumerable<SettingElement> settings, IEnumerable<FunctionElement> functions)
		{
			return new ProviderElement(null, SchemaElementInternalFactory.ProviderElement(name, type, settings.Select(s => s.InternalSettingElement), functions.Select(f => f.InternalFunctionElement)));
		}

		internal static SettingElement SettingElement(string key, string value)
		{
			return new SettingElement(null, SchemaElementInternalFactory.SettingElement(key, value));
		}

		/// <summary>
		/// properties and verbs must not be null, for the same reason. A null accessControl becomes
		/// the internal factory's default access control, null arguments become a new empty
		/// EntityArguments.Internal, and null metadata becomes an empty MetadataCollection. Null
		/// aliases stay null and are passed on as such.
		/// </summary>
		internal static EntityType EntityType(string typeName, string baseTypeName, string providerName, EntityAttributes attributes, IEnumerable<Property> properties, IEnumerable<EntityVerb> verbs, string displayName = "", string description = "", EntityArguments arguments = null, AccessControl accessControl = null, string displayNamePlural = "", string obsolescenceReason = null, bool isInternal = false, IEnumerable<EntityTypeAlias> aliases = null, ISelectStatement definingQuery = null, IDictionary<string, string> metadata = null, IEnumerable<string> features = null)
		{
			AccessControl.Internal control = accessControl != null ? accessControl.InternalAccessControlElement : SchemaElementInternalFactory.AccessControl();
			EntityArguments.Internal args = arguments == null ? new EntityArguments.Internal() : arguments.InternalArgumentsElement;

			// The arguments follow the same order that SchemaContext.AddProperties uses, so the
			// empty string here fills the position where that method passes the entity's Events.
			return new EntityType(null, SchemaElementInternalFactory.EntityType(typeName, baseTypeName, providerName, attributes, displayName, description, obsolescenceReason, properties.Select(p => p.InternalPropertyElement), verbs.Select(v => v.InternalEntityVerb), args, control, displayNamePlural, aliases?.Select(v => v.InternalEntityTypeAlias), new MetadataCollection(metadata ?? Enumerable.Empty<KeyValuePair<string, string>>()), "", definingQuery, features));
		}

		internal static Property Property(string name, string typeName, PropertyAttributes attributes)
		{
			// Shorthand for the five-argument overload, with an empty display name and an empty
			// default value.
			return new Property(null, SchemaElementInternalFactory.PropertyElement(name, typeName, attributes, "", ""));
		}

		internal static Property Property(string name, string typeName, PropertyAttributes attributes, string displayName, string defaultValue)
		{
			return new Property(null, SchemaElementInternalFactory.PropertyElement(name, typeName, attributes, displayName, defaultValue));
		}

		/// <summary>
		/// A null accessControl gets the internal default, as in EntityType. The verb arguments are
		/// turned into one internal argument set by the internal factory, and isInternal is passed
		/// through to the internal verb.
		/// </summary>
		internal static EntityVerb Verb(string name, string methodName, string codebehind, IEnumerable<DynamicVerbArgument> arguments, string returnType, AccessControl accessControl = null, bool isInternal = false)
		{
			AccessControl.Internal control = accessControl != null ? accessControl.InternalAccessControlElement : SchemaElementInternalFactory.AccessControl();
			DynamicVerbArguments.Internal verbargs = SchemaElementInternalFactory.VerbArguments(arguments);
			return new EntityVerb(null, SchemaElementInternalFactory.EntityVerb(name, methodName, codebehind, verbargs, returnType, control, "" , "", isInternal));
		}

		internal static MetadataInfo MetadataInfo(MetadataTargetType target, string name, bool isLocalizable)
		{
			return new MetadataInfo(null, SchemaElementInternalFactory.MetadataInfo(target, name, isLocalizable));
		}

		internal static MetadataInfo MetadataInfo(MetadataTargetType target, string name, string type, bool isLocalizable)
		{
			return new MetadataInfo(null, SchemaElementInternalFactory.MetadataInfo(target, name, type, isLocalizable));
		}

		/// <summary>
		/// Every collection is optional: a null one becomes an empty sequence, so Schema() with no
		/// arguments builds an empty schema. Unlike the other wrappers here, the internal schema
		/// goes first in the constructor call and null second.
		/// </summary>
		internal static Schema Schema(IEnumerable<ProviderElement> providers = null, IEnumerable<EntityType> entities = null, IEnumerable<Relationship> relationships = null, IEnumerable<StorageElement> storageEntities = null, IEnumerable<ValteMex.Data.Entity.Mapping.EntityTypeMapping> entityMappings = null, IEnumerable<ValteMex.Data.Entity.Mapping.RelationshipMapping> relationshipMappings = null, IEnumerable<MetadataInfo> metadataInfo = null)
		{
			IEnumerable<ProviderElement.Internal> prov = providers == null ? Enumerable.Empty<ProviderElement.Internal>() : providers.Select(p => p.InternalProviderElement);
			IEnumerable<EntityType.Internal> ents = entities != null ? entities.Select( e => e.InternalEntityElement) : Enumerable.Empty<EntityType.Internal>();
			IEnumerable<Relationship.Internal> rels = relationships != null ? relationships.Select( r => r.InternalRelationshipElement) : Enumerable.Empty<Relationship.Internal>();
			IEnumerable<StorageElement.Internal> stores = storageEntities != null ? storageEntities.Select( s => s.InternalStorageElement) : Enumerable.Empty<StorageElement.Internal>();
			IEnumerable<EntityTypeMapping.InternalEntityTypeMapping> maps = entityMappings != null ? entityMappings.Select( m => m.InternalEntityTypeMappingElement) : Enumerable.Empty<EntityTypeMapping.InternalEntityTypeMapping>();
			IEnumerable<RelationshipMapping.Internal> rmaps = relationshipMappings != null ? relationshipMappings.Select( rm => rm.InternalRelationshipMapping) : Enumerable.Empty<RelationshipMapping.Internal>();
			IEnumerable<MetadataInfo.Internal> infos = metadataInfo != null ? metadataInfo.Select( md => md.InternalMetaDataElement) : Enumerable.Empty<MetadataInfo.Internal>();

			return new Schema(SchemaElementInternalFactory.Schema(prov, ents, rels, stores, maps, rmaps, infos), null);
		}

		internal static AccessControl AccessControl()
		{
			return new AccessControl(null, SchemaElementInternalFactory.AccessControl());
		}

		/// <summary>
		/// rules must not be null; each rule is unwrapped to its internal element when the sequence
		/// is enumerated.
		/// </summary>
		internal static AccessControl AccessControl(IEnumerable<AccessControlRule> rules)
		{
			return new AccessControl(null, SchemaElementInternalFactory.AccessControl(rules.Select(r => r.InternalRuleElement)));
		}

		internal static AccessControlRule AccessControlRule(AccessControlOperations operations, string right)
		{
			return new AccessControlRule(null, SchemaElementInternalFactory.AccessControlRule(operations, right));
		}

		public static EntityArguments EntityArguments()
		{
			return new EntityArguments(null, SchemaElementInternalFactory.EntityArguments());
		}

		public static DynamicVerbArgument VerbArgument(string name, string type, bool isoptional)
		{
			return new DynamicVerbArgument(null, SchemaElementInternalFactory.VerbArgument(name, type, isoptional));
		}
	}
}
