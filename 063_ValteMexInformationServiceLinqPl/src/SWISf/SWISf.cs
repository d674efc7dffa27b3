/*
 * Three entity classes, each with an Entity attribute naming its SWISf entity type, hold their
 * values in private fields. Every property setter first passes the new value to the base class
 * through SetValue under the property's own name, then stores it in the field that the getter
 * returns. Each constructor fills the inherited propertyMapping with pairs that link a property
 * name to a dbo table-and-column string, and Key = true marks the properties that identify a
 * record. The Create, Read, Update, Delete and BulkDelete methods, in static and instance forms,
 * hold no logic of their own and forward to SwisEntity along with a SwisContext.
 */
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins.Core.System;
using System;
using System.Collections.Generic;


namespace ValteMex.InformationService.Linq.Plugins.Core.SWISf
{
    /// <summary>
    /// The attribute string "SWISf.EntitySubscriptions" is repeated word for word as the type name
    /// in both Create methods below, so a rename has to change all three places together.
    /// </summary>
    [Entity("SWISf.EntitySubscriptions")]
    public class EntitySubscriptions: ValteMex.InformationService.Linq.Plugins.Core.System.Entity,ISwisEntity
    {
        private global::System.String _EntityTypeName;

        private global::System.Nullable<global::System.Int32> _InstanceSiteId;

        private global::System.Nullable<global::System.DateTime> _SubscriptionDate;

        private global::System.String _SubscriptionUri;

        /// <summary>
        /// The base constructor runs first, and then propertyMapping is replaced by a new
        /// dictionary, so each instance gets its own mapping.
        /// </summary>
        public EntitySubscriptions() : 
                base()
        {
            // Keys are property names as they are passed to SetValue, and values read as
            // schema.table.column, for example "EntityTypeName" maps to
            // dbo.FED_Subscription.EntityTypeName.
            propertyMapping = new global::System.Collections.Generic.Dictionary<string, string> {
                    {
                        "EntityTypeName",
                        "dbo.FED_Subscription.EntityTypeName"},
                    {
                        "InstanceSiteId",
                        "dbo.FED_Subscription.InstanceSiteId"},
                    {
                        "SubscriptionUri",
                        "dbo.FED_Subscription.SubscriptionUri"}};
        }

        /// <summary>
        /// EntityTypeName and InstanceSiteId both carry Key = true, so together they form the key
        /// of this entity.
        /// </summary>
        [Property("EntityTypeName", Key = true)]
        public global::System.String EntityTypeName
        {
            get
            {
                return this._EntityTypeName;
            }
            set
            {
                // SetValue is called before the field is written, so if SetValue throws, the
                // getter keeps returning the old value.
                base.SetValue("EntityTypeName", value);
                this._EntityTypeName = value;
            }
        }

        [Property("InstanceSiteId", Key = true)]
        public global::System.Nullable<global::System.Int32> InstanceSiteId
        {
            get
            {
                return this._InstanceSiteId;
            }
            set
            {
                base.SetValue("InstanceSiteId", value);
                this._InstanceSiteId = value;
            }
        }

        /// <summary>
        /// SubscriptionDate follows the same setter pattern but is not marked as a key.
        /// </summary>
        [Property("SubscriptionDate")]
        public global::System.Nullable<global::System.DateTime> SubscriptionDate
        {
            get
            {
                return this._SubscriptionDate;
            }
            set
            {
                base.SetValue("SubscriptionDate", value);
                this._SubscriptionDate = value;
            }
        }

        [Property("SubscriptionUri")]
        public global::System.String SubscriptionUri
        {
            get
            {
                return this._SubscriptionUri;
            }
            set
            {
                base.SetValue("SubscriptionUri", value);
                this._SubscriptionUri = value;
            }
        }

        // Database level create of an entity
        public static EntitySubscriptions Create(ValteMex.InformationService.Linq.SwisContext db, EntitySubscriptions entityToCreate)
        {
            // The static form sends the caller's object and returns whatever SwisEntity.Create
            // gives back, which is not necessarily the same instance that was passed in.
            return ValteMex.InformationService.Linq.SwisEntity.Create<EntitySubscriptions>(db, "SWISf.EntitySubscriptions", entityToCreate);
        }
        // Instance level create of an entity
        public EntitySubscriptions Create(ValteMex.InformationService.Linq.SwisContext db)
        {
            // The instance form passes this object along with the same type-name string as the
            // static overload.
            return ValteMex.InformationService.Linq.SwisEntity.Create<EntitySubscriptions>(db, "SWISf.EntitySubscriptions", this);
        }
        // Database level read of an entity

        public static EntitySubscriptions Read(ValteMex.InformationService.Linq.SwisContext db, string Uri)
        {
            // The parameter Uri hides the inherited member of the same name, so the static Read
            // uses the caller's string and ignores any object's Uri.
            return ValteMex.InformationService.Linq.SwisEntity.Read<EntitySubscriptions>(db, Uri);
        }

        // Instance level read of an entity
        public EntitySubscriptions Read(ValteMex.InformationService.Linq.SwisContext db)
        {
            // Uri is not declared in this class, and it is passed as a value, so it resolves to a
            // member inherited from the base Entity; this object's own Uri chooses which record is
            // read.
            return ValteMex.InformationService.Linq.SwisEntity.Read<EntitySubscriptions>(db, Uri);
        }

        // Database level update of an entity
        public static void Update(ValteMex.InformationService.Linq.SwisContext db, EntitySubscriptions entityToUpdate, string[] propertySet = null)
        {
            // propertySet defaults to null and is passed on unchanged, so any handling of a null
            // or empty set happens inside SwisEntity.Update.
            ValteMex.InformationService.Linq.SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        // Instance level update of an entity
        public void Update(ValteMex.InformationService.Linq.SwisContext db, string[] propertySet = null)
        {
            // Same as the static Update, but with this object supplied as the entity.
            ValteMex.InformationService.Linq.SwisEntity.Update(db, this, propertySet);
        }

        // Database level delete of an entity
        public static void Delete(ValteMex.InformationService.Linq.SwisContext db, EntitySubscriptions entityToDelete)
        {
            // Only the object is passed, with no type-name string, unlike Create.
            ValteMex.InformationService.Linq.SwisEntity.Delete(db, entityToDelete);
        }

        // Database level delete of an entity
        public static void BulkDelete(ValteMex.InformationService.Linq.SwisContext db, EntitySubscriptions[] entitiesToDelete)
        {
            // The whole array goes to SwisEntity.BulkDelete in a single call, and this method does
            // no per-element work of its own.
            ValteMex.InformationService.Linq.SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        // Instance level delete of an entity
        public void Delete(ValteMex.InformationService.Linq.SwisContext db)
        {
            // The instance delete forwards this object in the same way as the static Delete.
            ValteMex.InformationService.Linq.SwisEntity.Delete(db, this);
        }
    }

    /// <summary>
    /// This class follows the same pattern for "SWISf.ProviderSubscriptions", keyed by
    /// InstanceSiteId together with SubscriptionUri.
    /// </summary>
    [Entity("SWISf.ProviderSubscriptions")]
    public class ProviderSubscriptions: ValteMex.InformationService.Linq.Plugins.Core.System.Entity,ISwisEntity
    {
        private global::System.String _Description;

        private global::System.Nullable<global::System.Int32> _InstanceSiteId;

        private global::System.Nullable<global::System.DateTime> _SubscriptionDate;

        private global::System.String _SubscriptionUri;

        public ProviderSubscriptions() : 
                base()
        {
            // All four properties have an entry here, each pointing at a column of
            // dbo.FED_ProviderSubscriptions.
            propertyMapping = new global::System.Collections.Generic.Dictionary<string, string> {
                    {
                        "Description",
                        "dbo.FED_ProviderSubscriptions.Description"},
                    {
                        "InstanceSiteId",
                        "dbo.FED_ProviderSubscriptions.InstanceSiteId"},
                    {
                        "SubscriptionDate",
                        "dbo.FED_ProviderSubscriptions.SubscriptionDate"},
                    {
                        "SubscriptionUri",
                        "dbo.FED_ProviderSubscriptions.SubscriptionUri"}};
        }

        /// <summary>
        /// Description is a plain, non-key string whose setter first reports through SetValue and
        /// then stores the value.
        /// </summary>
        [Property("Description")]
        public global::System.String Description
        {
            get
            {
                return this._Description;
            }
            set
            {
                base.SetValue("Description", value);
                this._Description = value;
            }
        }

        /// <summary>
        /// InstanceSiteId is one of the two key properties of this class.
        /// </summary>
        [Property("InstanceSiteId", Key = true)]
        public global::System.Nullable<global::System.Int32> InstanceSiteId
        {
            get
            {
                return this._InstanceSiteId;
            }
            set
            {
                base.SetValue("InstanceSiteId", value);
                this._InstanceSiteId = value;
            }
        }

        [Property("SubscriptionDate")]
        public global::System.Nullable<global::System.DateTime> SubscriptionDate
        {
            get
            {
                return this._SubscriptionDate;
            }
            set
            {
                base.SetValue("SubscriptionDate", value);
                this._SubscriptionDate = value;
            }
        }

        /// <summary>
        /// Unlike in EntitySubscriptions, SubscriptionUri is a key here, and EntityTypeName does
        /// not appear at all.
        /// </summary>
        [Property("SubscriptionUri", Key = true)]
        public global::System.String SubscriptionUri
        {
            get
            {
                return this._SubscriptionUri;
            }
            set
            {
                base.SetValue("SubscriptionUri", value);
                this._SubscriptionUri = value;
            }
        }

        // Database level create of an entity
        public static ProviderSubscriptions Create(ValteMex.InformationService.Linq.SwisContext db, ProviderSubscriptions entityToCreate)
        {
            // The type name passed here must stay equal to the string in this class's Entity
            // attribute.
            return ValteMex.InformationService.Linq.SwisEntity.Create<ProviderSubscriptions>(db, "SWISf.ProviderSubscriptions", entityToCreate);
        }
        // Instance level create of an entity
        public ProviderSubscriptions Create(ValteMex.InformationService.Linq.SwisContext db)
        {
            // The instance Create forwards this object with the same type name.
            return ValteMex.InformationService.Linq.SwisEntity.Create<ProviderSubscriptions>(db, "SWISf.ProviderSubscriptions", this);
        }
        // Database level read of an entity

        public static ProviderSubscriptions Read(ValteMex.InformationService.Linq.SwisContext db, string Uri)
        {
            // The caller's Uri string selects the record, and the type argument fixes the result
            // type to ProviderSubscriptions.
            return ValteMex.InformationService.Linq.SwisEntity.Read<ProviderSubscriptions>(db, Uri);
        }

        // Instance level read of an entity
        public ProviderSubscriptions Read(ValteMex.InformationService.Linq.SwisContext db)
        {
            // The instance Read uses the inherited Uri of this object, so it only reads the
            // intended record once that value has been set.
            return ValteMex.InformationService.Linq.SwisEntity.Read<ProviderSubscriptions>(db, Uri);
        }

        // Database level update of an entity
        public static void Update(ValteMex.InformationService.Linq.SwisContext db, ProviderSubscriptions entityToUpdate, string[] propertySet = null)
        {
            // The propertySet argument, null by default, is forwarded unchanged.
            ValteMex.InformationService.Linq.SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        // Instance level update of an entity
        public void Update(ValteMex.InformationService.Linq.SwisContext db, string[] propertySet = null)
        {
            // The instance Update forwards this object together with the optional propertySet.
            ValteMex.InformationService.Linq.SwisEntity.Update(db, this, propertySet);
        }

        // Database level delete of an entity
        public static void Delete(ValteMex.InformationService.Linq.SwisContext db, ProviderSubscriptions entityToDelete)
        {
            // The static Delete forwards the given object to SwisEntity.Delete.
            ValteMex.InformationService.Linq.SwisEntity.Delete(db, entityToDelete);
        }

        // Database level delete of an entity
        public static void BulkDelete(ValteMex.InformationService.Linq.SwisContext db, ProviderSubscriptions[] entitiesToDelete)
        {
            // The array is forwarded as it is, and this method does no checks of its own.
            ValteMex.InformationService.Linq.SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        // Instance level delete of an entity
        public void Delete(ValteMex.InformationService.Linq.SwisContext db)
        {
            // The instance Delete forwards this object.
            ValteMex.InformationService.Linq.SwisEntity.Delete(db, this);
        }
    }

    /// <summary>
    /// This class follows the same pattern for "SWISf.RemoteSWIS", where InstanceSiteId is the only
    /// property marked as a key.
    /// </summary>
    [Entity("SWISf.RemoteSWIS")]
    public class RemoteSWIS: ValteMex.InformationService.Linq.Plugins.Core.System.Entity,ISwisEntity
    {
        /// <summary>
        /// The two Boolean fields are nullable, so null is kept apart from false right through to
        /// SetValue.
        /// </summary>
        private global::System.Nullable<global::System.Boolean> _AlwaysIncludeEntities;

        private global::System.Nullable<global::System.Boolean> _Enabled;

        private global::System.Nullable<global::System.Int32> _InstanceSiteId;

        private global::System.String _SwisUri;

        private global::System.String _Tag;

        public RemoteSWIS() : 
                base()
        {
            // The mapping uses a different name on each side for one pair: the property SwisUri
            // maps to the column dbo.FED_RemoteInformationServices.Uri, while the other four
            // properties keep the same name on both sides.
            propertyMapping = new global::System.Collections.Generic.Dictionary<string, string> {
                    {
                        "AlwaysIncludeEntities",
                        "dbo.FED_RemoteInformationServices.AlwaysIncludeEntities"},
                    {
                        "Enabled",
                        "dbo.FED_RemoteInformationServices.Enabled"},
                    {
                        "InstanceSiteId",
                        "dbo.FED_RemoteInformationServices.InstanceSiteId"},
                    {
                        "SwisUri",
                        "dbo.FED_RemoteInformationServices.Uri"},
                    {
                        "Tag",
                        "dbo.FED_RemoteInformationServices.Tag"}};
        }

        [Property("AlwaysIncludeEntities")]
        public global::System.Nullable<global::System.Boolean> AlwaysIncludeEntities
        {
            get
            {
                return this._AlwaysIncludeEntities;
            }
            set
            {
                base.SetValue("AlwaysIncludeEntities", value);
                this._AlwaysIncludeEntities = value;
            }
        }

        [Property("Enabled")]
        public global::System.Nullable<global::System.Boolean> Enabled
        {
            get
            {
                return this._Enabled;
            }
            set
            {
                base.SetValue("Enabled", value);
                this._Enabled = value;
            }
        }

        /// <summary>
        /// Only this property carries Key = true in RemoteSWIS.
        /// </summary>
        [Property("InstanceSiteId", Key = true)]
        public global::System.Nullable<global::System.Int32> InstanceSiteId
        {
            get
            {
                return this._InstanceSiteId;
            }
            set
            {
                base.SetValue("InstanceSiteId", value);
                this._InstanceSiteId = value;
            }
        }

        /// <summary>
        /// SwisUri is a separate member from the inherited Uri that the instance Read uses, so
        /// setting SwisUri does not change which record Read fetches.
        /// </summary>
        [Property("SwisUri")]
        public global::System.String SwisUri
        {
            get
            {
                return this._SwisUri;
            }
            set
            {
                // SetValue receives the property name "SwisUri", not the column name, and
                // propertyMapping links that name to the Uri column.
                base.SetValue("SwisUri", value);
                this._SwisUri = value;
            }
        }

        [Property("Tag")]
        public global::System.String Tag
        {
            get
            {
                return this._Tag;
            }
            set
            {
                base.SetValue("Tag", value);
                this._Tag = value;
            }
        }

        // Database level create of an entity
        public static RemoteSWIS Create(ValteMex.InformationService.Linq.SwisContext db, RemoteSWIS entityToCreate)
        {
            // The type name "SWISf.RemoteSWIS" must match the Entity attribute on this class.
            return ValteMex.InformationService.Linq.SwisEntity.Create<RemoteSWIS>(db, "SWISf.RemoteSWIS", entityToCreate);
        }
        // Instance level create of an entity
        public RemoteSWIS Create(ValteMex.InformationService.Linq.SwisContext db)
        {
            // The instance Create forwards this object with the same type name.
            return ValteMex.InformationService.Linq.SwisEntity.Create<RemoteSWIS>(db, "SWISf.RemoteSWIS", this);
        }
        // Database level read of an entity

        public static RemoteSWIS Read(ValteMex.InformationService.Linq.SwisContext db, string Uri)
        {
            // The Uri parameter hides the inherited member, so only the caller's string is used.
            return ValteMex.InformationService.Linq.SwisEntity.Read<RemoteSWIS>(db, Uri);
        }

        // Instance level read of an entity
        public RemoteSWIS Read(ValteMex.InformationService.Linq.SwisContext db)
        {
            // This passes the inherited Uri of this object, not SwisUri.
            return ValteMex.InformationService.Linq.SwisEntity.Read<RemoteSWIS>(db, Uri);
        }

        // Database level update of an entity
        public static void Update(ValteMex.InformationService.Linq.SwisContext db, RemoteSWIS entityToUpdate, string[] propertySet = null)
        {
            // The propertySet argument is forwarded as given, with null as its default.
            ValteMex.InformationService.Linq.SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        // Instance level update of an entity
        public void Update(ValteMex.InformationService.Linq.SwisContext db, string[] propertySet = null)
        {
            // The instance Update forwards this object.
            ValteMex.InformationService.Linq.SwisEntity.Update(db, this, propertySet);
        }

        // Database level delete of an entity
        public static void Delete(ValteMex.InformationService.Linq.SwisContext db, RemoteSWIS entityToDelete)
        {
            // The static Delete forwards the given object to SwisEntity.Delete.
            ValteMex.InformationService.Linq.SwisEntity.Delete(db, entityToDelete);
        }

        // Database level delete of an entity
        public static void BulkDelete(ValteMex.InformationService.Linq.SwisContext db, RemoteSWIS[] entitiesToDelete)
        {
            // The whole array goes to SwisEntity.BulkDelete in a single call.
            ValteMex.InformationService.Linq.SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        // Instance level delete of an entity
        public void Delete(ValteMex.InformationService.Linq.SwisContext db)
        {
            // The instance Delete forwards this object, which ends the same set of CRUD forwarders
            // that each class provides.
            ValteMex.InformationService.Linq.SwisEntity.Delete(db, this);
        }
    }
}
