/*
 * Serializable view of one license: its key, name, type, version, product, expiration and the
 * consumers it is assigned to, plus flags for which actions are allowed and what kind of key it
 * is.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
    [DataContract(Name = "License", Namespace = "http://schemas.valtemex.com/2016/Orion/Licensing")]
    public class License : ILicenseIdentity
    {
        [DataMember]
        public string LicenseKey { get; set; }

        [DataMember]
        public string LicenseName { get; set; }

        [DataMember]
        public LicenseType LicenseType { get; set; }

        [DataMember]
        public int LicenseVersion { get; set; }

        [DataMember]
        public string ProductName { get; set; }

        [DataMember]
        public string ProductVersion { get; set; }

        [DataMember]
        public LicenseExpiration Expiration { get; set; }

        /// <summary>
        /// Nothing here initializes this array, so it may be null as well as empty.
        /// </summary>
        [DataMember]
        public LicenseConsumer[] AssignedTo { get; set; }

        [DataMember]
        public bool CanActivate { get; set; }

        [DataMember]
        public bool CanDeactivate { get; set; }

        [DataMember]
        public bool CanAssign { get; set; }

        [DataMember]
        public bool IsTempKey { get; set; }

        [DataMember]
        public bool IsHidden { get; set; }

        [DataMember]
        public bool IsSingleKey { get; set; }

        [DataMember]
        public bool IsSubscription { get; set; }

        /// <summary>
        /// Nullable, so it can be left unset; it also satisfies ILicenseIdentity.
        /// </summary>
        [DataMember]
        public int? AmountToActivate { get; set; }
    }
}
