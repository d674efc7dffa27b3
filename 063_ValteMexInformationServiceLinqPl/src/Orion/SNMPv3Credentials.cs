/*
 * Turns SNMPv3 credential records, keyed by NodeID, into typed objects. The constructor fills the
 * inherited propertyMapping, which maps each property name to a qualified schema name. Each
 * property setter passes the new value to base.SetValue before storing it. This using alias binds
 * Nodes to the OLM plugin's type, which is the type of the related node entities. GetNode queries
 * those entities and caches them in _Node, and AssociatedNode later reads that cache back. The
 * Create, Read, Update, Delete and BulkDelete methods each make a single SwisEntity call, so
 * SwisEntity decides what they do.
 */
using Nodes = ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes;
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.InformationService.Linq;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion
{
    ///<summary>
    ///An entity representing the Orion.SNMPv3Credentials SWIS schema entity (type).
    ///</summary>
    [EntityAttribute("Orion.SNMPv3Credentials")]
    public class SNMPv3Credentials : ValteMex.InformationService.Linq.Plugins.Core.System.ExtensionEntity, ISwisEntity
    {
        /// <summary>
        /// Each instance builds its own mapping dictionary, and the constructor body runs before
        /// any object-initializer setter. Every key except DisplayName matches the string a setter
        /// passes to SetValue. DisplayName and Username both map to the Username qualified name,
        /// and this class declares no DisplayName property.
        /// </summary>
        public SNMPv3Credentials()
        {
            this.propertyMapping = new Dictionary<string, string>()
            {
                {"AuthenticationKey", "Orion.SNMPv3Credentials.AuthenticationKey"},
                {"AuthenticationKeyIsPassword", "Orion.SNMPv3Credentials.AuthenticationKeyIsPassword"},
                {"AuthenticationMethod", "Orion.SNMPv3Credentials.AuthenticationMethod"},
                {"Context", "Orion.SNMPv3Credentials.Context"},
                {"DisplayName", "Orion.SNMPv3Credentials.Username"},
                {"NodeID", "Orion.SNMPv3Credentials.NodeID"},
                {"PrivacyKey", "Orion.SNMPv3Credentials.PrivacyKey"},
                {"PrivacyKeyIsPassword", "Orion.SNMPv3Credentials.PrivacyKeyIsPassword"},
                {"PrivacyMethod", "Orion.SNMPv3Credentials.PrivacyMethod"},
                {"RWAuthenticationKey", "Orion.SNMPv3Credentials.RWAuthenticationKey"},
                {"RWAuthenticationKeyIsPassword", "Orion.SNMPv3Credentials.RWAuthenticationKeyIsPassword"},
                {"RWAuthenticationMethod", "Orion.SNMPv3Credentials.RWAuthenticationMethod"},
                {"RWContext", "Orion.SNMPv3Credentials.RWContext"},
                {"RWPrivacyKey", "Orion.SNMPv3Credentials.RWPrivacyKey"},
                {"RWPrivacyKeyIsPassword", "Orion.SNMPv3Credentials.RWPrivacyKeyIsPassword"},
                {"RWPrivacyMethod", "Orion.SNMPv3Credentials.RWPrivacyMethod"},
                {"RWUsername", "Orion.SNMPv3Credentials.RWUsername"},
                {"Username", "Orion.SNMPv3Credentials.Username"}
            };
        }

        /// <summary>
        /// The getter returns this backing field, and every backing field in the class follows the
        /// same pattern. Writing a field directly skips the base.SetValue call that its property
        /// setter makes.
        /// </summary>
        private string _AuthenticationKey;
        [PropertyAttribute("AuthenticationKey", Key = false)]
        public string AuthenticationKey
        {
            get { return _AuthenticationKey; }
            set
            {
                // SetValue runs before the field is written, so if it throws, the getter still
                // returns the previous value. A null is handed to SetValue like any other value.
                base.SetValue("AuthenticationKey", value);
                _AuthenticationKey = value;
            }
        }

        /// <summary>
        /// Because the type is bool?, null stays distinct from false, so a flag that was never
        /// assigned reads as null.
        /// </summary>
        private bool? _AuthenticationKeyIsPassword;
        [PropertyAttribute("AuthenticationKeyIsPassword", Key = false)]
        public bool? AuthenticationKeyIsPassword
        {
            get { return _AuthenticationKeyIsPassword; }
            set
            {
                base.SetValue("AuthenticationKeyIsPassword", value);
                _AuthenticationKeyIsPassword = value;
            }
        }

        private string _AuthenticationMethod;
        [PropertyAttribute("AuthenticationMethod", Key = false)]
        public string AuthenticationMethod
        {
            get { return _AuthenticationMethod; }
            set
            {
                base.SetValue("AuthenticationMethod", value);
                _AuthenticationMethod = value;
            }
        }

        private string _Context;
        [PropertyAttribute("Context", Key = false)]
        public string Context
        {
            get { return _Context; }
            set
            {
                base.SetValue("Context", value);
                _Context = value;
            }
        }

        /// <summary>
        /// This is the only member in the class marked Key = true. As an int? it reads null until
        /// it is assigned.
        /// </summary>
        private int? _NodeID;
        [PropertyAttribute("NodeID", Key = true)]
        public int? NodeID
        {
            get { return _NodeID; }
            set
            {
                base.SetValue("NodeID", value);
                _NodeID = value;
            }
        }

        private string _PrivacyKey;
        [PropertyAttribute("PrivacyKey", Key = false)]
        public string PrivacyKey
        {
            get { return _PrivacyKey; }
            set
            {
                base.SetValue("PrivacyKey", value);
                _PrivacyKey = value;
            }
        }

        private bool? _PrivacyKeyIsPassword;
        [PropertyAttribute("PrivacyKeyIsPassword", Key = false)]
        public bool? PrivacyKeyIsPassword
        {
            get { return _PrivacyKeyIsPassword; }
            set
            {
                base.SetValue("PrivacyKeyIsPassword", value);
                _PrivacyKeyIsPassword = value;
            }
        }

        private string _PrivacyMethod;
        [PropertyAttribute("PrivacyMethod", Key = false)]
        public string PrivacyMethod
        {
            get { return _PrivacyMethod; }
            set
            {
                base.SetValue("PrivacyMethod", value);
                _PrivacyMethod = value;
            }
        }

        /// <summary>
        /// Each RW-prefixed property mirrors the unprefixed property with the same suffix and type.
        /// Each one has its own mapping entry and its own SetValue name.
        /// </summary>
        private string _RWAuthenticationKey;
        [PropertyAttribute("RWAuthenticationKey", Key = false)]
        public string RWAuthenticationKey
        {
            get { return _RWAuthenticationKey; }
            set
            {
                base.SetValue("RWAuthenticationKey", value);
                _RWAuthenticationKey = value;
            }
        }

        private bool? _RWAuthenticationKeyIsPassword;
        [PropertyAttribute("RWAuthenticationKeyIsPassword", Key = false)]
        public bool? RWAuthenticationKeyIsPassword
        {
            get { return _RWAuthenticationKeyIsPassword; }
            set
            {
                base.SetValue("RWAuthenticationKeyIsPassword", value);
                _RWAuthenticationKeyIsPassword = value;
            }
        }

        private string _RWAuthenticationMethod;
        [PropertyAttribute("RWAuthenticationMethod", Key = false)]
        public string RWAuthenticationMethod
        {
            get { return _RWAuthenticationMethod; }
            set
            {
                base.SetValue("RWAuthenticationMethod", value);
                _RWAuthenticationMethod = value;
            }
        }

        private string _RWContext;
        [PropertyAttribute("RWContext", Key = false)]
        public string RWContext
        {
            get { return _RWContext; }
            set
            {
                base.SetValue("RWContext", value);
                _RWContext = value;
            }
        }

        private string _RWPrivacyKey;
        [PropertyAttribute("RWPrivacyKey", Key = false)]
        public string RWPrivacyKey
        {
            get { return _RWPrivacyKey; }
            set
            {
                base.SetValue("RWPrivacyKey", value);
                _RWPrivacyKey = value;
            }
        }

        private bool? _RWPrivacyKeyIsPassword;
        [PropertyAttribute("RWPrivacyKeyIsPassword", Key = false)]
        public bool? RWPrivacyKeyIsPassword
        {
            get { return _RWPrivacyKeyIsPassword; }
            set
            {
                base.SetValue("RWPrivacyKeyIsPassword", value);
                _RWPrivacyKeyIsPassword = value;
            }
        }

        private string _RWPrivacyMethod;
        [PropertyAttribute("RWPrivacyMethod", Key = false)]
        public string RWPrivacyMethod
        {
            get { return _RWPrivacyMethod; }
            set
            {
                base.SetValue("RWPrivacyMethod", value);
                _RWPrivacyMethod = value;
            }
        }

        private string _RWUsername;
        [PropertyAttribute("RWUsername", Key = false)]
        public string RWUsername
        {
            get { return _RWUsername; }
            set
            {
                base.SetValue("RWUsername", value);
                _RWUsername = value;
            }
        }

        private string _Username;
        [PropertyAttribute("Username", Key = false)]
        public string Username
        {
            get { return _Username; }
            set
            {
                base.SetValue("Username", value);
                _Username = value;
            }
        }

        /// <summary>
        /// This field caches GetNode's last result as objects. It stays null until GetNode runs,
        /// and each call replaces it whole. Nothing here copies it into Node.
        /// </summary>
        private List<Object> _Node;

        /// <summary>
        /// Node is a plain auto-property with no SetValue call, so assigning it bypasses the base
        /// class, unlike the scalar properties.
        /// </summary>
        [PropertyAttribute("Node", NavigationProperty = true)]
        public Nodes Node { get; set; }

        [PropertyAttribute("AssociatedNode", NavigationPropertyCollection = true)]
        public List<Nodes> AssociatedNode
        {
            get
            {
                // The cache is cast back to Nodes on every read, and ToList then hands out a new
                // list, so changing the returned list leaves _Node as it was. A null cast result
                // is returned as null.
                List<Nodes> items = CastCollection<Nodes>(_Node);
                return items == null ? null : items.ToList();
            }
        }

        /// <summary>
        /// Needs a context and a non-empty Uri on this instance. If either is missing, the method
        /// throws ArgumentNullException, including when Uri is an empty string rather than null.
        /// Each call runs the query again, so calling it again refreshes the cache that
        /// AssociatedNode reads.
        /// </summary>
        public List<Nodes> GetNode(SwisContext ctx)
        {
            if (ctx == null)
                throw new ArgumentNullException("ctx");

            if (string.IsNullOrEmpty(Uri))
                throw new ArgumentNullException("Uri");

            // The lambda captures this instance's Uri and compares it with the Uri of each node's
            // SNMPv3Credentials navigation. ToList forces the query to run here, not later when
            // the caller enumerates the result.
            var node = ctx.Entity<Nodes>().Where(p => p.SNMPv3Credentials.Uri == Uri).ToList();

            // The cache gets CastCollection's object form of the result, while callers receive the
            // typed list.
            _Node = CastCollection<Object>(node);
            return node;
        }

        /// <summary>
        /// Passes the same type name as the EntityAttribute. It returns whatever SwisEntity.Create
        /// returns and does not assign that result back to the argument.
        /// </summary>
        public static SNMPv3Credentials Create(SwisContext db, SNMPv3Credentials entityToCreate)
        {
            return SwisEntity.Create<SNMPv3Credentials>(db, "Orion.SNMPv3Credentials", entityToCreate);
        }

        /// <summary>
        /// Works like the static form with this as the entity. The result is returned, not copied
        /// into this instance.
        /// </summary>
        public SNMPv3Credentials Create(SwisContext db)
        {
            return SwisEntity.Create<SNMPv3Credentials>(db, "Orion.SNMPv3Credentials", this);
        }

        /// <summary>
        /// Looks up the record by Uri, not by NodeID.
        /// </summary>
        public static SNMPv3Credentials Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<SNMPv3Credentials>(db, Uri);
        }

        /// <summary>
        /// Reads by this.Uri and returns the result without changing this object's fields.
        /// </summary>
        public SNMPv3Credentials Read(SwisContext db)
        {
            return SwisEntity.Read<SNMPv3Credentials>(db, this.Uri);
        }

        /// <summary>
        /// propertySet defaults to null and is forwarded unchanged; SwisEntity.Update decides what
        /// null means.
        /// </summary>
        public static void Update(SwisContext db, SNMPv3Credentials entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, SNMPv3Credentials entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// Hands the whole array to a single SwisEntity.BulkDelete call instead of looping over
        /// Delete.
        /// </summary>
        public static void BulkDelete(SwisContext db, SNMPv3Credentials[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}
