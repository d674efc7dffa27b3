/*
 * Holds the fields of the "System.Subscription" entity, from Binding, EndpointAddress and Query to
 * FailedDeliveryAttempts, LastSuccessfulDelivery and Version; a nullable Guid Id is marked as the
 * key. Each property setter reports the change through the inherited SetValue under its own name
 * before writing the backing field. The constructor fills a map from short names to names
 * qualified by System.Subscription. Create and Read call the generic base methods with this class
 * as T. The instance Update and Delete forward this to the static overloads in the class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ValteMex.InformationService.Linq;

namespace ValteMex.InformationService.Linq.Plugins.Core.System
{
    [EntityAttribute("System.Subscription")]
    public class Subscription : Entity, ISwisEntity
    {
		private string _Binding;
		private string _CredentialType;
		private string _DataFormat;
		private string _EndpointAddress;
		/// <summary>
		/// Nullable count; this class never changes it on its own, and only the setter writes it.
		/// </summary>
		private int? _FailedDeliveryAttempts;
		/// <summary>
		/// Nullable, so a new Subscription starts with no Id until one is assigned.
		/// </summary>
		private Guid? _Id;
		private DateTime? _LastSuccessfulDelivery;
		private string _Password;
		private string _Query;
		private bool? _ReliableDelivery;
		/// <summary>
		/// Nullable int; this class enforces no unit and no range.
		/// </summary>
		private int? _TTL;
		private string _Username;
		/// <summary>
		/// A byte, so only 0 through 255 or null can be stored. Assigning a larger int needs an
		/// explicit cast: for example, (byte)300 gives 44 in an unchecked context and throws in a
		/// checked one.
		/// </summary>
		private byte? _Version;

        public Subscription()
        {
            // Runs after the Entity constructor and replaces its propertyMapping. Each key is a
            // short name and each value prefixes it with System.Subscription; for example, TTL
            // maps to System.Subscription.TTL. The initializer calls Add, so a repeated key would
            // throw during construction.
            propertyMapping = new Dictionary<String, String>()
                              {
                                  {"Binding", "System.Subscription.Binding"},
                                  {"CredentialType", "System.Subscription.CredentialType"},
                                  {"DataFormat", "System.Subscription.DataFormat"},
                                  {"Description", "System.Subscription.Description"},
                                  {"EndpointAddress", "System.Subscription.EndpointAddress"},
                                  {"FailedDeliveryAttempts", "System.Subscription.FailedDeliveryAttempts"},
                                  {"Id", "System.Subscription.Id"},
                                  {"LastSuccessfulDelivery", "System.Subscription.LastSuccessfulDelivery"},
                                  {"Query", "System.Subscription.Query"},
                                  {"ReliableDelivery", "System.Subscription.ReliableDelivery"},
                                  {"TTL", "System.Subscription.TTL"},
                                  {"Version", "System.Subscription.Version"},
                              };
        }
        #region Properties
        [PropertyAttribute("Binding")]
        public String Binding {
            get { return _Binding; }
            // SetValue runs before the field changes, so if it throws, the previous Binding
            // remains.
            set { SetValue("Binding", value); _Binding = value; }
        }

        [PropertyAttribute("CredentialType")]
        public String CredentialType {
            get { return _CredentialType; }
            set { SetValue("CredentialType", value); _CredentialType = value; }
        }

        [PropertyAttribute("DataFormat")]
        public String DataFormat {
            get { return _DataFormat; }
            set { SetValue("DataFormat", value); _DataFormat = value; }
        }

        [PropertyAttribute("EndpointAddress")]
        public String EndpointAddress {
            get { return _EndpointAddress; }
            set { SetValue("EndpointAddress", value); _EndpointAddress = value; }
        }

        [PropertyAttribute("FailedDeliveryAttempts")]
        public Int32? FailedDeliveryAttempts {
            get { return _FailedDeliveryAttempts; }
            set { SetValue("FailedDeliveryAttempts", value); _FailedDeliveryAttempts = value; }
        }

        /// <summary>
        /// Id is the only property in this class marked Key = true.
        /// </summary>
        [PropertyAttribute("Id", Key = true)]
        public Guid? Id {
            get { return _Id; }
            // SetValue receives the new Id before the field changes, so if it throws, the old Id
            // is kept.
            set { SetValue("Id", value); _Id = value; }
        }

        [PropertyAttribute("LastSuccessfulDelivery")]
        public DateTime? LastSuccessfulDelivery {
            get { return _LastSuccessfulDelivery; }
            // Stored as given, with no comparison against the current time.
            set { SetValue("LastSuccessfulDelivery", value); _LastSuccessfulDelivery = value; }
        }

        [PropertyAttribute("Password")]
        public String Password {
            get { return _Password; }
            set { SetValue("Password", value); _Password = value; }
        }

        [PropertyAttribute("Query")]
        public String Query {
            get { return _Query; }
            set { SetValue("Query", value); _Query = value; }
        }

        [PropertyAttribute("ReliableDelivery")]
        public Boolean? ReliableDelivery {
            get { return _ReliableDelivery; }
            set { SetValue("ReliableDelivery", value); _ReliableDelivery = value; }
        }

        [PropertyAttribute("TTL")]
        public Int32? TTL {
            get { return _TTL; }
            set { SetValue("TTL", value); _TTL = value; }
        }

        [PropertyAttribute("Username")]
        public String Username {
            get { return _Username; }
            set { SetValue("Username", value); _Username = value; }
        }

        [PropertyAttribute("Version")]
        public Byte? Version {
            get { return _Version; }
            set { SetValue("Version", value); _Version = value; }
        }
        #endregion

        #region Static CRUD operations
        public static Subscription Create(SwisContext db, Subscription entityToCreate)
        {
            // Creates under the literal entity name System.Subscription, which matches the
            // EntityAttribute.
            return Create<Subscription>(db, "System.Subscription", entityToCreate);
        }
        #endregion

        #region Non-Static CRUD operations
        public Subscription Create(SwisContext db)
        {
            // Instance form of Create, with this as the payload.
            return Create<Subscription>(db, "System.Subscription", this);
        }
        #endregion

        #region Static CRUD operations
        public static Subscription Read(SwisContext db, string Uri)
        {
            return Read<Subscription>(db, Uri);
        }
        #endregion

        #region Non-Static CRUD operations
        public Subscription Read(SwisContext db)
        {
            // Reads by the inherited Uri, not by Id.
            return Read<Subscription>(db, Uri);
        }
        #endregion

        #region Static CRUD operations
        public static void Update(SwisContext db, Subscription entityToUpdate, string[] propertySet = null)
        {
            Update(db, entityToUpdate, propertySet);
        }
        #endregion

        #region Non-Static CRUD operations
        public void Update(SwisContext db, string[] propertySet = null)
        {
            // Binds to the static Update of this class, with this as the entity.
            Update(db, this, propertySet);
        }
        #endregion

        #region Static CRUD operations
        public static void Delete(SwisContext db, Subscription entityToDelete)
        {
            Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, Subscription[] entitiesToDelete)
        {
            BulkDelete(db, entitiesToDelete);
        }
        #endregion

        #region Non-Static CRUD operations
        public void Delete(SwisContext db)
        {
            // Binds to the static Delete of this class.
            Delete(db, this);
        }
        #endregion
    }
}
