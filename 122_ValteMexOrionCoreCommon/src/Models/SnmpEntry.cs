/*
 * Holds one SNMP credential: common fields, fields for version 1 and 2, and authentication and
 * privacy fields for version 3, all in one serializable contract. Each protected string has an
 * Is…Protected flag next to it, along with IV and hash strings. Selected and OrderID have no
 * DataMember, so data-contract serialization leaves them out.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Enums;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable, DataContract]
    public class SnmpEntry
    {
        #region Common Properties
        [DataMember]
        public SNMPVersion Version { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string Context { get; set; }

        /// <summary>
        /// Without DataMember, this value is dropped whenever the entry passes through the data
        /// contract serializer, and it reads back as false.
        /// </summary>
        public bool Selected { get; set; }
        #endregion

        #region SNMP V1 and V2
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool IsNameProtected { get; set; }

        [DataMember]
        public string NameProtectionIV { get; set; }

        [DataMember]
        public string NameProtectionHash { get; set; }
        #endregion

        #region SNMP V3
        [DataMember]
        public SnmpAuthenticationLevel AuthLevel { get; set; }

        [DataMember]
        public string AuthPassword { get; set; }

        [DataMember]
        public bool IsAuthPasswordProtected { get; set; }

        [DataMember]
        public string AuthProtectionIV { get; set; }

        [DataMember]
        public string AuthProtectionHash { get; set; }

        [DataMember]
        public bool AuthIsKey { get; set; }

        [DataMember]
        public SnmpAuthMethod AuthMethod { get; set; }

        [DataMember]
        public string PrivPassword { get; set; }

        [DataMember]
        public bool IsPrivPasswordProtected { get; set; }

        [DataMember]
        public string PrivProtectionIV { get; set; }

        [DataMember]
        public string PrivProtectionHash { get; set; }

        [DataMember]
        public bool PrivIsKey { get; set; }

        [DataMember]
        public SnmpPrivMethod PrivMethod { get; set; }
        #endregion

        /// <summary>
        /// Not a DataMember either, so it reads back as 0 after a data-contract round trip.
        /// </summary>
        public int OrderID { get; set; }
    }
}
