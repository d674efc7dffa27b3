/*
 * Gives the LINQ provider a typed class for the Orion.DiscoveredNodes entity, whose records carry
 * host, address, SNMP, system and vendor fields. The constructor fills propertyMapping, and each
 * setter passes its name and value to the base SetValue before storing the private field that the
 * getter returns. The methods at the end forward create, read, update, delete and bulk delete to
 * SwisEntity under the entity name given in the Entity attribute. They add no checks of their own.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins.Core.System;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion
{
    [Entity("Orion.DiscoveredNodes")]
    public class DiscoveredNodes : global::ValteMex.InformationService.Linq.Plugins.Core.System.Entity, ISwisEntity
    {
        public DiscoveredNodes()
        {
            // Holds 18 entries, one for each property, ordered alphabetically by key. Each value
            // is "dbo.DiscoveredNodes." followed by the key. A duplicated key would throw
            // ArgumentException from Add on every construction.
            propertyMapping = new Dictionary<string, string>() { { "Contact", "dbo.DiscoveredNodes.Contact" }, { "CredentialID", "dbo.DiscoveredNodes.CredentialID" }, { "DNS", "dbo.DiscoveredNodes.DNS" }, { "Hostname", "dbo.DiscoveredNodes.Hostname" }, { "IPAddress", "dbo.DiscoveredNodes.IPAddress" }, { "IPAddressGUID", "dbo.DiscoveredNodes.IPAddressGUID" }, { "IgnoredNodeID", "dbo.DiscoveredNodes.IgnoredNodeID" }, { "Location", "dbo.DiscoveredNodes.Location" }, { "MachineType", "dbo.DiscoveredNodes.MachineType" }, { "NodeID", "dbo.DiscoveredNodes.NodeID" }, { "ProfileID", "dbo.DiscoveredNodes.ProfileID" }, { "SnmpVersion", "dbo.DiscoveredNodes.SnmpVersion" }, { "SubType", "dbo.DiscoveredNodes.SubType" }, { "SysDescription", "dbo.DiscoveredNodes.SysDescription" }, { "SysName", "dbo.DiscoveredNodes.SysName" }, { "SysObjectID", "dbo.DiscoveredNodes.SysObjectID" }, { "Vendor", "dbo.DiscoveredNodes.Vendor" }, { "VendorIcon", "dbo.DiscoveredNodes.VendorIcon" } };
        }

        private string _Contact;

        [Property("Contact")]
        public string Contact
        {
            get
            {
                return this._Contact;
            }

            set
            {
                // Every setter in this class follows this order: SetValue is called first and the
                // field is written second. An exception from SetValue therefore leaves the stored
                // value unchanged.
                base.SetValue("Contact", value);
                this._Contact = value;
            }
        }
        private Nullable<int> _CredentialID;

        [Property("CredentialID")]
        public Nullable<int> CredentialID
        {
            get
            {
                return this._CredentialID;
            }

            set
            {
                base.SetValue("CredentialID", value);
                this._CredentialID = value;
            }
        }
        private string _DNS;

        [Property("DNS")]
        public string DNS
        {
            get
            {
                return this._DNS;
            }

            set
            {
                base.SetValue("DNS", value);
                this._DNS = value;
            }
        }
        private string _Hostname;

        [Property("Hostname")]
        public string Hostname
        {
            get
            {
                return this._Hostname;
            }

            set
            {
                base.SetValue("Hostname", value);
                this._Hostname = value;
            }
        }
        /// <summary>
        /// The address is kept as a plain string with no parsing here, so any text, including an
        /// empty string, is accepted.
        /// </summary>
        private string _IPAddress;

        [Property("IPAddress")]
        public string IPAddress
        {
            get
            {
                return this._IPAddress;
            }

            set
            {
                base.SetValue("IPAddress", value);
                this._IPAddress = value;
            }
        }
        /// <summary>
        /// Nullable Guid, so a row with no GUID reads back as null rather than as Guid.Empty.
        /// </summary>
        private Nullable<Guid> _IPAddressGUID;

        [Property("IPAddressGUID")]
        public Nullable<Guid> IPAddressGUID
        {
            get
            {
                return this._IPAddressGUID;
            }

            set
            {
                base.SetValue("IPAddressGUID", value);
                this._IPAddressGUID = value;
            }
        }
        private Nullable<int> _IgnoredNodeID;

        [Property("IgnoredNodeID")]
        public Nullable<int> IgnoredNodeID
        {
            get
            {
                return this._IgnoredNodeID;
            }

            set
            {
                base.SetValue("IgnoredNodeID", value);
                this._IgnoredNodeID = value;
            }
        }
        private string _Location;

        [Property("Location")]
        public string Location
        {
            get
            {
                return this._Location;
            }

            set
            {
                base.SetValue("Location", value);
                this._Location = value;
            }
        }
        private string _MachineType;

        [Property("MachineType")]
        public string MachineType
        {
            get
            {
                return this._MachineType;
            }

            set
            {
                base.SetValue("MachineType", value);
                this._MachineType = value;
            }
        }
        private Nullable<int> _NodeID;

        /// <summary>
        /// NodeID is one of two properties flagged with Key = true in this class. The other is
        /// ProfileID, so neither value alone is marked as the whole key.
        /// </summary>
        [Property("NodeID", Key = true)]
        public Nullable<int> NodeID
        {
            get
            {
                return this._NodeID;
            }

            set
            {
                base.SetValue("NodeID", value);
                this._NodeID = value;
            }
        }
        private Nullable<int> _ProfileID;

        /// <summary>
        /// Second Key = true property, set the same way as NodeID.
        /// </summary>
        [Property("ProfileID", Key = true)]
        public Nullable<int> ProfileID
        {
            get
            {
                return this._ProfileID;
            }

            set
            {
                base.SetValue("ProfileID", value);
                this._ProfileID = value;
            }
        }
        /// <summary>
        /// Stored as a nullable int with no range check, so any integer or null is accepted.
        /// </summary>
        private Nullable<int> _SnmpVersion;

        [Property("SnmpVersion")]
        public Nullable<int> SnmpVersion
        {
            get
            {
                return this._SnmpVersion;
            }

            set
            {
                base.SetValue("SnmpVersion", value);
                this._SnmpVersion = value;
            }
        }
        private Nullable<int> _SubType;

        [Property("SubType")]
        public Nullable<int> SubType
        {
            get
            {
                return this._SubType;
            }

            set
            {
                base.SetValue("SubType", value);
                this._SubType = value;
            }
        }
        private string _SysDescription;

        [Property("SysDescription")]
        public string SysDescription
        {
            get
            {
                return this._SysDescription;
            }

            set
            {
                base.SetValue("SysDescription", value);
                this._SysDescription = value;
            }
        }
        private string _SysName;

        [Property("SysName")]
        public string SysName
        {
            get
            {
                return this._SysName;
            }

            set
            {
                base.SetValue("SysName", value);
                this._SysName = value;
            }
        }
        private string _SysObjectID;

        [Property("SysObjectID")]
        public string SysObjectID
        {
            get
            {
                return this._SysObjectID;
            }

            set
            {
                base.SetValue("SysObjectID", value);
                this._SysObjectID = value;
            }
        }
        private string _Vendor;

        [Property("Vendor")]
        public string Vendor
        {
            get
            {
                return this._Vendor;
            }

            set
            {
                base.SetValue("Vendor", value);
                this._Vendor = value;
            }
        }
        private string _VendorIcon;

        [Property("VendorIcon")]
        public string VendorIcon
        {
            get
            {
                return this._VendorIcon;
            }

            set
            {
                base.SetValue("VendorIcon", value);
                this._VendorIcon = value;
            }
        }
        /// <summary>
        /// The static overload creates the entity it is given, and the instance overload below
        /// creates this one. Both return the result of SwisEntity.Create.
        /// </summary>
        public static DiscoveredNodes Create(SwisContext db, DiscoveredNodes entityToCreate)
        {
            return SwisEntity.Create(db, "Orion.DiscoveredNodes", entityToCreate);
        }

        public DiscoveredNodes Create(SwisContext db)
        {
            return SwisEntity.Create(db, "Orion.DiscoveredNodes", this);
        }

        public static DiscoveredNodes Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<DiscoveredNodes>(db, Uri);
        }

        public DiscoveredNodes Read(SwisContext db)
        {
            // Reads by the entity's own Uri member, not by any of the address or name properties
            // of this class.
            return SwisEntity.Read<DiscoveredNodes>(db, this.Uri);
        }

        public static void Update(SwisContext db, DiscoveredNodes entityToUpdate, string[] propertySet = null)
        {
            // A propertySet left out is passed to SwisEntity.Update as null.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, DiscoveredNodes entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, DiscoveredNodes[] entitiesToDelete)
        {
            // Hands the whole array to one SwisEntity.BulkDelete call.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}
