/*
 * A serializable record of an Orion server: its ID, name, website, host, site, local and enabled
 * flags, credential IDs and status. Each value is a public property over a private field, and each
 * field carries a DataMember name.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// This type is based on ValteMex.Orion.Core.Models.OrionServer but defined not to be backend specific.
    /// Some properties are missing because there is no need for them for this purposes
    /// </summary>
    [Serializable]
    public class OrionServer: IGetIdentifier<int>
    {
        [DataMemberAttribute(Name = "ID")]
        private int id = 0;
        [DataMemberAttribute(Name = "Name")]
        private string name = null;
        [DataMemberAttribute(Name = "Website")]
        private string website = null;
        [DataMemberAttribute(Name = "Local")]
        private bool local = false;
        [DataMemberAttribute(Name = "Enabled")]
        private bool enabled = false;
        [DataMemberAttribute(Name = "SiteID")]
        private int siteID = 0;
        /// <summary>
        /// Nullable, so "no credential" is stored as null rather than 0. The serialized name is
        /// "SystemCredentialID" while the property is spelled SystemCredentialId.
        /// </summary>
        [DataMemberAttribute(Name = "SystemCredentialID")]
        private int? systemCredentialID;
        [DataMemberAttribute(Name = "Host")]
        private string host = null;
        /// <summary>
        /// Also null when no credential is set, the same as systemCredentialID.
        /// </summary>
        [DataMemberAttribute(Name = "CredentialID")]
        private int? credentialID;
        [DataMemberAttribute(Name = "Status")]
        private int status = 0;

        public int ID { get { return id; } set { id = value; } }
        public string Name { get { return name; } set { name = value; } }
        public string Website { get { return website; } set { website = value; } }
        public int SiteID { get { return siteID; } set { siteID = value; } }
        public int? SystemCredentialId { get { return systemCredentialID; } set { systemCredentialID = value; } }
        public bool Local { get { return local; } set { local = value; } }
        public bool Enabled { get { return enabled; } set { enabled = value; } }
        public string Host { get { return host; } set { host = value; } }
        public int? CredentialID { get { return credentialID; } set { credentialID = value; } }
        public int Status { get { return status; } set { status = value; } }
    }
}
