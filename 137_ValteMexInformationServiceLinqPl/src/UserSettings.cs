/*
 * Maps one user-setting record onto a typed object: a string value stored under a key made of
 * account id, site instance id and setting name. Each setter passes the new value through SetValue
 * before keeping it in a backing field. The propertyMapping targets fields whose qualified names
 * carry a different prefix from the entity name in the attribute. There are no relations, and the
 * create, read, update and delete members forward to the shared Entity helpers.
 */
#pragma warning disable 109, 114, 219, 429, 168, 162
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.ComponentModel;
    using global::System.Linq;
    using global::System.Linq.Expressions;
    using global::System.Threading.Tasks;
    using ValteMex.InformationService.Linq.Plugins.OLM.System;

    /// <summary>
    /// The attribute and the Create literals use this entity name, while the mapping below names
    /// fields under another prefix, so the two sets of strings are kept apart.
    /// </summary>
    [EntityAttribute("Orion.UserSettings")]
    public class UserSettings : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
    {
        public UserSettings(): base()
        {
            // Every one of the four properties maps to a field of the same name under the
            // dbo.WebUserSettings prefix.
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>(){
                                                                                                  { "AccountID", "dbo.WebUserSettings.AccountID" },
                                                                                                  { "InstanceSiteId", "dbo.WebUserSettings.InstanceSiteId" },
                                                                                                  { "SettingName", "dbo.WebUserSettings.SettingName" },
                                                                                                  { "SettingValue", "dbo.WebUserSettings.SettingValue" }
                                                                                              };
        }

        /// <summary>
        /// The first of three key properties. A record is identified only by AccountID,
        /// InstanceSiteId and SettingName together.
        /// </summary>
        private string _AccountID;
        [PropertyAttribute("AccountID", Key = true)]
        public string AccountID
        {
            get
            {
                return this._AccountID;
            }
            set
            {
                   this.SetValue("AccountID", value);
                this._AccountID = value;
            }
        }

        private global::System.Nullable<int> _InstanceSiteId;
        /// <summary>
        /// Nullable key, so null is the value until a site id is assigned.
        /// </summary>
        [PropertyAttribute("InstanceSiteId", Key = true)]
        public global::System.Nullable<int> InstanceSiteId
        {
            get
            {
                return this._InstanceSiteId;
            }
            set
            {
                   this.SetValue("InstanceSiteId", value);
                this._InstanceSiteId = value;
            }
        }

        private string _SettingName;
        /// <summary>
        /// Third key part: the same setting name can exist once per account and site pair.
        /// </summary>
        [PropertyAttribute("SettingName", Key = true)]
        public string SettingName
        {
            get
            {
                return this._SettingName;
            }
            set
            {
                   this.SetValue("SettingName", value);
                this._SettingName = value;
            }
        }

        /// <summary>
        /// The only property not marked as a key. It is the payload stored under the three keys.
        /// </summary>
        private string _SettingValue;
        [PropertyAttribute("SettingValue")]
        public string SettingValue
        {
            get
            {
                return this._SettingValue;
            }
            set
            {
                   // SetValue runs before the field is written, so a throw leaves the previous
                   // value readable.
                   this.SetValue("SettingValue", value);
                this._SettingValue = value;
            }
        }

        /// <summary>
        /// Passes the entity name literal and the given object to the shared creator.
        /// </summary>
        public static UserSettings Create(SwisContext db, UserSettings entityToCreate)
        {
            return ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Create<UserSettings>(db, "Orion.UserSettings", entityToCreate);
        }

        public UserSettings Create(SwisContext db)
        {
            return ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Create<UserSettings>(db, "Orion.UserSettings", this);
        }

        /// <summary>
        /// Takes the Uri as an argument, so it can read a record without an instance in hand.
        /// </summary>
        public static UserSettings Read(SwisContext db, string Uri)
        {
            return ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Read<UserSettings>(db, Uri);
        }

        public UserSettings Read(SwisContext db)
        {
            return ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Read<UserSettings>(db, this.Uri);
        }

        /// <summary>
        /// A null propertySet is the default and goes to Entity.Update unchanged.
        /// </summary>
        public static void Update(SwisContext db, UserSettings entityToUpdate, string[] propertySet = null)
        {
            ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, UserSettings entityToDelete)
        {
            ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// The array is handed on as object[] through covariance without a copy.
        /// </summary>
        public static void BulkDelete(SwisContext db, UserSettings[] entitiesToDelete)
        {
            SwisContext by = db;
            object[] objects = entitiesToDelete;
            ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.BulkDelete(by, objects);
        }

        /// <summary>
        /// Instance form of Delete that sends this object.
        /// </summary>
        public void Delete(SwisContext db)
        {
            ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Delete(db, this);
        }

    }

}
