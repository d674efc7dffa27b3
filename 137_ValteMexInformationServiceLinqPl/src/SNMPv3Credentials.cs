/*
 * Maps one SNMPv3 credential record, keyed by NodeID, onto typed properties that come as a plain
 * set and an RW-prefixed set of username, context, authentication and privacy values. Create,
 * read, update and delete calls are passed through to SwisEntity. Every property setter reports
 * the change through SetValue before storing the value in its backing field, and the getters read
 * only those fields. Related nodes are loaded on demand. GetNode queries Nodes by this entity's
 * Uri and caches the result in _Node, and AssociatedNode reads from that cache, so it reflects
 * only the last GetNode call.
 */
using ValteMex.InformationService.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion {
    [EntityAttribute("Orion.SNMPv3Credentials")]
    public class SNMPv3Credentials : ValteMex.InformationService.Linq.Plugins.OLM.System.ExtensionEntity, ISwisEntity {
        /// <summary>
        /// Within this class only the property setters write these backing fields, so they hold the
        /// last values assigned on this instance rather than a fresh read from the server.
        /// </summary>
        private string _AuthenticationKey;
        /// <summary>
        /// The IsPassword flags are nullable, so an unset flag (null) stays distinct from an
        /// explicit false.
        /// </summary>
        private Nullable<bool> _AuthenticationKeyIsPassword;
        private string _AuthenticationMethod;
        private string _Context;
        /// <summary>
        /// Backs the key property; null means no key has been assigned on this instance yet.
        /// </summary>
        private Nullable<int> _NodeID;
        private string _PrivacyKey;
        private Nullable<bool> _PrivacyKeyIsPassword;
        private string _PrivacyMethod;
        private string _RWAuthenticationKey;
        private Nullable<bool> _RWAuthenticationKeyIsPassword;
        private string _RWAuthenticationMethod;
        private string _RWContext;
        private string _RWPrivacyKey;
        private Nullable<bool> _RWPrivacyKeyIsPassword;
        private string _RWPrivacyMethod;
        private string _RWUsername;
        private string _Username;
        /// <summary>
        /// Caches the Nodes from the last GetNode call as plain objects. It stays null until
        /// GetNode runs, and AssociatedNode casts it back to Nodes on every read.
        /// </summary>
        private List<Object> _Node;
        public SNMPv3Credentials() {
            // Each property name maps to its qualified Orion.SNMPv3Credentials field. DisplayName
            // and Username both point at the Username field, so either name yields the same
            // qualified field.
            this.propertyMapping = new Dictionary<string, string>() {
                { "AuthenticationKey", "Orion.SNMPv3Credentials.AuthenticationKey" },
                { "AuthenticationKeyIsPassword", "Orion.SNMPv3Credentials.AuthenticationKeyIsPassword" },
                { "AuthenticationMethod", "Orion.SNMPv3Credentials.AuthenticationMethod" },
                { "Context", "Orion.SNMPv3Credentials.Context" },
                { "DisplayName", "Orion.SNMPv3Credentials.Username" },
                { "NodeID", "Orion.SNMPv3Credentials.NodeID" },
                { "PrivacyKey", "Orion.SNMPv3Credentials.PrivacyKey" },
                { "PrivacyKeyIsPassword", "Orion.SNMPv3Credentials.PrivacyKeyIsPassword" },
                { "PrivacyMethod", "Orion.SNMPv3Credentials.PrivacyMethod" },
                { "RWAuthenticationKey", "Orion.SNMPv3Credentials.RWAuthenticationKey" },
                { "RWAuthenticationKeyIsPassword", "Orion.SNMPv3Credentials.RWAuthenticationKeyIsPassword" },
                { "RWAuthenticationMethod", "Orion.SNMPv3Credentials.RWAuthenticationMethod" },
                { "RWContext", "Orion.SNMPv3Credentials.RWContext" },
                { "RWPrivacyKey", "Orion.SNMPv3Credentials.RWPrivacyKey" },
                { "RWPrivacyKeyIsPassword", "Orion.SNMPv3Credentials.RWPrivacyKeyIsPassword" },
                { "RWPrivacyMethod", "Orion.SNMPv3Credentials.RWPrivacyMethod" },
                { "RWUsername", "Orion.SNMPv3Credentials.RWUsername" },
                { "Username", "Orion.SNMPv3Credentials.Username" }
            };
        }
        
        /// <summary>
        /// The setter calls SetValue before writing the field, so if SetValue throws, the field
        /// keeps its old value. The getter returns only the field and never calls back into the
        /// base class.
        /// </summary>
        [PropertyAttribute("AuthenticationKey")]
        public string AuthenticationKey { 
                get { return this._AuthenticationKey;  }
                set { this.SetValue("AuthenticationKey", value); this._AuthenticationKey = value; }
        }
        
        [PropertyAttribute("AuthenticationKeyIsPassword")]
        public Nullable<bool> AuthenticationKeyIsPassword { 
                get { return this._AuthenticationKeyIsPassword;  }
                set { this.SetValue("AuthenticationKeyIsPassword", value); this._AuthenticationKeyIsPassword = value; }
        }
        
        [PropertyAttribute("AuthenticationMethod")]
        public string AuthenticationMethod { 
                get { return this._AuthenticationMethod;  }
                set { this.SetValue("AuthenticationMethod", value); this._AuthenticationMethod = value; }
        }
        
        [PropertyAttribute("Context")]
        public string Context { 
                get { return this._Context;  }
                set { this.SetValue("Context", value); this._Context = value; }
        }
        
        /// <summary>
        /// Key=true marks NodeID as this entity's key property; being nullable, it starts with no
        /// key on a new instance.
        /// </summary>
        [PropertyAttribute("NodeID", Key=true)]
        public Nullable<int> NodeID { 
                get { return this._NodeID;  }
                set { this.SetValue("NodeID", value); this._NodeID = value; }
        }
        
        [PropertyAttribute("PrivacyKey")]
        public string PrivacyKey { 
                get { return this._PrivacyKey;  }
                set { this.SetValue("PrivacyKey", value); this._PrivacyKey = value; }
        }
        
        [PropertyAttribute("PrivacyKeyIsPassword")]
        public Nullable<bool> PrivacyKeyIsPassword { 
                get { return this._PrivacyKeyIsPassword;  }
                set { this.SetValue("PrivacyKeyIsPassword", value); this._PrivacyKeyIsPassword = value; }
        }
        
        [PropertyAttribute("PrivacyMethod")]
        public string PrivacyMethod { 
                get { return this._PrivacyMethod;  }
                set { this.SetValue("PrivacyMethod", value); this._PrivacyMethod = value; }
        }
        
        /// <summary>
        /// The RW-prefixed properties mirror the plain credential set one for one and use the same
        /// SetValue-then-store setter pattern.
        /// </summary>
        [PropertyAttribute("RWAuthenticationKey")]
        public string RWAuthenticationKey { 
                get { return this._RWAuthenticationKey;  }
                set { this.SetValue("RWAuthenticationKey", value); this._RWAuthenticationKey = value; }
        }
        
        [PropertyAttribute("RWAuthenticationKeyIsPassword")]
        public Nullable<bool> RWAuthenticationKeyIsPassword { 
                get { return this._RWAuthenticationKeyIsPassword;  }
                set { this.SetValue("RWAuthenticationKeyIsPassword", value); this._RWAuthenticationKeyIsPassword = value; }
        }
        
        [PropertyAttribute("RWAuthenticationMethod")]
        public string RWAuthenticationMethod { 
                get { return this._RWAuthenticationMethod;  }
                set { this.SetValue("RWAuthenticationMethod", value); this._RWAuthenticationMethod = value; }
        }
        
        [PropertyAttribute("RWContext")]
        public string RWContext { 
                get { return this._RWContext;  }
                set { this.SetValue("RWContext", value); this._RWContext = value; }
        }
        
        [PropertyAttribute("RWPrivacyKey")]
        public string RWPrivacyKey { 
                get { return this._RWPrivacyKey;  }
                set { this.SetValue("RWPrivacyKey", value); this._RWPrivacyKey = value; }
        }
        
        [PropertyAttribute("RWPrivacyKeyIsPassword")]
        public Nullable<bool> RWPrivacyKeyIsPassword { 
                get { return this._RWPrivacyKeyIsPassword;  }
                set { this.SetValue("RWPrivacyKeyIsPassword", value); this._RWPrivacyKeyIsPassword = value; }
        }
        
        [PropertyAttribute("RWPrivacyMethod")]
        public string RWPrivacyMethod { 
                get { return this._RWPrivacyMethod;  }
                set { this.SetValue("RWPrivacyMethod", value); this._RWPrivacyMethod = value; }
        }
        
        [PropertyAttribute("RWUsername")]
        public string RWUsername { 
                get { return this._RWUsername;  }
                set { this.SetValue("RWUsername", value); this._RWUsername = value; }
        }
        
        [PropertyAttribute("Username")]
        public string Username { 
                get { return this._Username;  }
                set { this.SetValue("Username", value); this._Username = value; }
        }
        
        /// <summary>
        /// Node is an auto-property with no SetValue call and no link to _Node. Assigning it does
        /// not fill AssociatedNode, and GetNode does not set it.
        /// </summary>
        [PropertyAttribute("Node", NavigationProperty=true)]
        public Nodes Node { get; set; }
        
        [PropertyAttribute("AssociatedNode", NavigationPropertyCollection=true)]
        public List<Nodes> AssociatedNode {
            get {
                // CastCollection turns the cached objects back into Nodes, and a null result is
                // returned as null. Otherwise ToList gives the caller a new list, so changing that
                // list leaves _Node untouched.
                var list = this.CastCollection<Nodes>(this._Node);
                return (list != null)? list.ToList() : null;
            }
        }
        
        /// <summary>
        /// Loads the nodes whose SNMPv3Credentials navigation has the same Uri as this entity,
        /// stores them in _Node and returns them. Each call queries again and replaces the earlier
        /// cache.
        /// </summary>
        public List<Nodes> GetNode(SwisContext ctx) {
            if (ctx == null) {
                throw new ArgumentNullException("ctx");
            }
            // The query matches on Uri, so a null or empty Uri is refused before any query is
            // built. The exception names Uri even though it is a property, not a parameter.
            if (String.IsNullOrEmpty(this.Uri)) {
                throw new ArgumentNullException("Uri");
            }
            // ToList runs the query at once, so the list is fixed at call time and the same
            // instances are both cached and returned.
            var list = ctx.Entity<Nodes>().Where(p => p.SNMPv3Credentials.Uri == this.Uri).ToList();
            // The typed list is stored as objects; AssociatedNode casts it back when read.
            this._Node = this.CastCollection<object>(list);
            return list;
        }
    
        /// <summary>
        /// Create sends the given entity under the entity name Orion.SNMPv3Credentials; the
        /// instance overload below sends this object instead.
        /// </summary>
        public static SNMPv3Credentials Create(SwisContext db, SNMPv3Credentials entityToCreate) {
            return SwisEntity.Create<SNMPv3Credentials>(db, "Orion.SNMPv3Credentials", entityToCreate);
        }
        
        public SNMPv3Credentials Create(SwisContext db) {
            return SwisEntity.Create<SNMPv3Credentials>(db, "Orion.SNMPv3Credentials", this);
        }
        
        /// <summary>
        /// Inside this static method the Uri parameter hides the inherited Uri property; the
        /// instance Read below passes this.Uri.
        /// </summary>
        public static SNMPv3Credentials Read(SwisContext db, string Uri) {
            return SwisEntity.Read<SNMPv3Credentials>(db, Uri);
        }
        
        public SNMPv3Credentials Read(SwisContext db) {
            return SwisEntity.Read<SNMPv3Credentials>(db, Uri);
        }
        
        /// <summary>
        /// propertySet defaults to null and is forwarded to SwisEntity.Update unchanged.
        /// </summary>
        public static void Update(SwisContext db, SNMPv3Credentials entityToUpdate, string[] propertySet = null) {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        
        public void Update(SwisContext db,string[] propertySet = null) {
            SwisEntity.Update(db, this, propertySet);
        }
        
        public static void Delete(SwisContext db, SNMPv3Credentials entityToDelete) {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        /// <summary>
        /// The whole array is handed to SwisEntity.BulkDelete in one call rather than looping over
        /// Delete.
        /// </summary>
        public static void BulkDelete(SwisContext db, SNMPv3Credentials[] entitiesToDelete) {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db) {
            SwisEntity.Delete(db, this);
        }
    }
}
