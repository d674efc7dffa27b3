using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    /// <summary>
    /// Client-side view of Orion.IdentityProviders, the sign-in identity provider records. It has
    /// the standard create, read, update and delete calls and no extra verbs.
    /// </summary>
    [EntityAttribute("Orion.IdentityProviders")]
    public class IdentityProviders : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ValteMex.InformationService.Linq.ISwisEntity
    {
        /// <summary>
        /// Each key is a property name mapped to its dbo.IdentityProviders column. It must match
        /// the PropertyAttribute name and the SetValue string for the same property.
        /// </summary>
        public IdentityProviders()
        {
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>() { { "Enabled", "dbo.IdentityProviders.Enabled" }, { "IdentityProviderId", "dbo.IdentityProviders.IdentityProviderId" }, { "IssuerCertificate", "dbo.IdentityProviders.IssuerCertificate" }, { "IssuerEntityId", "dbo.IdentityProviders.IssuerEntityId" }, { "IssuerServiceUrl", "dbo.IdentityProviders.IssuerServiceUrl" }, { "Name", "dbo.IdentityProviders.Name" }, { "TestKey", "dbo.IdentityProviders.TestKey" } };
        }

        /// <summary>
        /// Nullable, so an unset value (null) is kept apart from false.
        /// </summary>
        private bool? _Enabled;
        [PropertyAttribute("Enabled")]
        public bool? Enabled
        {
            get { return _Enabled; }
            set
            {
                // Each setter here passes the value to SetValue first and then keeps it in the
                // field the getter reads. The two must stay under the same name.
                this.SetValue("Enabled", value);;
                _Enabled = value;
            }
        }
        /// <summary>
        /// IdentityProviderId is the key. It is null on a new client instance until the service
        /// sets it.
        /// </summary>
        private int? _IdentityProviderId;
        [PropertyAttribute("IdentityProviderId", Key = true)]
        public int? IdentityProviderId
        {
            get { return _IdentityProviderId; }
            set
            {
                this.SetValue("IdentityProviderId", value);;
                _IdentityProviderId = value;
            }
        }
        /// <summary>
        /// The certificate is held as a string and passed through unchanged. The client does not
        /// parse or validate it.
        /// </summary>
        private string _IssuerCertificate;
        [PropertyAttribute("IssuerCertificate")]
        public string IssuerCertificate
        {
            get { return _IssuerCertificate; }
            set
            {
                this.SetValue("IssuerCertificate", value);;
                _IssuerCertificate = value;
            }
        }
        private string _IssuerEntityId;
        [PropertyAttribute("IssuerEntityId")]
        public string IssuerEntityId
        {
            get { return _IssuerEntityId; }
            set
            {
                this.SetValue("IssuerEntityId", value);;
                _IssuerEntityId = value;
            }
        }
        /// <summary>
        /// The issuer URL is kept as a string. No URI parsing happens here.
        /// </summary>
        private string _IssuerServiceUrl;
        [PropertyAttribute("IssuerServiceUrl")]
        public string IssuerServiceUrl
        {
            get { return _IssuerServiceUrl; }
            set
            {
                this.SetValue("IssuerServiceUrl", value);;
                _IssuerServiceUrl = value;
            }
        }
        private string _Name;
        [PropertyAttribute("Name")]
        public string Name
        {
            get { return _Name; }
            set
            {
                this.SetValue("Name", value);;
                _Name = value;
            }
        }
        /// <summary>
        /// TestKey is stored and sent like any other string property.
        /// </summary>
        private string _TestKey;
        [PropertyAttribute("TestKey")]
        public string TestKey
        {
            get { return _TestKey; }
            set
            {
                this.SetValue("TestKey", value);;
                _TestKey = value;
            }
        }
        /// <summary>
        ///  Inserts a new instance of an ISwisEntity type into a SWIS source.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <param name="entityToCreate"> instance to insert into the Information Service.</param>
        /// <returns>A IdentityProviders instance created by the Information Service with server-initialized properties set.</returns>
        public static IdentityProviders Create(ValteMex.InformationService.Linq.SwisContext db, IdentityProviders entityToCreate)
        {
            // The entity name must match the EntityAttribute on this class.
            return SwisEntity.Create<IdentityProviders>(db, "Orion.IdentityProviders", entityToCreate);
        }
        /// <summary>
        /// Inserts a new instance of an ISwisEntity type into a SWIS source.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <returns>A IdentityProviders instance created by the Information Service with server-initialized properties set.</returns>
        public IdentityProviders Create(ValteMex.InformationService.Linq.SwisContext db)
        {
            // Sends this instance. The result is a separate object that holds the
            // server-initialized properties.
            return SwisEntity.Create<IdentityProviders>(db, "Orion.IdentityProviders", this);
        }
        /// <summary>
        ///  Selects an instance of IdentityProviders from the SWIS, based on its URI.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <param name="Uri">the URI of the instance to read</param>
        public static IdentityProviders Read(ValteMex.InformationService.Linq.SwisContext db, string Uri)
        {
            return SwisEntity.Read<IdentityProviders>(db, Uri);
        }
        /// <summary>
        ///  Selects this instance of IdentityProviders from the SWIS.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        public IdentityProviders Read(ValteMex.InformationService.Linq.SwisContext db)
        {
            // Requires this instance's Uri to be set.
            return SwisEntity.Read<IdentityProviders>(db, this.Uri);
        }
        /// <summary>
        ///  Updates a IdentityProviders instance in the SWIS, identified by URI. The complete content of the given entity replaces the existing IdentityProviders.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <param name="entityToUpdate">the IdentityProviders object to update in the SWIS. Its URI identifies the instance to replace.</param>
        /// <param name="propertySet">an optional parameter to specify the PropertySet to update (should be null)</param>
        public static void Update(ValteMex.InformationService.Linq.SwisContext db, IdentityProviders entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet is the default and is passed on unchanged.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        /// <summary>
        ///  Updates the IdentityProviders instance in the SWIS. It is identified by the Uri property of this instance. The complete content of the given entity replaces the existing IdentityProviders.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <param name="propertySet">an optional parameter to specify the PropertySet to update (should be null)</param>
        public void Update(ValteMex.InformationService.Linq.SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }
        /// <summary>
        ///  Deletes a IdentityProviders instance in the SWIS, identified by URI.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <param name="entityToDelete">the IdentityProviders instance to delete</param>
        public static void Delete(ValteMex.InformationService.Linq.SwisContext db, IdentityProviders entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        /// <summary>
        /// Delete all items from an enumerable list of IdentityProviders from the SWIS
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests.</param>
        /// <param name="entitiesToDelete">the items to be deleted</param>
        public static void BulkDelete(ValteMex.InformationService.Linq.SwisContext db, IdentityProviders[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        /// <summary>
        ///  Deletes this IdentityProviders instance from the SWIS.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        public void Delete(ValteMex.InformationService.Linq.SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}
