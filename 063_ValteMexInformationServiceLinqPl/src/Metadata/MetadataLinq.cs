// ReSharper disable CheckNamespace

using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.InformationService.Linq.Plugins.Core.System;
using PropertyAttribute = ValteMex.InformationService.Linq.PropertyAttribute;

namespace ValteMex.InformationService.Linq.Plugins.Core.Metadata
{
  /// <summary>
  /// Base entity instance for entity '<see cref="Entity"/>'.
  /// Contains base property and navigation properties.
  /// </summary>
  [Entity("Metadata.Entity")]
  public class Entity : ValteMex.InformationService.Linq.Plugins.Core.System.Entity, ISwisEntity
  {
    #region Property Fields

    /// <summary>
    /// The constructor maps each property name to the entity name, a dot and that name; e.g.
    /// "CanCreate" maps to "Metadata.Entity.CanCreate". The keys must match the nameof strings the
    /// setters pass, since nameof follows a rename but the literals do not. A repeated key throws
    /// ArgumentException when the object is built, because the initializer calls Add.
    /// </summary>
    private String[] _Aliases;
    private String _BaseType;
    /// <summary>
    /// Flags are nullable, so a flag that was never set stays null and is distinct from false.
    /// </summary>
    private bool? _CanCreate;
    private bool? _CanDelete;
    private bool? _CanInvoke;
    private bool? _CanRead;
    private bool? _CanUpdate;
    private String _DisplayNamePlural;
    private String _Events;
    private bool? _Federate;
    private String _FullName;
    private bool? _IsAbstract;
    private bool? _IsDynamic;
    private bool? _IsFederated;
    private bool? _IsInternal;
    private bool? _IsObsolete;
    private bool? _IsSingleton;
    private String _Name;
    private String _Namespace;
    private String _ObsolescenceReason;
    private String _Summary;
    private String _Type;

    #endregion

    #region Constructor

    /// <summary>
    /// Default constructor.
    /// </summary>
    public Entity() 
    {
      // Initialize property mapping
      propertyMapping = new Dictionary<string, string>()
      {
        { "Aliases", "Metadata.Entity.Aliases" },
        { "BaseType", "Metadata.Entity.BaseType" },
        { "CanCreate", "Metadata.Entity.CanCreate" },
        { "CanDelete", "Metadata.Entity.CanDelete" },
        { "CanInvoke", "Metadata.Entity.CanInvoke" },
        { "CanRead", "Metadata.Entity.CanRead" },
        { "CanUpdate", "Metadata.Entity.CanUpdate" },
        { "Description", "Metadata.Entity.Description" },
        { "DisplayName", "Metadata.Entity.DisplayName" },
        { "DisplayNamePlural", "Metadata.Entity.DisplayNamePlural" },
        { "Events", "Metadata.Entity.Events" },
        { "Federate", "Metadata.Entity.Federate" },
        { "FullName", "Metadata.Entity.FullName" },
        { "InstanceType", "Metadata.Entity.InstanceType" },
        { "IsAbstract", "Metadata.Entity.IsAbstract" },
        { "IsDynamic", "Metadata.Entity.IsDynamic" },
        { "IsFederated", "Metadata.Entity.IsFederated" },
        { "IsInternal", "Metadata.Entity.IsInternal" },
        { "IsObsolete", "Metadata.Entity.IsObsolete" },
        { "IsSingleton", "Metadata.Entity.IsSingleton" },
        { "Name", "Metadata.Entity.Name" },
        { "Namespace", "Metadata.Entity.Namespace" },
        { "ObsolescenceReason", "Metadata.Entity.ObsolescenceReason" },
        { "Summary", "Metadata.Entity.Summary" },
        { "Type", "Metadata.Entity.Type" },
      };
    }

    #endregion

    #region Properties

    /// <summary>
    /// [Obsolete] makes every use of Aliases in code raise a compiler warning. The property still
    /// has a mapping entry and a setter that calls SetValue, like the others.
    /// </summary>
    [Property("Aliases")][Obsolete]
    public String[] Aliases
    {
      get => _Aliases;
      // The getter reads only the field, so both steps are needed. SetValue is given the new value
      // before the field changes; dropping the assignment would leave Aliases reading the old
      // value after SetValue was told of the new one.
      set { SetValue(nameof(Aliases), value); _Aliases = value; }
    }

    [Property("BaseType")]
    public String BaseType
    {
      get => _BaseType;
      set { SetValue(nameof(BaseType), value); _BaseType = value; }
    }

    /// <summary>
    /// Indicates whether the entity supports the Create operation (instance method).
    /// </summary>
    [Property("CanCreate")]
    public bool? CanCreate
    {
      get => _CanCreate;
      set { SetValue(nameof(CanCreate), value); _CanCreate = value; }
    }

    /// <summary>
    /// Indicates whether the entity supports the Delete operation (instance and bulk method).
    /// </summary>
    [Property("CanDelete")]
    public bool? CanDelete
    {
      get => _CanDelete;
      set { SetValue(nameof(CanDelete), value); _CanDelete = value; }
    }

    /// <summary>
    /// Indicates whether the entity supports invoking an action (instance method).
    /// </summary>
    [Property("CanInvoke")]
    public bool? CanInvoke
    {
      get => _CanInvoke;
      set { SetValue(nameof(CanInvoke), value); _CanInvoke = value; }
    }

    /// <summary>
    /// Indicates whether the entity supports the Read operation (instance method).
    /// </summary>
    [Property("CanRead")]
    public bool? CanRead
    {
      get => _CanRead;
      set { SetValue(nameof(CanRead), value); _CanRead = value; }
    }

    /// <summary>
    /// Indicates whether the entity supports the Update operation (instance method).
    /// </summary>
    [Property("CanUpdate")]
    public bool? CanUpdate
    {
      get => _CanUpdate;
      set { SetValue(nameof(CanUpdate), value); _CanUpdate = value; }
    }

    /// <summary>
    /// A Unicode display string for plural instances of the entity for declarative rendering to a user. 
    /// When present, declarative rendering should be localized using a SWIS server directive.
    /// </summary>
    /// <remarks>
    /// E.g. entity named “Namespace” has DisplayNamePlural set to “Namespaces”
    /// </remarks>
    [Property("DisplayNamePlural")]
    public String DisplayNamePlural
    {
      get => _DisplayNamePlural;
      set { SetValue(nameof(DisplayNamePlural), value); _DisplayNamePlural = value; }
    }

    /// <summary>
    /// The comma-separated list of events defined for the entity.
    /// </summary>
    /// <remarks>
    /// E.g. Events for the entity Metadata.EntityArgument are \"Refresh\" and \"Changed\".
    /// </remarks>
    [Property("Events")]
    public String Events
    {
      get => _Events;
      set { SetValue(nameof(Events), value); _Events = value; }
    }

    [Property("Federate")]
    public bool? Federate
    {
      get => _Federate;
      set { SetValue(nameof(Federate), value); _Federate = value; }
    }

    /// <summary>
    /// The fully-qualified name of an entity comprising its namespace and name. 
    /// This text may appear in SWIS queries, views and other UI declarative markup. 
    /// The text is not for display purposes - it is an ID. 
    /// </summary>
    /// <remarks>
    /// E.g. \"System.LicenseInformation\"
    /// </remarks>
    [Property("FullName", Key = true)]
    public String FullName
    {
      // FullName is the only property in this class marked Key.
      get => _FullName;
      set { SetValue(nameof(FullName), value); _FullName = value; }
    }

    /// <summary>
    /// Indicates whether the entity is abstract.  Abstract entities cannot be instantiated to new objects.
    /// </summary>
    /// <remarks>
    /// E.g. for Orion.Node entity this property is not set (node can be added),
    /// but for Orion.NPM.Interfaces entity this property is set to true (interface cannot be added separately, but can be added through node).
    /// </remarks>
    [Property("IsAbstract")]
    public bool? IsAbstract
    {
      get => _IsAbstract;
      set { SetValue(nameof(IsAbstract), value); _IsAbstract = value; }
    }

    [Property("IsDynamic")]
    public bool? IsDynamic
    {
      get => _IsDynamic;
      set { SetValue(nameof(IsDynamic), value); _IsDynamic = value; }
    }

    [Property("IsFederated")]
    public bool? IsFederated
    {
      get => _IsFederated;
      set { SetValue(nameof(IsFederated), value); _IsFederated = value; }
    }

    [Property("IsInternal")]
    public bool? IsInternal
    {
      get => _IsInternal;
      set { SetValue(nameof(IsInternal), value); _IsInternal = value; }
    }

    [Property("IsObsolete")]
    public bool? IsObsolete
    {
      get => _IsObsolete;
      set { SetValue(nameof(IsObsolete), value); _IsObsolete = value; }
    }

    [Property("IsSingleton")]
    public bool? IsSingleton
    {
      get => _IsSingleton;
      set { SetValue(nameof(IsSingleton), value); _IsSingleton = value; }
    }

    /// <summary>
    /// The simple Unicode name of the entity. E.g. \"Entity\".
    /// </summary>
    [Property("Name")]
    public String Name
    {
      get => _Name;
      set { SetValue(nameof(Name), value); _Name = value; }
    }

    [Property("Namespace")]
    public String Namespace
    {
      get => _Namespace;
      set { SetValue(nameof(Namespace), value); _Namespace = value; }
    }

    /// <summary>
    /// When IsObsolete is true, reason why it is obsolete and the suggested replacement, if any.
    /// </summary>
    [Property("ObsolescenceReason")]
    public String ObsolescenceReason
    {
      get => _ObsolescenceReason;
      set { SetValue(nameof(ObsolescenceReason), value); _ObsolescenceReason = value; }
    }

    /// <summary>
    /// A Unicode display string that REQUIRES localization and describes the entity for declarative rendering to a user. 
    /// The string is empty if an appropriate translation could not be found in the SWIS server (a warning will also be emitted to the web service log). 
    /// </summary>
    [Property("Summary")]
    public String Summary
    {
      get => _Summary;
      set { SetValue(nameof(Summary), value); _Summary = value; }
    }

    /// <summary>
    /// Indicates the type of entity.  Possible values are “Content”, “Static” or “Rowset”.
    /// </summary>
    [Property("Type")]
    public String Type
    {
      get => _Type;
      set { SetValue(nameof(Type), value); _Type = value; }
    }

    #endregion

    #region Antecedents (Many-one)

    /// <summary>
    /// Assigned only by GetAntecedents; nothing else in this class writes it.
    /// </summary>
    private List<object> _Antecedents;

    /// <summary>
    /// Navigation properties are plain auto-properties: unlike the scalar properties above, they
    /// never call SetValue.
    /// </summary>
    [Property("Antecedents",NavigationProperty=true)]
    public Relationship Antecedents { get; set; }
    
    [Property("AssociatedAntecedents",NavigationPropertyCollection=true)]
    public List<Relationship> AssociatedAntecedents => CastCollection<Relationship>(_Antecedents)?.ToList();

    /// <summary>
    /// Loads 'AssociatedAntecedents'.
    /// </summary>
    /// <param name="ctx">SWIS context</param>
    /// <returns>AssociatedAntecedents</returns>
    public List<Relationship> GetAntecedents(SwisContext ctx)
    {
      if (ctx == null) throw new ArgumentNullException(nameof(ctx));
      // An empty Uri is rejected as well as a null one, before any query is built. The exception
      // names Uri even though it is a property, not a parameter.
      if (string.IsNullOrEmpty(Uri)) throw new ArgumentNullException(nameof(Uri));
      // Antecedents are the relationships whose Target is this entity; GetDependents matches on
      // Source instead, so swapping the two reverses the direction. ToList runs the query at once,
      // so every call goes to the service again.
      var entry = ctx.Entity<Relationship>().Where(p => p.Target.Uri == Uri).ToList();
      // The cache is replaced, never merged, so a second call drops the earlier result. The caller
      // gets the typed list while the field keeps an object list for AssociatedAntecedents.
      _Antecedents = CastCollection<object>(entry);
      return entry;
    }
    #endregion

    #region Arguments (Many-one)

    private List<object> _Arguments;

    [Property("Arguments",NavigationProperty=true)]
    public EntityArgument Arguments { get; set; }
    
    [Property("AssociatedArguments",NavigationPropertyCollection=true)]
    public List<EntityArgument> AssociatedArguments => CastCollection<EntityArgument>(_Arguments)?.ToList();

    /// <summary>
    /// Loads 'AssociatedArguments'.
    /// </summary>
    /// <param name="ctx">SWIS context</param>
    /// <returns>AssociatedArguments</returns>
    public List<EntityArgument> GetArguments(SwisContext ctx)
    {
      if (ctx == null) throw new ArgumentNullException(nameof(ctx));
      if (string.IsNullOrEmpty(Uri)) throw new ArgumentNullException(nameof(Uri));
      // Arguments, aliases, metadata, properties and verbs all match on the record's Entity link.
      // The same Uri check, replace-not-merge cache and fresh query on every call apply to each of
      // them.
      var entry = ctx.Entity<EntityArgument>().Where(p => p.Entity.Uri == Uri).ToList();
      _Arguments = CastCollection<object>(entry);
      return entry;
    }
    #endregion

    #region Dependents (Many-one)

    private List<object> _Dependents;

    [Property("Dependents",NavigationProperty=true)]
    public Relationship Dependents { get; set; }
    
    [Property("AssociatedDependents",NavigationPropertyCollection=true)]
    public List<Relationship> AssociatedDependents => CastCollection<Relationship>(_Dependents)?.ToList();

    /// <summary>
    /// Loads 'AssociatedDependents'.
    /// </summary>
    /// <param name="ctx">SWIS context</param>
    /// <returns>AssociatedDependents</returns>
    public List<Relationship> GetDependents(SwisContext ctx)
    {
      if (ctx == null) throw new ArgumentNullException(nameof(ctx));
      if (string.IsNullOrEmpty(Uri)) throw new ArgumentNullException(nameof(Uri));
      // Dependents match on Source, the mirror of GetAntecedents, which matches on Target.
      var entry = ctx.Entity<Relationship>().Where(p => p.Source.Uri == Uri).ToList();
      _Dependents = CastCollection<object>(entry);
      return entry;
    }
    #endregion

    #region EntityAliases (Many-one)

    private List<object> _EntityAliases;

    [Property("EntityAliases",NavigationProperty=true)]
    public EntityAlias EntityAliases { get; set; }
    
    [Property("AssociatedEntityAliases",NavigationPropertyCollection=true)]
    public List<EntityAlias> AssociatedEntityAliases => CastCollection<EntityAlias>(_EntityAliases)?.ToList();

    /// <summary>
    /// Loads 'AssociatedEntityAliases'.
    /// </summary>
    /// <param name="ctx">SWIS context</param>
    /// <returns>AssociatedEntityAliases</returns>
    public List<EntityAlias> GetEntityAliases(SwisContext ctx)
    {
      if (ctx == null) throw new ArgumentNullException(nameof(ctx));
      if (string.IsNullOrEmpty(Uri)) throw new ArgumentNullException(nameof(Uri));
      var entry = ctx.Entity<EntityAlias>().Where(p => p.Entity.Uri == Uri).ToList();
      _EntityAliases = CastCollection<object>(entry);
      return entry;
    }
    #endregion

    #region Metadata (Many-one)

    private List<object> _Metadata;

    [Property("Metadata",NavigationProperty=true)]
    public EntityMetadata Metadata { get; set; }
    
    [Property("AssociatedMetadata",NavigationPropertyCollection=true)]
    public List<EntityMetadata> AssociatedMetadata => CastCollection<EntityMetadata>(_Metadata)?.ToList();

    /// <summary>
    /// Loads 'AssociatedMetadata'.
    /// </summary>
    /// <param name="ctx">SWIS context</param>
    /// <returns>AssociatedMetadata</returns>
    public List<EntityMetadata> GetMetadata(SwisContext ctx)
    {
      if (ctx == null) throw new ArgumentNullException(nameof(ctx));
      if (string.IsNullOrEmpty(Uri)) throw new ArgumentNullException(nameof(Uri));
      var entry = ctx.Entity<EntityMetadata>().Where(p => p.Entity.Uri == Uri).ToList();
      _Metadata = CastCollection<object>(entry);
      return entry;
    }
    #endregion

    #region Properties (Many-one)

    private List<object> _Properties;

    [Property("Properties",NavigationProperty=true)]
    public Property Properties { get; set; }
    
    [Property("AssociatedProperties",NavigationPropertyCollection=true)]
    public List<Property> AssociatedProperties => CastCollection<Property>(_Properties)?.ToList();

    /// <summary>
    /// Loads 'AssociatedProperties'.
    /// </summary>
    /// <param name="ctx">SWIS context</param>
    /// <returns>AssociatedProperties</returns>
    public List<Property> GetProperties(SwisContext ctx)
    {
      if (ctx == null) throw new ArgumentNullException(nameof(ctx));
      if (string.IsNullOrEmpty(Uri)) throw new ArgumentNullException(nameof(Uri));
      var entry = ctx.Entity<Property>().Where(p => p.Entity.Uri == Uri).ToList();
      _Properties = CastCollection<object>(entry);
      return entry;
    }
    #endregion

    #region Verbs (Many-one)

    private List<object> _Verbs;

    [Property("Verbs",NavigationProperty=true)]
    public Verb Verbs { get; set; }
    
    [Property("AssociatedVerbs",NavigationPropertyCollection=true)]
    public List<Verb> AssociatedVerbs => CastCollection<Verb>(_Verbs)?.ToList();

    /// <summary>
    /// Loads 'AssociatedVerbs'.
    /// </summary>
    /// <param name="ctx">SWIS context</param>
    /// <returns>AssociatedVerbs</returns>
    public List<Verb> GetVerbs(SwisContext ctx)
    {
      if (ctx == null) throw new ArgumentNullException(nameof(ctx));
      if (string.IsNullOrEmpty(Uri)) throw new ArgumentNullException(nameof(Uri));
      var entry = ctx.Entity<Verb>().Where(p => p.Entity.Uri == Uri).ToList();
      _Verbs = CastCollection<object>(entry);
      return entry;
    }
    #endregion
    #region Invokes
    
    public static T GetAliases<T>(SwisContext db, params object[] parameters)
    {
      // The operation is called by entity name, not on an instance, so no Uri is needed. The
      // parameters go through as given; a call with none passes an empty array.
      return Invoke<T>(db, "Metadata.Entity", "GetAliases", parameters);
    }

    public static void GetAliases(SwisContext db, params object[] parameters)
    {
      // Same call as above with the result discarded; T is object, so no conversion of the result
      // is asked for.
      Invoke<object>(db, "Metadata.Entity", "GetAliases", parameters);
    }

    public static T GetSchemaLoadTime<T>(SwisContext db, params object[] parameters)
    {
      // Static like GetAliases; the parameters are forwarded as given.
      return Invoke<T>(db, "Metadata.Entity", "GetSchemaLoadTime", parameters);
    }

    public static void GetSchemaLoadTime(SwisContext db, params object[] parameters)
    {
      // Result discarded, as in the void GetAliases.
      Invoke<object>(db, "Metadata.Entity", "GetSchemaLoadTime", parameters);
    }

    #endregion

    #region CRUD Methods
    /// <summary>
    /// Creates the specified entity in the <see cref="SwisContext"/>
    /// specified by the <paramref name="db"/> argument.
    /// </summary>
    /// <param name="db">The <see cref="SwisContext"/> to use.</param>
    /// <param name="entityToCreate">The <see cref="ValteMex.InformationService.Linq.Plugins.Core.Metadata.Entity"/> to create.</param>
    /// <returns>The created entity</returns>
    public static Entity Create(SwisContext db, Entity entityToCreate) 
    {
      // The literal "Metadata.Entity" must stay equal to the name in the [Entity] attribute on
      // this class. Create and the Invoke helpers repeat it rather than reading the attribute.
      return Create<Entity>(db, "Metadata.Entity", entityToCreate);
    }

    /// <summary>
    /// Creates a '<see cref="Entity"/>' entity with the current data.
    /// </summary>
    /// <param name="db">The <see cref="SwisContext"/> to use.</param>
    /// <returns>The created entity</returns>
    public Entity Create(SwisContext db) 
    {
      // Sends this instance; the created entity comes back as the return value, and no field of
      // this instance is assigned here.
      return Create<Entity>(db, "Metadata.Entity", this);
    }

    /// <summary>
    /// Reads an '<see cref="Entity"/>' entity from the database table.
    /// </summary>
    /// <param name="db">The <see cref="SwisContext"/> to use.</param>
    /// <param name="Uri">Uri of '<see cref="Entity"/>' entity to read</param>
    /// <returns>The '<see cref="Entity"/>' entity that matches the specified keys</returns>
    public static Entity Read(SwisContext db, string Uri)
    {
      // The parameter Uri hides the inherited Uri property, so inside this static method the name
      // means the argument.
      return Read<Entity>(db, Uri);
    }

    /// <summary>
    /// Reads an '<see cref="Entity"/>' entity from the database table.
    /// </summary>
    /// <param name="db">The <see cref="SwisContext"/> to use.</param>
    /// <returns>The '<see cref="Entity"/>' entity that matches the specified keys</returns>
    public Entity Read(SwisContext db)
    {
      // Reads by this instance's own Uri and returns the result; nothing here copies the result
      // back into this instance.
      return Read<Entity>(db, Uri);
    }

    /// <summary>
    /// Updates the specified entity in the <see cref="SwisContext"/>
    /// specified by the <paramref name="db"/> argument.
    /// </summary>
    /// <param name="db">The <see cref="SwisContext"/> to use.</param>
    /// <param name="entityToUpdate">The <see cref="ValteMex.InformationService.Linq.Plugins.Core.Metadata.Entity"/> to use as source for the update.</param>
    /// <param name="propertySet">Optional property set for updated values. If unset or null, all values are updated.</param>
    public static void Update(SwisContext db, Entity entityToUpdate, string[] propertySet = null)
    {
      // The cast to object stops this call from binding to this overload. Without it the call
      // binds to this same static Update and recurses until the stack overflows. propertySet is
      // passed on unchanged, null included.
      Update(db, (object)entityToUpdate, propertySet);
    }

    /// <summary>
    /// Updates an '<see cref="Entity"/>' entity with the current data.
    /// </summary>
    /// <param name="db">The <see cref="SwisContext"/> to use.</param>
    /// <param name="propertySet">Optional property set for updated values. If unset or null, all values are updated.</param>
    public void Update(SwisContext db, string[] propertySet = null)
    {
      // With the object cast, neither Entity overload applies, so the call goes straight to the
      // object overload rather than through the static Update.
      Update(db, (object)this, propertySet);
    }

    /// <summary>
    /// Deletes the specified entity in the <see cref="SwisContext"/>
    /// specified by the <paramref name="db"/> argument.
    /// </summary>
    /// <param name="db">The <see cref="SwisContext"/> to use.</param>
    /// <param name="entityToDelete">The <see cref="ValteMex.InformationService.Linq.Plugins.Core.Metadata.Entity"/> to delete.</param>
    public static void Delete(SwisContext db, Entity entityToDelete)
    {
      // As in Update, the object cast is what keeps this call from binding to itself and never
      // returning.
      Delete(db, (object)entityToDelete);
    }

    /// <summary>
    /// Deletes all of the specified entities in the <paramref name="entitiesToDelete"/> argument
    /// from the <see cref="SwisContext"/> specified by the <paramref name="db"/> argument.
    /// </summary>
    /// <param name="db">The <see cref="SwisContext"/> containing the <paramref name="entitiesToDelete"/>.</param>
    /// <param name="entitiesToDelete">The <see cref="ValteMex.InformationService.Linq.Plugins.Core.Metadata.Entity"/> entities to delete.</param>
    public static void BulkDelete(SwisContext db, Entity[] entitiesToDelete)
    {
      // The cast to object[] is a reference conversion of the same array, not a copy. It selects
      // the object[] overload instead of this one, which would otherwise call itself. A null array
      // stays null through the cast.
      BulkDelete(db, (object[])entitiesToDelete);
    }

    /// <summary>
    /// Deletes an '<see cref="Entity"/>' entity with the current data.
    /// </summary>
    /// <param name="db">The <see cref="SwisContext"/> to use.</param>
    public void Delete(SwisContext db)
    {
      // The object cast sends this instance to the object overload rather than to the static
      // Delete above.
      Delete(db, (object)this);
    }
    #endregion
  }

  /// <summary>
  /// Base entity instance for entity '<see cref="EntityAlias"/>'.
  /// Contains base property and navigation properties.
  /// </summary>
  [Entity("Metadata.EntityAlias")]
  public class EntityAlias : ValteMex.InformationService.Linq.Plugins.Core.System.Entity, ISwisEntity
  {
    #region Property Fields

    /// <summary>
    /// Mapped as in Metadata.Entity: "Alias" maps to "Metadata.EntityAlias.Alias". The keys must
    /// match the nameof strings the setters pass.
    /// </summary>
    private String _Alias;
    private String _EntityName;
    private bool? _IsInternal;
    private bool? _IsObsolete;
    private String _ObsolescenceReason;

    #endregion

    #region Constructor

    /// <summary>
    /// Default constructor.
    /// </summary>
    public EntityAlias() 
    {
      // Initialize property mapping
      propertyMapping = new Dictionary<string, string>()
      {
        { "Alias", "Metadata.EntityAlias.Alias" },
        { "EntityName", "Metadata.EntityAlias.EntityName" },
        { "IsInternal", "Metadata.EntityAlias.IsInternal" },
        { "IsObsolete", "Metadata.EntityAlias.IsObsolete" },
        { "ObsolescenceReason", "Metadata.EntityAlias.ObsolescenceReason" },
      };
    }

    #endregion

    #region Properties

    /// <summary>
    /// Alias and EntityName are both marked Key, so an alias is identified by the pair, not by
    /// Alias alone.
    /// </summary>
    [Property("Alias", Key = true)]
    public String Alias
    {
      get => _Alias;
      // SetValue gets the value before the field changes, and the getter reads only the field.
      set { SetValue(nameof(Alias), value); _Alias = value; }
    }

    [Property("EntityName", Key = true)]
    public String EntityName
    {
      get => _EntityName;
      set { SetValue(nameof(EntityName), value); _EntityName = value; }
    }

    [Property("IsInternal")]
    public bool? IsInternal
    {
      get => _IsInternal;
      set { SetValue(nameof(IsInternal), value); _IsInternal = value; }
    }

    [Property("IsObsolete")]
    public bool? IsObsolete
    {
      get => _IsObsolete;
      set { SetValue(nameof(IsObsolete), value); _IsObsolete = value; }
    }

    [Property("ObsolescenceReason")]
    public String ObsolescenceReason
    {
      get => _ObsolescenceReason;
      set { SetValue(nameof(ObsolescenceReason), value); _ObsolescenceReason = value; }
    }

    #endregion

    #region Entity (Many-one)

    private List<object> _Entity;

    /// <summary>
    /// The property shares its name with the type Metadata.Entity; in type positions such as
    /// ctx.Entity&lt;Entity&gt;() below, the name still means the type.
    /// </summary>
    [Property("Entity",NavigationProperty=true)]
    public Entity Entity { get; set; }
    
    [Property("AssociatedEntity",NavigationPropertyCollection=true)]
    public List<Entity> AssociatedEntity => CastCollection<Entity>(_Entity)?.ToList();

    /// <summary>
    /// Loads 'AssociatedEntity'.
    /// </summary>
    /// <param name="ctx">SWIS context</param>
    /// <returns>AssociatedEntity</returns>
    public List<Entity> GetEntity(SwisContext ctx)
    {
      if (ctx == null) throw new ArgumentNullException(nameof(ctx));
      if (string.IsNullOrEmpty(Uri)) throw new ArgumentNullException(nameof(Uri));
      // Finds the entity whose EntityAliases link points at this alias. The result is a list even
      // though the navigation property Entity holds a single value.
      var entry = ctx.Entity<Entity>().Where(p => p.EntityAliases.Uri == Uri).ToList();
      // Replaces any earlier result; AssociatedEntity reads this field.
      _Entity = CastCollection<object>(entry);
      return entry;
    }
    #endregion
    #region CRUD Methods
    /// <summary>
    /// Creates the specified entity in the <see cref="SwisContext"/>
    /// specified by the <paramref name="db"/> argument.
    /// </summary>
    /// <param name="db">The <see cref="SwisContext"/> to use.</param>
    /// <param name="entityToCreate">The <see cref="ValteMex.InformationService.Linq.Plugins.Core.Metadata.EntityAlias"/> to create.</param>
    /// <returns>The created entity</returns>
    public static EntityAlias Create(SwisContext db, EntityAlias entityToCreate) 
    {
      // "Metadata.EntityAlias" must stay equal to the name in this class's [Entity] attribute.
      return Create<EntityAlias>(db, "Metadata.EntityAlias", entityToCreate);
    }

    /// <summary>
    /// Creates a '<see cref="EntityAlias"/>' entity with the current data.
    /// </summary>
    /// <param name="db">The <see cref="SwisContext"/> to use.</param>
    /// <returns>The created entity</returns>
    public EntityAlias Create(SwisContext db) 
    {
      // Returns the created entity; this instance is not changed here.
      return Create<EntityAlias>(db, "Metadata.EntityAlias", this);
    }

    /// <summary>
    /// Reads an '<see cref="EntityAlias"/>' entity from the database table.
    /// </summary>
    /// <param name="db">The <see cref="SwisContext"/> to use.</param>
    /// <param name="Uri">Uri of '<see cref="EntityAlias"/>' entity to read</param>
    /// <returns>The '<see cref="EntityAlias"/>' entity that matches the specified keys</returns>
    public static EntityAlias Read(SwisContext db, string Uri)
    {
      // The parameter Uri hides the inherited property inside this static method.
      return Read<EntityAlias>(db, Uri);
    }

    /// <summary>
    /// Reads an '<see cref="EntityAlias"/>' entity from the database table.
    /// </summary>
    /// <param name="db">The <see cref="SwisContext"/> to use.</param>
    /// <returns>The '<see cref="EntityAlias"/>' entity that matches the specified keys</returns>
    public EntityAlias Read(SwisContext db)
    {
      // Reads by this instance's Uri and only returns the result.
      return Read<EntityAlias>(db, Uri);
    }

    /// <summary>
    /// Updates the specified entity in the <see cref="SwisContext"/>
    /// specified by the <paramref name="db"/> argument.
    /// </summary>
    /// <param name="db">The <see cref="SwisContext"/> to use.</param>
    /// <param name="entityToUpdate">The <see cref="ValteMex.InformationService.Linq.Plugins.Core.Metadata.EntityAlias"/> to use as source for the update.</param>
    /// <param name="propertySet">Optional property set for updated values. If unset or null, all values are updated.</param>
    public static void Update(SwisContext db, EntityAlias entityToUpdate, string[] propertySet = null)
    {
      // Without the object cast this call would bind to itself and recurse until the stack
      // overflows.
      Update(db, (object)entityToUpdate, propertySet);
    }

    /// <summary>
    /// Updates an '<see cref="EntityAlias"/>' entity with the current data.
    /// </summary>
    /// <param name="db">The <see cref="SwisContext"/> to use.</param>
    /// <param name="propertySet">Optional property set for updated values. If unset or null, all values are updated.</param>
    public void Update(SwisContext db, string[] propertySet = null)
    {
      // The object cast skips both EntityAlias overloads.
      Update(db, (object)this, propertySet);
    }

    /// <summary>
    /// Deletes the specified entity in the <see cref="SwisContext"/>
    /// specified by the <paramref name="db"/> argument.
    /// </summary>
    /// <param name="db">The <see cref="SwisContext"/> to use.</param>
    /// <param name="entityToDelete">The <see cref="ValteMex.InformationService.Linq.Plugins.Core.Metadata.EntityAlias"/> to delete.</param>
    public static void Delete(SwisContext db, EntityAlias entityToDelete)
    {
      // The object cast keeps this call from binding to itself.
      Delete(db, (object)entityToDelete);
    }

    /// <summary>
    /// Deletes all of the specified entities in the <paramref name="entitiesToDelete"/> argument
    /// from the <see cref="SwisContext"/> specified by the <paramref name="db"/> argument.
    /// </summary>
    /// <param name="db">The <see cref="SwisContext"/> containing the <paramref name="entitiesToDelete"/>.</param>
    /// <param name="entitiesToDelete">The <see cref="ValteMex.InformationService.Linq.Plugins.Core.Metadata.EntityAlias"/> entities to delete.</param>
    public static void BulkDelete(SwisContext db, EntityAlias[] entitiesToDelete)
    {
      // Same array, reference conversion; the cast also keeps the call from binding to this
      // overload.
      BulkDelete(db, (object[])entitiesToDelete);
    }

    /// <summary>
    /// Deletes an '<see cref="EntityAlias"/>' entity with the current data.
    /// </summary>
    /// <param name="db">The <see cref="SwisContext"/> to use.</param>
    public void Delete(SwisContext db)
    {
      // The object cast sends this instance to the object overload.
      Delete(db, (object)this);
    }
    #endregion
  }

  /// <summary>
  /// Base entity instance for entity '<see cref="EntityArgument"/>'.
  /// Contains base property and navigation properties.
  /// </summary>
  [Entity("Metadata.EntityArgument")]
  public class EntityArgument : ValteMex.InformationService.Linq.Plugins.Core.System.Entity, ISwisEntity
  {
    #region Property Fields

    /// <summary>
    /// Mapped as in Metadata.Entity: "ArgumentName" maps to "Metadata.EntityArgument.ArgumentName".
    /// </summary>
    private String _ArgumentName;
    private String _ArgumentType;
    private String _EntityName;

    #endregion

    #region Constructor

    /// <summary>
    /// Default constructor.
    /// </summary>
    public EntityArgument() 
    {
      // Initialize property mapping
      propertyMapping = new Dictionary<string, string>()
      {
        { "ArgumentName", "Metadata.EntityArgument.ArgumentName" },
        { "ArgumentType", "Metadata.EntityArgument.ArgumentType" },
        { "EntityName", "Metadata.EntityArgument.EntityName" },
      };
    }

    #endregion

    #region Properties

    /// <summary>
    /// ArgumentName and EntityName together form the key, so two arguments may share a name under
    /// different entities.
    /// </summary>
    [Property("ArgumentName", Key = true)]
    public String ArgumentName
    {
      get => _ArgumentName;
      // SetValue gets the value before the field changes, and the getter reads only the field.
      set { SetValue(nameof(ArgumentName), value); _ArgumentName = value; }
    }

    [Property("ArgumentType")]
    public String ArgumentType
    {
      get => _ArgumentType;
      set { SetValue(nameof(ArgumentType), value); _ArgumentType = value; }
    }

    [Property("EntityName", Key = true)]
    public String EntityName
    {
      get => _EntityName;
      set { SetValue(nameof(EntityName), value); _EntityName = value; }
    }

    #endregion

    #region Entity (Many-one)

    private List<object> _Entity;

    [Property("Entity",NavigationProperty=true)]
    public Entity Entity { get; set; }
    
    [Property("AssociatedEntity",NavigationPropertyCollection=true)]
    public List<Entity> AssociatedEntity => CastCollection<Entity>(_Entity)?.ToList();

    /// <summary>
    /// Loads 'AssociatedEntity'.
    /// </summary>
    /// <param name="ctx">SWIS context</param>
    /// <returns>AssociatedEntity</returns>
    public List<Entity> GetEntity(SwisContext ctx)
    {
      if (ctx == null) throw new ArgumentNullException(nameof(ctx));
      if (string.IsNullOrEmpty(Uri)) throw new ArgumentNullException(nameof(Uri));
      // Finds the entity whose Arguments link points at this argument. An empty or null Uri is
      // rejected above before the query is built.
      var entry = ctx.Entity<Entity>().Where(p => p.Arguments.Uri == Uri).ToList();
      // Replaces any earlier result; AssociatedEntity reads this field.
      _Entity = CastCollection<object>(entry);
      return entry;
    }
    #endregion
    #region CRUD Methods
    /// <summary>
    /// Creates the specified entity in the <see cref="SwisContext"/>
    /// specified by the <paramref name="db"/> argument.
    /// </summary>
    /// <param name="db">The <see cref="SwisContext"/> to use.</param>
    /// <param name="entityToCreate">The <see cref="ValteMex.InformationService.Linq.Plugins.Core.Metadata.EntityArgument"/> to create.</param>
    /// <returns>The created entity</returns>
    public static EntityArgument Create(SwisContext db, EntityArgument entityToCreate) 
    {
      // "Metadata.EntityArgument" must stay equal to the name in this class's [Entity] attribute.
      return Create<EntityArgument>(db, "Metadata.EntityArgument", entityToCreate);
    }

    /// <summary>
    /// Creates a '<see cref="EntityArgument"/>' entity with the current data.
    /// </summary>
    /// <param name="db">The <see cref="SwisContext"/> to use.</param>
    /// <returns>The created entity</returns>
    public EntityArgument Create(SwisContext db) 
    {
      // Returns the created entity; this instance is not changed here.
      return Create<EntityArgument>(db, "Metadata.EntityArgument", this);
    }

    /// <summary>
    /// Reads an '<see cref="EntityArgument"/>' entity from the database table.
    /// </summary>
    /// <param name="db">The <see cref="SwisContext"/> to use.</param>
    /// <param name="Uri">Uri of '<see cref="EntityArgument"/>' entity to read</param>
    /// <returns>The '<see cref="EntityArgument"/>' entity that matches the specified keys</returns>
    public static EntityArgument Read(SwisContext db, string Uri)
    {
      // The parameter Uri hides the inherited property inside this static method.
      return Read<EntityArgument>(db, Uri);
    }

    /// <summary>
    /// Reads an '<see cref="EntityArgument"/>' entity from the database table.
    /// </summary>
    /// <param name="db">The <see cref="SwisContext"/> to use.</param>
    /// <returns>The '<see cref="EntityArgument"/>' entity that matches the specified keys</returns>
    public EntityArgument Read(SwisContext db)
    {
      // Reads by this instance's Uri and only returns the result.
      return Read<EntityArgument>(db, Uri);
    }

    /// <summary>
    /// Updates the specified entity in the <see cref="SwisContext"/>
    /// specified by the <paramref name="db"/> argument.
    /// </summary>
    /// <param name="db">The <see cref="SwisContext"/> to use.</param>
    /// <param name="entityToUpdate">The <see cref="ValteMex.InformationService.Linq.Plugins.Core.Metadata.EntityArgument"/> to use as source for the update.</param>
    /// <param name="propertySet">Optional property set for updated values. If unset or null, all values are updated.</param>
    public static void Update(SwisContext db, EntityArgument entityToUpdate, string[] propertySet = null)
    {
      // Without the object cast this call would bind to itself and recurse until the stack
      // overflows.
      Update(db, (object)entityToUpdate, propertySet);
    }

    /// <summary>
    /// Updates an '<see cref="EntityArgument"/>' entity with the current data.
    /// </summary>
    /// <param name="db">The <see cref="SwisContext"/> to use.</param>
    /// <param name="propertySet">Optional property set for updated values. If unset or null, all values are updated.</param>
    public void Update(SwisContext db, string[] propertySet = null)
    {
      // The object cast skips both EntityArgument overloads.
      Update(db, (object)this, propertySet);
    }

    /// <summary>
    /// Deletes the specified entity in the <see cref="SwisContext"/>
    /// specified by the <paramref name="db"/> argument.
    /// </summary>
    /// <param name="db">The <see cref="SwisContext"/> to use.</param>
    /// <param name="entityToDelete">The <see cref="ValteMex.InformationService.Linq.Plugins.Core.Metadata.EntityArgument"/> to delete.</param>
    public static void Delete(SwisContext db, EntityArgument entityToDelete)
    {
      // The object cast keeps this call from binding to itself.
      Delete(db, (object)entityToDelete);
    }

    /// <summary>
    /// Deletes all of the specified entities in the <paramref name="entitiesToDelete"/> argument
    /// from the <see cref="SwisContext"/> specified by the <paramref name="db"/> argument.
    /// </summary>
    /// <param name="db">The <see cref="SwisContext"/> containing the <paramref name="entitiesToDelete"/>.</param>
    /// <param name="entitiesToDelete">The <see cref="ValteMex.InformationService.Linq.Plugins.Core.Metadata.EntityArgument"/> entities to delete.</param>
    public static void BulkDelete(SwisContext db, EntityArgument[] entitiesToDelete)
    {
      // Same array, reference conversion; the cast also keeps the call from binding to this
      // overload.
      BulkDelete(db, (object[])entitiesToDelete);
    }

    /// <summary>
    /// Deletes an '<see cref="EntityArgument"/>' entity with the current data.
    /// </summary>
    /// <param name="db">The <see cref="SwisContext"/> to use.</param>
    public void Delete(SwisContext db)
    {
      // The object cast sends this instance to the object overload.
      Delete(db, (object)this);
    }
    #endregion
  }
}
